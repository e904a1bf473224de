<%@ WebHandler Language="C#" Class="vendor.GetPicType" %>
