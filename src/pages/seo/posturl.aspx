<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="posturl.aspx.cs" Inherits="nest.admin.pages.seo.posturl" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>提交网址</title></head>
<body>
    <form runat="server">
        <p>提交网址 <%= url %></p>
    </form>
</body>
</html>
