<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Seach.aspx.cs" Inherits="nest.admin.Seach.key" %>
