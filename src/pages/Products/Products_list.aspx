<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Products_list.aspx.cs" Inherits="nest.admin.pages.Products.Products_list" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品列表</title></head>
<body>
    <form runat="server">
        <p>类别 <select id="ProductType" runat="server" onchange="filter(this.value)"><option value="">全部</option></select>
            <a href="Products_edit.aspx">添加产品</a></p>
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="pid" value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="ProductName" HeaderText="产品名称" />
                <asp:TemplateField HeaderText="图片">
                    <ItemTemplate><a href='<%# GetPicPath(Eval("Path").ToString()) %>'><%# GetPicPath(Eval("Path").ToString()) %></a></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="px" HeaderText="排序" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="Products_edit.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <nest:myNavigater ID="Navigater" runat="server" Entity="Products" NeedItem="ID,ProductName,Path,px" BindControl="GridView" PageSize="15" FilterExpression='<query IsDel="0" orderby="px desc,id desc" />' />
        <p>1688 类目 <input type="text" id="catkey" /> <input type="button" value="搜索类目" onclick="searchCats()" /> <select id="cats"></select>
            <input type="button" value="同步到1688" onclick="syncAli()" /> <span id="alimsg"></span></p>
    </form>
    <script type="text/javascript">
        function $(i) { return document.getElementById(i); }
        function post(data) {
            var x = new XMLHttpRequest();
            x.open('POST', '/pages/ashx/SyncDataToAli.ashx', false);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.send(data);
            return JSON.parse(x.responseText)[0];
        }
        function searchCats() {
            var c = JSON.parse(nest.admin.pages.Products.Products_list.searchcategories($('catkey').value).value)[0].cates;
            $('cats').innerHTML = '';
            for (var i = 0; i < c.length; i++) {
                var id = c[i].tcatsId != '0' ? c[i].tcatsId : (c[i].scatsId != '0' ? c[i].scatsId : c[i].fcatsId);
                $('cats').options.add(new Option([c[i].fcatsName, c[i].scatsName, c[i].tcatsName].join(' > '), id));
            }
        }
        function syncAli() {
            var ids = [], boxes = document.getElementsByName('pid');
            for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
            if (ids.length == 0 || $('cats').value == '') { $('alimsg').innerHTML = '请选择产品和类目'; return; }
            var t = post('method=checktoken&ids=' + ids.join(','));
            if (t.state == 'notoken') { location.href = t.url; return; }
            var r = post('method=syncdatatoali&ids=' + ids.join(',') + '&categoryId=' + $('cats').value);
            if (r.state == 'notoken') { location.href = r.url; return; }
            $('alimsg').innerHTML = r.state + ' ' + (r.msg || '');
        }
        // 1688 授权后回到本页 (?code=): 保存令牌
        var code = /[?&]code=([^&]+)/.exec(location.search);
        if (code) { var s = post('method=savetoken&code=' + code[1]); $('alimsg').innerHTML = s.state == 'true' ? '授权成功, 请重新同步' : s.msg; }
        // 一级类别的值为 "id|0", 二级类别为 "parentid|id"
        function filter(v) {
            if (v == '') { location.href = 'Products_list.aspx'; return; }
            var p = v.split('|');
            location.href = p[1] == '0' ? 'Products_list.aspx?pid=0&typeid=' + p[0] : 'Products_list.aspx?pid=' + p[0] + '&typeid=' + p[1];
        }
    </script>
</body>
</html>
