<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Mechanism.aspx.cs" Inherits="nest.admin.pages.ZH400.Mechanism" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>400 呼叫中心</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
