<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyMapInfo.aspx.cs" Inherits="nest.admin.pages.company.CompanyMapInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>地图</title>
<script type="text/javascript">
    function addAddress(x, y, desc) { document.getElementById('dituContent').innerHTML = x + ',' + y + '<br/>' + desc; }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <%= GetMapHtml() %>
    </form>
</body>
</html>
