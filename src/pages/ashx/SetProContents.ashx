<%@ WebHandler Language="C#" CodeBehind="SetProContents.ashx.cs" Class="nest.admin.pages.ashx.SetProContents" %>
