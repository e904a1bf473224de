<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModifyOffers.aspx.cs" Inherits="nest.admin.pages.AliData.ModifyOffers" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改商品</title></head>
<body>
    <form id="form1" runat="server">
        名称 <asp:TextBox ID="txtName" runat="server" />
        价格 <asp:TextBox ID="txtPriceRange" runat="server" />
        数量 <asp:TextBox ID="txtAmount" runat="server" />
        <asp:Button ID="tbModify" runat="server" Text="修改" OnClick="tbModify_Click" />
        <asp:Button ID="tbReturn" runat="server" Text="返回" OnClick="tbReturn_Click" />
    </form>
</body>
</html>
