<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Login" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= GetResourceString("LoginButtonLogin") %></title>
</head>
<body>
    <form id="Form1" runat="server">
        <% BindTopNav(); %>
        <asp:DataList ID="dlTopNav" runat="server" RepeatDirection="Horizontal">
            <ItemTemplate><%# GetNavLink(Eval("CategoryID").ToString(), Eval("Name").ToString(), Eval("Url").ToString()) %></ItemTemplate>
        </asp:DataList>
        <table>
            <tr><td>用户名：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>密码：</td><td><asp:TextBox ID="txtPass" runat="server" TextMode="Password" /></td></tr>
            <tr style="display:<%= NeedCode %>">
                <td>验证码：</td>
                <td><asp:TextBox ID="logincode" runat="server" MaxLength="4" Columns="4" />
                    <img src="LoginCode.aspx" alt="" onclick="this.src='LoginCode.aspx?'+Math.random()" /></td>
            </tr>
            <tr>
                <td>保存：</td>
                <td><asp:DropDownList ID="ddlKeepLogin" runat="server">
                        <asp:ListItem Value="0" />
                        <asp:ListItem Value="1" />
                        <asp:ListItem Value="7" />
                        <asp:ListItem Value="30" />
                        <asp:ListItem Value="365" />
                    </asp:DropDownList></td>
            </tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" /> <asp:Button ID="btnBuyNow" runat="server" /></td></tr>
        </table>
        <asp:LinkButton ID="lbtLogin" runat="server" Visible="false" />
        <a href="MemberRegister.aspx">注册新会员</a> <a href="MemberLostpass.aspx">忘记密码</a>
    </form>
</body>
</html>
