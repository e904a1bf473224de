<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReadMessageList.aspx.cs" Inherits="nest.admin.pages.User.ReadMessageList" %>
