<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="templateedit.aspx.cs" Inherits="nest.admin.pages.seo.templateedit" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>编辑模板</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="txtfile" runat="server" />
        <p><textarea id="txtRemark1" runat="server" rows="30" cols="100"></textarea></p>
        <p><input type="button" id="btnSave" value="保存" /> <a href="javascript:history.back()">返回</a></p>
    </form>
    <script type="text/javascript">
        function attachButtonEvent() {
            document.getElementById('btnSave').onclick = function () { document.forms[0].submit(); };
        }
    </script>
</body>
</html>
