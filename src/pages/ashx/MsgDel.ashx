<%@ WebHandler Language="C#" CodeBehind="MsgDel.ashx.cs" Class="nest.admin.pages.ashx.MsgDel" %>
