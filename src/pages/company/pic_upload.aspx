<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="pic_upload.aspx.cs" Inherits="nest.admin.pages.company.pic_upload" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>pic_upload</title></head>
<body><form runat="server"></form></body>
</html>
