<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadPic.aspx.cs" Inherits="nest.admin.Comm.UploadPic" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>产品图片</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hdCid" runat="server" />
        <input type="hidden" id="hdProID" runat="server" value="0" />
        <input type="hidden" id="hdPicName" runat="server" />
        <input type="hidden" id="hdPicNum" runat="server" value="0" />
        <input type="hidden" id="hdPicUrl" runat="server" />
        <p><input type="file" id="pic" /> <input type="button" value="上传" onclick="up()" />
            <asp:Button ID="btnDel" runat="server" Text="删除图片" OnClick="btnDel_Click" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        function $(i) { return document.getElementById(i); }
        // 图片登记为产品 (hdProID) 第 hdPicNum 张, 父页面的图片 hdPicName 显示它
        function up() {
            var name = $('pic').value.split(/[\\\/]/).pop();
            if (name == '') { $('msg').innerHTML = '请选择图片'; return; }
            var r = nest.admin.Comm.UploadPic.UploadImage(name, $('hdProID').value, $('hdPicNum').value, $('hdPicName').value);
            $('msg').innerHTML = r.value == '1' ? '上传成功' : '上传失败';
            var img = parent != window && parent.document.form1 ? parent.document.form1[$('hdPicName').value] : null;
            if (r.value == '1' && img) img.src = $('hdPicUrl').value + $('hdCid').value + '/' + name;
        }
    </script>
</body>
</html>
