<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="pic_upload_list.aspx.cs" Inherits="nest.admin.pages.company.pic_upload_list" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>图片管理</title></head>
<body>
    <form runat="server">
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="LogoPath" HeaderText="图片" />
                <asp:BoundField DataField="LogoUrl" HeaderText="链接" />
                <asp:BoundField DataField="sm" HeaderText="说明" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="pic_upload.aspx?id={0}" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate><asp:LinkButton ID="hldel" runat="server" Text="删除" CommandName='<%# Eval("ID") %>' OnCommand="hldel_Command" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <nest:myNavigater ID="Navigater" runat="server" Entity="gg_list" OrderBy="ID" BindControl="GridView" PageSize="15" />
    </form>
</body>
</html>
