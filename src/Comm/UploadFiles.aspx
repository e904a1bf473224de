<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadFiles.aspx.cs" Inherits="nest.admin.Comm.UploadFile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>上传文件</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <div id="divFile" runat="server">
            <input type="file" id="File1" runat="server" />
            <asp:Button ID="inputSubmit" runat="server" Text="上传" />
        </div>
        <p><asp:Label ID="lbltxt" runat="server" Text="下载文件:" /> <asp:HyperLink ID="hladdr" runat="server" />
            <asp:Button ID="btnFileDelete" runat="server" Text="删除" OnClick="btnFileDelete_Click" /></p>
        <asp:HiddenField ID="hidFileName" runat="server" />
        <asp:HiddenField ID="fileID" runat="server" />
    </form>
</body>
</html>
