<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_gkedit.aspx.cs" Inherits="nest.admin.pages.company.Company_gkedit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Company_gkedit</title></head>
<body><form runat="server"></form></body>
</html>
