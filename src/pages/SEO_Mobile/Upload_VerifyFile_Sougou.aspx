<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Upload_VerifyFile_Sougou.aspx.cs" Inherits="nest.admin.pages.SEO_Mobile.Upload_VerifyFile_Sougou" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>上传验证文件</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <p>网站 <%= WebUrl() %> 的移动适配文件已生成: /shenma_sitemap.xml /sougou_sitemap.xml /baidu_sitemap.xml</p>
        <p>验证文件 (.txt 或 .html, 不超过 1M) <input type="file" id="File1" runat="server" />
            <asp:Button ID="inputSubmit" runat="server" Text="上传" /></p>
    </form>
</body>
</html>
