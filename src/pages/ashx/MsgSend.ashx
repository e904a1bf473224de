<%@ WebHandler Language="C#" CodeBehind="MsgSend.ashx.cs" Class="nest.admin.pages.ashx.MsgSend" %>
