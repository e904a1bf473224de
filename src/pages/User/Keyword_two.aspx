<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Keyword_two.aspx.cs" Inherits="nest.admin.pages.User.Keyword_two" %>
