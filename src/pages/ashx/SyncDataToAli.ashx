<%@ WebHandler Language="C#" CodeBehind="SyncDataToAli.ashx.cs" Class="nest.admin.pages.ashx.SyncDataToAli" %>
