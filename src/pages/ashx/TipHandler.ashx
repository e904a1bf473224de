<%@ WebHandler Language="C#" CodeBehind="TipHandler.ashx.cs" Class="nest.admin.pages.ashx.TipHandler" %>
