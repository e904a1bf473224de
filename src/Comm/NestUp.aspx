<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NestUp.aspx.cs" Inherits="nest.admin.Comm.NestUp" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>上传附件</title></head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="上传" OnClick="btnUpload_Click" />
    </form>
</body>
</html>
