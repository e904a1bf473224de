<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="nest.admin.WebForm1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>WebForm1</title></head>
<body>
    <form id="form1" runat="server">
        <p>明文 <input type="text" id="txt1" runat="server" /> <asp:Button ID="btn2" runat="server" Text="加密" OnClick="btn2_Click" /></p>
        <p>密文 <input type="text" id="txt2" runat="server" /> <asp:Button ID="btn1" runat="server" Text="解密" OnClick="btn1_Click" /></p>
        <p><asp:Button ID="btnTest" runat="server" Text="写 test.txt" OnClick="btnTest_Click" /> <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" /></p>
        <iframe id="iframe1" runat="server"></iframe>
    </form>
</body>
</html>
