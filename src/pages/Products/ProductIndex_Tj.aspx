<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProductIndex_Tj.aspx.cs" Inherits="nest.admin.pages.Products.ProductIndex_Tj" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>首页推荐产品</title></head>
<body>
    <form runat="server">
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="ProductName" HeaderText="产品名称" />
                <asp:TemplateField HeaderText="图片">
                    <ItemTemplate><a href='<%# GetPicPath(Eval("Path").ToString()) %>'><%# GetPicPath(Eval("Path").ToString()) %></a></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="indextjpx" HeaderText="排序" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="Products_edit.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <nest:myNavigater ID="Navigater" runat="server" Entity="Products" NeedItem="ID,ProductName,Path,indextjpx" BindControl="GridView" PageSize="15" FilterExpression='<query IsDel="0" IndexTj="1" orderby="indextjpx desc,id desc" />' />
    </form>
</body>
</html>
