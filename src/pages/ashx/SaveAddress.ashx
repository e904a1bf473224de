<%@ WebHandler Language="C#" CodeBehind="SaveAddress.ashx.cs" Class="nest.admin.pages.ashx.SaveAddress" %>
