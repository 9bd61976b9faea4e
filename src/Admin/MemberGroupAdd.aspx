<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.MemberGroupAdd" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员组</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lbTitle" runat="server" /></h3>
        <table>
            <tr><td>会员组名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>折扣(%)：</td><td><asp:TextBox ID="txtDiscount" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></td></tr>
        </table>
    </form>
</body>
</html>
