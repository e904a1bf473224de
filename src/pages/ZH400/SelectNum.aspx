<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectNum.aspx.cs" Inherits="nest.admin.pages.ZH400.SelectNum" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>400 选号</title></head>
<body>
    <form id="form1" runat="server">
        <p>选择 400 号码。</p>
    </form>
</body>
</html>
