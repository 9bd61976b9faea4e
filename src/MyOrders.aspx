<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MyOrders" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 我的订单</title>
</head>
<body>
    <table>
        <tr><th>订单号</th><th>下单时间</th><th>金额</th><th></th></tr>
        <asp:Repeater ID="rptOrders" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("OrderNo") %></td>
                    <td><%# Eval("OrderTime") %></td>
                    <td><%# Eval("TotalPrice", "{0:f2}") %></td>
                    <td><a href="CheckoutSucc.aspx?OrderID=<%# Eval("OrderID") %>">查看</a>
                        <a href="OrderPrint.aspx?OrderID=<%# Eval("OrderID") %>">打印</a>
                        <a href="OrderFeedback.aspx?OrderID=<%# Eval("OrderID") %>&amp;type=1">询问送货时间</a>
                        <a href="OrderFeedback.aspx?OrderID=<%# Eval("OrderID") %>&amp;type=2">备注或取消</a></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</body>
</html>
