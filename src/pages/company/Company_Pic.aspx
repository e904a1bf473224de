<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_Pic.aspx.cs" Inherits="nest.admin.pages.company.Company_Pic" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>资质图片</title>
<script type="text/javascript">
    function GetTypeList() {
        var sel = document.getElementById('ptype'), v = '<%= HttpUtility.JavaScriptStringEncode(Request.Form[ptype.Name]) %>';
        var x = new XMLHttpRequest();
        x.open('POST', '/pages/ashx/GetPicType.ashx', false);
        x.send();
        if (x.responseText != 'False') { sel.innerHTML = x.responseText; sel.value = v || '-1'; }
    }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <p>类型 <select id="ptype" runat="server"><option value="-1">--请选择--</option></select>
           状态 <select id="pstate" runat="server"><option value="-1">全部</option><option value="0">未审核</option><option value="1">已审核</option><option value="2">已作废</option></select>
           <asp:Button ID="ButtonDataBind" runat="server" Text="查询" OnClick="Button_DataBindClick" /></p>
        <asp:Repeater ID="rptList" runat="server">
            <ItemTemplate><p><img src="<%# Eval("PicPath") %>" width="100" /> <%# Eval("PicTitle") %> <%# Eval("CertifiTypeName") %> <%# Eval("IsCheck") %></p></ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
