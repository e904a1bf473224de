<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="nest.admin.Default" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body></body>
</html>
