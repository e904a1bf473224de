<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="index.aspx.cs" Inherits="nest.admin.pages.wap4g.index" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>4G 手机网站</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
