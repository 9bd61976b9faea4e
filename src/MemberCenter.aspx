<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MemberCenter" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 会员中心</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="MemberCenter.aspx">会员中心</a> | <a href="ChangePW.aspx">修改密码</a> | <a href="MyAdvancePayment.aspx">我的预付款</a> | <a href="MyFavorite.aspx">我的收藏</a> | <a href="MyOrders.aspx">我的订单</a> | <a href="Logout.aspx">退出</a></p>
        <asp:DataList ID="dlTopNav" runat="server" />
        <table>
            <tr><td>用户名：</td><td><%= Server.HtmlEncode(user.Name) %></td></tr>
            <tr><td>电子邮件：</td><td><%= Server.HtmlEncode(user.Email) %></td></tr>
            <tr><td>积分：</td><td><%= user.Score %></td></tr>
            <tr><td>预付款余额：</td><td><%= user.AdvancePayment.ToString("f2") %></td></tr>
            <tr><td>注册时间：</td><td><%= user.AddDate %></td></tr>
            <tr><td>登录次数：</td><td><%= user.LogTimes %></td></tr>
        </table>
    </form>
</body>
</html>
