<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="update.aspx.cs" Inherits="nest.admin.pages.seo.update" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择模板</title></head>
<body>
    <form id="form1" runat="server">
        <p>模板 <asp:DropDownList ID="DDLTemplate" runat="server" onchange="preview(this.value)" />
            <input type="button" value="使用此模板" onclick="use()" /> <span id="msg"></span></p>
        <p><img id="curimg" runat="server" alt="预览" /></p>
    </form>
    <script type="text/javascript">
        var up = nest.admin.pages.seo.update;
        function $(i) { return document.getElementById(i); }
        function preview(css) {
            var img = '/template/' + css + '/preview.jpg';
            $('curimg').src = up.CheckImg(img).value ? img : '/pages/images/show.jpg';
        }
        function use() { $('msg').innerHTML = up.UpdateWebTemplate($('DDLTemplate').value).value ? '模板已更换' : '更换失败'; }
    </script>
</body>
</html>
