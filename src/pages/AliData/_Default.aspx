<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="nest.admin.pages.AliData._Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>SKU</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
