<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="datacenter.aspx.cs" Inherits="nest.admin.pages.User.datacenter" %>
