<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnreadMessageList.aspx.cs" Inherits="nest.admin.pages.User.UnreadMessageList" %>
