<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.MemberAdd" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lbTitle" runat="server" /></h3>
        <table>
            <tr><td>用户名：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>密码：</td><td><asp:TextBox ID="txtPassword" runat="server" /></td></tr>
            <tr><td>确认密码：</td><td><asp:TextBox ID="txtPassword2" runat="server" /></td></tr>
            <tr><td>电子邮件：</td><td><asp:TextBox ID="txtEmail" runat="server" /> <asp:CheckBox ID="cbxHideEmail" runat="server" Text="订阅邮件" /></td></tr>
            <tr><td>密码问题：</td><td><asp:TextBox ID="txtQuestion" runat="server" /></td></tr>
            <tr><td>问题答案：</td><td><asp:TextBox ID="txtAnswer" runat="server" /></td></tr>
            <tr><td>积分：</td><td><asp:TextBox ID="txtScore" runat="server" Text="0" /></td></tr>
            <tr><td>会员组：</td><td><asp:DropDownList ID="ddlGroup" runat="server" /></td></tr>
            <tr><td>QQ：</td><td><asp:TextBox ID="txtQQ" runat="server" /></td></tr>
            <tr><td>ICQ：</td><td><asp:TextBox ID="txtICQ" runat="server" /></td></tr>
            <tr><td>MSN：</td><td><asp:TextBox ID="txtMSN" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></td></tr>
        </table>
    </form>
</body>
</html>
