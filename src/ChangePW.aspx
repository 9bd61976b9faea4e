<%@ Page Language="C#" Inherits="MeltaRo.WebUI.ChangePW" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 修改密码</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="MemberCenter.aspx">会员中心</a> | <a href="ChangePW.aspx">修改密码</a> | <a href="MyAdvancePayment.aspx">我的预付款</a> | <a href="MyFavorite.aspx">我的收藏</a> | <a href="MyOrders.aspx">我的订单</a> | <a href="Logout.aspx">退出</a></p>
        <table>
            <tr><td>用户名：</td><td><%= Server.HtmlEncode(user.Name) %></td></tr>
            <tr><td>原密码：</td><td><asp:TextBox ID="txtOldPW" runat="server" TextMode="Password" /></td></tr>
            <tr><td>新密码：</td><td><asp:TextBox ID="txtNewPW" runat="server" TextMode="Password" /></td></tr>
            <tr><td>确认新密码：</td><td><asp:TextBox ID="txtCPW" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="修改" /></td></tr>
        </table>
    </form>
</body>
</html>
