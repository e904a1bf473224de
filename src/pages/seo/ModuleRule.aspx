<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModuleRule.aspx.cs" Inherits="nest.admin.pages.seo.ModuleRule" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模块规则</title></head>
<body>
    <form id="form1" runat="server">
        <p>主关键词: {mainword1} <span id="mainword1" runat="server"></span> {mainword2} <span id="mainword2" runat="server"></span> {mainword3} <span id="mainword3" runat="server"></span></p>
        <p>相关词: {RelationWord1_1} <span id="RelationWord1_1" runat="server"></span> {RelationWord1_2} <span id="RelationWord1_2" runat="server"></span>
            {RelationWord2_1} <span id="RelationWord2_1" runat="server"></span> {RelationWord2_2} <span id="RelationWord2_2" runat="server"></span>
            {RelationWord3_1} <span id="RelationWord3_1" runat="server"></span> {RelationWord3_2} <span id="RelationWord3_2" runat="server"></span></p>
        <p>顶部规则 <textarea id="TopRule" runat="server"></textarea></p>
        <p>底部规则 <textarea id="BottomRule" runat="server"></textarea></p>
        <p><input type="submit" id="btnSave" value="保存" runat="server" onserverclick="RuleSave" /></p>
    </form>
</body>
</html>
