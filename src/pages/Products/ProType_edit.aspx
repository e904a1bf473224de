<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProType_edit.aspx.cs" Inherits="nest.admin.pages.Products.ProType_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品类别</title></head>
<body>
    <form runat="server">
        <p>类别名称 <input type="text" id="TypeName" onblur="suggest()" /></p>
        <p>上级类别 <select id="ProductType" runat="server"><option value="0">(一级类别)</option></select></p>
        <p>目录名 <input type="text" id="Contents" /> 排序 <input type="text" id="tj" value="0" /></p>
        <p>类别关键字 前 <input type="text" id="ltfront" /> 后 <input type="text" id="ltbehind" />
            <label><input type="radio" name="isFront" value="0" checked="checked" />前后</label>
            <label><input type="radio" name="isFront" value="1" />后前</label>
            <label><input type="radio" name="isFront" value="2" />自定义</label></p>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="TypeName" HeaderText="类别名称" />
                <asp:BoundField DataField="Contents" HeaderText="目录名" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="ProType_edit.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <nest:myNavigater ID="myNavigater2" runat="server" Entity="ProductType" NeedItem="ID,TypeName,Contents" BindControl="GridView" PageSize="15" FilterExpression='<query IsDel="0" orderby="ParentID,tj desc,id" />' />
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        var P = nest.admin.pages.Products.ProType_edit, F = BusinessRules.CFactory;
        var oldContents = '', oldLt = '';
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        function isFront() { var r = document.getElementsByName('isFront'); for (var i = 0; i < r.length; i++) if (r[i].checked) return parseInt(r[i].value); return 0; }
        var top1 = F.CGetData('<ProductType IsDel="0" ParentID="0" needitem="ID,TypeName" orderby="tj desc" />').value.Table;
        for (var i = 0; i < top1.length; i++) if (String(top1[i].id) != id) $('ProductType').options.add(new Option(top1[i].typename, top1[i].id));
        if (id != '') {
            var t = F.CGetData('<ProductType ID="' + attr(id) + '" needitem="TypeName,ParentID,Contents,tj" />').value.Table[0];
            $('TypeName').value = t.typename; $('ProductType').value = t.parentid; $('Contents').value = oldContents = t.contents; $('tj').value = t.tj;
            oldLt = P.GetLtWords(parseInt(id)).value;
            var f = P.GetLtWordsType(parseInt(id)).value, w = oldLt.split('|');
            document.getElementsByName('isFront')[parseInt(f)].checked = true;
            $('ltfront').value = f == '2' ? w[0].replace(/^ $/, '') : oldLt; $('ltbehind').value = f == '2' && w.length > 1 ? w[1].replace(/^ $/, '') : '';
        }
        function suggest() {
            if ($('Contents').value == '' && $('TypeName').value != '')
                $('Contents').value = nest.admin.pages.BasePage.GetChnCharInfo($('TypeName').value, 'ProductType', id).value;
        }
        function save() {
            var name = $('TypeName').value.replace(/^\s+|\s+$/g, ''), dir = $('Contents').value, f = isFront(), front = $('ltfront').value, behind = $('ltbehind').value;
            if (name == '') { $('msg').innerHTML = '类别名称不能为空'; return; }
            if ((dir != oldContents || id == '') && !P.ValidMl(dir).value) { $('msg').innerHTML = '目录名已存在'; return; }
            var lt = f == 2 ? (front == '' ? ' ' : front) + '|' + (behind == '' ? ' ' : behind) : front + behind;
            if (lt != oldLt && P.CheckLtWords(lt).value > 0) { $('msg').innerHTML = '类别关键字已被使用'; return; }
            var xml = ' TypeName="' + attr(name) + '" ParentID="' + $('ProductType').value + '" Contents="' + attr(dir) + '" tj="' + attr($('tj').value) + '"';
            var r = F.CPostData(id == '' ? '<ProductType' + xml + ' IsDel="0" OperateType="1" />' : '<ProductType ID="' + attr(id) + '"' + xml + ' OperateType="2" />');
            if (r.value != 1) { $('msg').innerHTML = '保存失败'; return; }
            if (id == '') P.SaveProLtWords(front, behind, f); else P.UpdateProLtWords(parseInt(id), front, behind, f);
            $('msg').innerHTML = '保存成功';
        }
    </script>
</body>
</html>
