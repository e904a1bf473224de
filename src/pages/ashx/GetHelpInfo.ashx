<%@ WebHandler Language="C#" CodeBehind="GetHelpInfo.ashx.cs" Class="nest.admin.pages.ashx.HelpHandler" %>
