<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Products_edit.aspx.cs" Inherits="nest.admin.pages.Products.Products_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品</title></head>
<body>
    <form runat="server">
        <input type="hidden" id="hdCid" runat="server" />
        <input type="hidden" id="hdPicUrl" runat="server" />
        <p>产品名称 <input type="text" id="ProductName" /></p>
        <p>类别 <select id="TypeID1" onchange="subTypes()"></select> <select id="TypeID2"></select></p>
        <p>编号 <input type="text" id="Code" /> 规格 <input type="text" id="Spec" /> 排序 <input type="text" id="px" value="0" /></p>
        <p>主图 <input type="text" id="Path" /> <a id="pic" href="#"></a></p>
        <p>简介 <textarea id="Remark"></textarea></p>
        <p>静态页名 <span id="Contents"></span></p>
        <p><label><input type="checkbox" id="IndexTj" />首页推荐</label> <label><input type="checkbox" id="TypeTj" />分类推荐</label></p>
        <p>长尾词 前 <input type="text" id="ltfront" /> 后 <input type="text" id="ltbehind" />
            <label><input type="radio" name="isFront" value="0" checked="checked" />前后</label>
            <label><input type="radio" name="isFront" value="1" />后前</label>
            <label><input type="radio" name="isFront" value="2" />自定义</label></p>
        <p><label><input type="checkbox" id="weibo" />同步到微博</label></p>
        <div id="shop" style="display:none">
            <h3>橱窗营销 (1688)</h3>
            <p>单位 <input type="text" id="Unit" /> 价格单位 <input type="text" id="PriceUnit" /></p>
            <div id="ranges"></div>
            <div id="features"></div>
            <pre id="skus"></pre>
        </div>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        var P = nest.admin.pages.Products.Products_edit, F = BusinessRules.CFactory;
        var oldName = '', oldLt = '', nid = '';
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        function isFront() { var r = document.getElementsByName('isFront'); for (var i = 0; i < r.length; i++) if (r[i].checked) return parseInt(r[i].value); return 0; }
        var types = F.CGetData('<ProductType IsDel="0" needitem="ID,TypeName,ParentID" orderby="tj desc" />').value.Table;
        function options(sel, parent) {
            sel.options.length = 0; sel.options.add(new Option('', '0'));
            for (var i = 0; i < types.length; i++) if (types[i].parentid == parent) sel.options.add(new Option(types[i].typename, types[i].id));
        }
        function subTypes() { options($('TypeID2'), $('TypeID1').value); }
        options($('TypeID1'), 0); subTypes();
        if (id != '') {
            var p = F.CGetData('<Products ID="' + attr(id) + '" needitem="ID,ProductName,TypeID1,TypeID2,Code,Spec,Remark,Contents,Path,IndexTj,TypeTj,px" />').value.Table[0];
            $('ProductName').value = oldName = p.productname; $('TypeID1').value = p.typeid1; subTypes(); $('TypeID2').value = p.typeid2;
            $('Code').value = p.code; $('Spec').value = p.spec; $('Remark').value = p.remark; $('Path').value = p.path; $('px').value = p.px;
            $('Contents').innerHTML = attr(p.contents); $('IndexTj').checked = p.indextj == 1; $('TypeTj').checked = p.typetj == 1;
            if (p.path != '') { $('pic').href = $('hdPicUrl').value + $('hdCid').value + '/' + p.path; $('pic').innerHTML = '查看'; }
            oldLt = P.GetLtWords(parseInt(id)).value;
            var t = P.GetLtWordsType(parseInt(id)).value, w = oldLt.split('|');
            document.getElementsByName('isFront')[parseInt(t)].checked = true;
            $('ltfront').value = t == '2' ? w[0].replace(/^ $/, '') : oldLt; $('ltbehind').value = t == '2' && w.length > 1 ? w[1].replace(/^ $/, '') : '';
            shop();
        }
        // 1688 橱窗数据: 库存、价格区间、属性、SKU
        function shop() {
            var n = P.GetNInventory(parseInt(id)).value;
            if (!n || n.Table.length == 0) return;
            nid = String(n.Table[0].id); $('Unit').value = n.Table[0].unit; $('PriceUnit').value = n.Table[0].priceunit; $('shop').style.display = '';
            var h = '', r = P.GetNpriceRange(nid).value.Table;
            for (var i = 0; i < r.length; i++)
                h += '<p>区间 <input id="range' + i + '" value="' + attr(r[i].range) + '" /> 价格 <input id="price' + i + '" value="' + attr(r[i].price) + '" /> 换算价 <input id="cprice' + i + '" value="' + attr(r[i].convertprice == null ? '' : r[i].convertprice) + '" />'
                    + ' <input type="button" value="保存" onclick="if (P.UpdateNpriceRange(\'' + r[i].id + '\', $(\'price' + i + '\').value, $(\'range' + i + '\').value, $(\'cprice' + i + '\').value).error) alert(\'保存失败\')" /></p>';
            $('ranges').innerHTML = h; h = ''; r = P.GetNProductFeature(nid).value.Table;
            for (var i = 0; i < r.length; i++)
                h += '<p>' + attr(r[i].name) + ' <input id="mvalue' + i + '" value="' + attr(r[i].mvalue) + '" />'
                    + ' <input type="button" value="保存" onclick="if (P.UpdateNProductFeature(\'' + r[i].id + '\', ' + attr(JSON.stringify(r[i].mvalues)) + ', ' + attr(JSON.stringify(r[i].name)) + ', $(\'mvalue' + i + '\').value).error) alert(\'保存失败\')" /></p>';
            $('features').innerHTML = h; h = ''; r = P.GetSku(nid).value.Table;
            for (var i = 0; i < r.length; i++) h += 'SKU ' + r[i].id + ': ' + JSON.stringify(P.GetSkuChild(String(r[i].id)).value.Table) + '\n';
            $('skus').innerHTML = attr(h);
        }
        function save() {
            var name = $('ProductName').value.replace(/^\s+|\s+$/g, ''), f = isFront(), front = $('ltfront').value, behind = $('ltbehind').value;
            if (name == '') { $('msg').innerHTML = '产品名称不能为空'; return; }
            var lt = f == 2 ? (front == '' ? ' ' : front) + '|' + (behind == '' ? ' ' : behind) : front + behind;
            if (front + behind != '' && lt != oldLt && P.CheckLtWords(lt).value > 0) { $('msg').innerHTML = '长尾词已被使用'; return; }
            var contents = P.GetContents(id, name, oldName).value;
            var xml = ' ProductName="' + attr(name) + '" TypeID1="' + $('TypeID1').value + '" TypeID2="' + $('TypeID2').value + '" Code="' + attr($('Code').value)
                + '" Spec="' + attr($('Spec').value) + '" Remark="' + attr($('Remark').value) + '" Path="' + attr($('Path').value) + '" px="' + attr($('px').value)
                + '" IndexTj="' + ($('IndexTj').checked ? 1 : 0) + '" TypeTj="' + ($('TypeTj').checked ? 1 : 0) + '"' + (contents == '' ? '' : ' Contents="' + attr(contents) + '"');
            var r = F.CPostData(id == '' ? '<Products' + xml + ' IsDel="0" OperateType="1" />' : '<Products ID="' + attr(id) + '"' + xml + ' OperateType="2" />');
            if (r.value != 1) { $('msg').innerHTML = '保存失败'; return; }
            if (id == '') {
                P.SaveProLtWords(front, behind, f);
                var newId = P.GetProID().value;
                // 非自定义静态页名: 以新产品的 ID 代替 @@
                if (contents.indexOf('@@') >= 0) F.CPostData('<Products ID="' + newId + '" Contents="' + contents.replace('@@', newId) + '" OperateType="2" />');
            } else {
                P.UpdateProLtWords(parseInt(id), front, behind, f);
                if (nid != '' && P.UpdateNInventory(nid, name, $('Remark').value, $('Unit').value, $('PriceUnit').value).error) { $('msg').innerHTML = '保存失败'; return; }
            }
            if ($('weibo').checked) P.PWeiBo();
            $('msg').innerHTML = '保存成功';
        }
    </script>
</body>
</html>
