<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_ggedit.aspx.cs" Inherits="nest.admin.pages.company.Company_ggedit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Company_ggedit</title></head>
<body><form runat="server"></form></body>
</html>
