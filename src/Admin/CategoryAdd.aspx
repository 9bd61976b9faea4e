<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.CategoryAdd" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商品分类</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lblAction" runat="server" Text="添加" />分类</h3>
    <table>
        <tr><td>分类名称*</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
        <tr><td>上级分类</td><td><asp:DropDownList ID="ddlCategory" runat="server" /></td></tr>
        <tr><td>每页商品数</td><td><asp:TextBox ID="txtProductPageSize" runat="server" /></td></tr>
        <tr><td>显示在导航栏</td><td><asp:DropDownList ID="ynInBar" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></td></tr>
        <tr><td>显示在分类导航</td><td><asp:DropDownList ID="ynInNav" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList></td></tr>
        <tr><td>商品字段</td><td>从分类复制：<asp:DropDownList ID="ddlCategories" runat="server" AutoPostBack="true" />
            <asp:CheckBoxList ID="cblProductFields" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>分类标志</td><td><FTB:FreeTextBox ID="ftbLogo" runat="server" /></td></tr>
        <tr><td>顶部广告</td><td><FTB:FreeTextBox ID="ftbTopAD" runat="server" /></td></tr>
        <tr><td>商品页广告</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></p>
</form>
</body>
</html>
