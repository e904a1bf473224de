<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="KeyExtend.aspx.cs" Inherits="nest.admin.pages.company.KeyExtend" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>关键词扩展</title></head>
<body>
    <form id="form1" runat="server">
        <p>前缀 <input type="text" id="front1" runat="server" /> <input type="text" id="front2" runat="server" /> <input type="text" id="front3" runat="server" /> <input type="text" id="front4" runat="server" /> <input type="text" id="front5" runat="server" /></p>
        <p>后缀 <input type="text" id="behind1" runat="server" /> <input type="text" id="behind2" runat="server" /> <input type="text" id="behind3" runat="server" /> <input type="text" id="behind4" runat="server" /> <input type="text" id="behind5" runat="server" /></p>
        <p><asp:Button ID="btnGenerate" runat="server" Text="生成" OnClick="btnGenerate_Click" /></p>
        <p><textarea id="extrakey" runat="server" rows="15" cols="60"></textarea></p>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
    </form>
</body>
</html>
