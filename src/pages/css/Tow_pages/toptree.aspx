<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="toptree.aspx.cs" Inherits="nest.admin.pages.css.Tow_pages.toptree" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<body>
    <form id="form1" runat="server">
        <a href="MainMenu.aspx" target="_top">后台管理</a> | <a href="/pages/User/desktop.aspx" target="main">桌面</a>
    </form>
</body>
</html>
