<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_shangmEdit.aspx.cs" Inherits="nest.admin.pages.company.Company_shangmEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Company_shangmEdit</title></head>
<body><form runat="server"></form></body>
</html>
