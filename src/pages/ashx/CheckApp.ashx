<%@ WebHandler Language="C#" CodeBehind="CheckApp.ashx.cs" Class="nest.admin.pages.ashx.CheckApp" %>
