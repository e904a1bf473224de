<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_Map.aspx.cs" Inherits="nest.admin.pages.company.Company_Map" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>地图位置</title>
<script type="text/javascript">
    function addAddress(lng, lat) { document.getElementById('lng').value = lng; document.getElementById('lat').value = lat; }
    function saveAddress() {
        var x = new XMLHttpRequest();
        x.open('GET', '/pages/ashx/SaveAddress.ashx?lng=' + encodeURIComponent(document.getElementById('lng').value) + '&lat=' + encodeURIComponent(document.getElementById('lat').value), false);
        x.send();
        document.getElementById('msg').innerHTML = x.responseText;
    }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <p>经度 <input type="text" id="lng" /> 纬度 <input type="text" id="lat" /> <input type="button" value="保存" onclick="saveAddress()" /> <span id="msg"></span></p>
        <p><a href="CompanyMapInfo.aspx" target="_blank">预览</a></p>
    </form>
</body>
</html>
