<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MyAdvancePayment" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 我的预付款</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="MemberCenter.aspx">会员中心</a> | <a href="ChangePW.aspx">修改密码</a> | <a href="MyAdvancePayment.aspx">我的预付款</a> | <a href="MyFavorite.aspx">我的收藏</a> | <a href="MyOrders.aspx">我的订单</a> | <a href="Logout.aspx">退出</a></p>
        <p>预付款余额：<%= user.AdvancePayment.ToString("f2") %></p>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
                <asp:BoundColumn DataField="AdvancePayment" HeaderText="金额" DataFormatString="{0:f2}" />
                <asp:BoundColumn DataField="Remark" HeaderText="说明" />
                <asp:BoundColumn DataField="Operator" HeaderText="操作人" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
