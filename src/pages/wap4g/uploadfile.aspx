<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="uploadfile.aspx.cs" Inherits="nest.admin.pages.wap4g.uploadfile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>4G 手机应用上传</title></head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="上传" />
        <asp:Repeater ID="repapp" runat="server"></asp:Repeater>
    </form>
</body>
</html>
