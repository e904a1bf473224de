<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="pic_upload.aspx.cs" Inherits="nest.admin.pages.company.pic_upload" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>图片</title></head>
<body>
    <form runat="server">
        <p>图片 <input type="text" id="txtPath" readonly="readonly" /> <img id="typeimg" alt="" height="60" /></p>
        <iframe src="/Comm/UploadFiles.aspx?type=banner&amp;path=/uploads/gg/" width="500" height="80" frameborder="0"></iframe>
        <p>链接 <input type="text" id="LogoUrl" /></p>
        <p>说明 <input type="text" id="sm" /></p>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        var F = BusinessRules.CFactory;
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        if (id != '') {
            var g = F.CGetData('<gg_list ID="' + attr(id) + '" needitem="LogoPath,LogoUrl,sm" />').value.Table[0];
            $('txtPath').value = g.logopath; $('LogoUrl').value = g.logourl; $('sm').value = g.sm;
            if (g.logopath != '') $('typeimg').src = '/uploads/gg/' + g.logopath;
        }
        function save() {
            if ($('txtPath').value == '') { $('msg').innerHTML = '请上传图片'; return; }
            var r = F.CPostData('<gg_list ID="' + attr(id) + '" LogoPath="' + attr($('txtPath').value) + '" LogoUrl="' + attr($('LogoUrl').value) + '" sm="' + attr($('sm').value) + '" OperateType="2" />');
            $('msg').innerHTML = r.value == 1 ? '保存成功' : '保存失败';
        }
    </script>
</body>
</html>
