<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryPage.aspx.cs" Inherits="nest.admin.pages.AliData.InventoryPage" %>
<%@ Register Assembly="stubs" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>店铺商品</title>
<script type="text/javascript">
    function upload() {
        var ids = [], rows = document.getElementById('GridView3').rows;
        for (var i = 1; i < rows.length; i++) { var c = rows[i].cells[0].getElementsByTagName('input')[0]; if (c && c.checked) ids.push(rows[i].cells[2].innerText); }
        alert(nest.admin.pages.AliData.InventoryPage.Upload(ids, '<%= HttpUtility.JavaScriptStringEncode(Id) %>').value);
    }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="tbName" runat="server" />
        <asp:Button ID="btQuery" runat="server" Text="查询" OnClick="btQuery_Click" />
        <asp:Button ID="btDownload" runat="server" Text="下载选中" OnClick="btDownload_Click" />
        <input type="button" value="下载选中 (不刷新)" onclick="upload()" />
        <asp:Button ID="btReturn" runat="server" Text="返回" OnClick="btReturn_Click" />
        <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView_DataBound" OnRowUpdating="GridView3_RowUpdating">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:CheckBox ID="cbSelect" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Subject" HeaderText="名称" />
                <asp:BoundField DataField="OfferId" HeaderText="编号" />
                <asp:BoundField DataField="Amount" HeaderText="数量" />
                <asp:BoundField DataField="Unit" HeaderText="单位" />
                <asp:BoundField DataField="IsSkuOffer" HeaderText="SKU" />
                <asp:ButtonField CommandName="Update" Text="修改" />
            </Columns>
        </asp:GridView>
        <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
    </form>
</body>
</html>
