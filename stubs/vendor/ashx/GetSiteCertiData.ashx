<%@ WebHandler Language="C#" Class="vendor.GetSiteCertiData" %>
