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
    </form>
    <script type="text/javascript">
        // 一级类别的值为 "id|0", 二级类别为 "parentid|id"
        function filter(v) {
            if (v == '') { location.href = 'Products_list.aspx'; return; }
            var p = v.split('|');
            location.href = p[1] == '0' ? 'Products_list.aspx?pid=0&typeid=' + p[0] : 'Products_list.aspx?pid=' + p[0] + '&typeid=' + p[1];
        }
    </script>
</body>
</html>
