<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Info.aspx.cs" Inherits="nest.admin.pages.Info" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站信息</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
