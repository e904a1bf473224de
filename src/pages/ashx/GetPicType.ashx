<%@ WebHandler Language="C#" CodeBehind="GetPicType.ashx.cs" Class="nest.admin.pages.ashx.GetPicType" %>
