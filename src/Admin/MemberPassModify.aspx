<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.MemberPassModify" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>修改会员密码</title>
</head>
<body>
    <form id="Form1" runat="server">
        <table>
            <tr><td>会员名：</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
            <tr><td>新密码：</td><td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>您的管理密码：</td><td><asp:TextBox ID="txtManagerPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="修改" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></td></tr>
        </table>
    </form>
</body>
</html>
