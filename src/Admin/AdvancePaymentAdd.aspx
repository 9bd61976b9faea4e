<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.AdvancePaymentAdd" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>添加预付款</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lbTitle" runat="server" Text="添加预付款" /></h3>
        <table>
            <tr><td>会员名：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>金额：</td><td><asp:TextBox ID="txtCost" runat="server" /></td></tr>
            <tr><td>说明：</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
            <tr><td></td><td><asp:TextBox ID="txtDoPeople" runat="server" Visible="false" /><asp:Button ID="btnAdd" runat="server" Text="添加" /></td></tr>
        </table>
    </form>
</body>
</html>
