<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MemberRegister" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= GetResourceString("LoginButtonRegister") %></title>
</head>
<body>
    <form id="Form1" runat="server">
        <% BindTopNav(); %>
        <asp:DataList ID="dlTopNav" runat="server" RepeatDirection="Horizontal">
            <ItemTemplate><%# GetNavLink(Eval("CategoryID").ToString(), Eval("Name").ToString(), Eval("Url").ToString()) %></ItemTemplate>
        </asp:DataList>
        <table>
            <tr><td>用户名：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>密码：</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>确认密码：</td><td><asp:TextBox ID="txtPassword2" runat="server" TextMode="Password" /></td></tr>
            <tr><td>电子邮件：</td><td><asp:TextBox ID="txtEmail" runat="server" /> <asp:CheckBox ID="cbxHideEmail" runat="server" /></td></tr>
            <tr><td>密码问题：</td><td><asp:TextBox ID="txtQuestion" runat="server" /></td></tr>
            <tr><td>问题答案：</td><td><asp:TextBox ID="txtAnswer" runat="server" /></td></tr>
            <tr><td>QQ：</td><td><asp:TextBox ID="txtQQ" runat="server" /></td></tr>
            <tr><td>ICQ：</td><td><asp:TextBox ID="txtICQ" runat="server" /></td></tr>
            <tr><td>MSN：</td><td><asp:TextBox ID="txtMSN" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnRegister" runat="server" /></td></tr>
        </table>
    </form>
</body>
</html>
