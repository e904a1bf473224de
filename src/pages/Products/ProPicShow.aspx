<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProPicShow.aspx.cs" Inherits="nest.admin.pages.Products.ProPicShow" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品图片</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hdCid" runat="server" />
        <input type="hidden" id="hdPicUrl" runat="server" />
        <input type="hidden" id="hdSiteUrl" runat="server" />
        <div id="pics"></div>
    </form>
    <script type="text/javascript">
        // 产品 (?id=) 的图片: 图片服务器 + CID + 文件名, 原图在网站的 /uploads/cp/ 下
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "0") %>', h = '';
        var r = BusinessRules.CFactory.CGetData('<Attachment RefTableName="=Products" RefTableID="' + attr(id) + '" IsDel="0" needitem="AttachName,Remark" orderby="Remark" />');
        var rows = r.value ? r.value.Table : [];
        for (var i = 0; i < rows.length; i++) {
            var url = $('hdPicUrl').value + $('hdCid').value + '/' + rows[i].attachname + '?path=' + $('hdSiteUrl').value + '/uploads/cp/' + rows[i].attachname;
            h += '<p>' + attr(rows[i].remark) + ' <a href="' + attr(url) + '">' + attr(rows[i].attachname) + '</a></p>';
        }
        $('pics').innerHTML = h;
    </script>
</body>
</html>
