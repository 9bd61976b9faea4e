<%@ Page Language="C#" Inherits="MeltaRo.WebUI.OrderComplete" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>PayPal 支付返回</title>
</head>
<body>
    <h3>PayPal 支付返回</h3>
<% if (order.OrderID == 0) { %>
    <p>没有找到该订单</p>
<% } else { %>
    <table>
        <tr><td><%= GetResourceString("OrderNo") %>：</td><td><%: order.OrderNo %></td></tr>
        <tr><td><%= GetResourceString("OrderEmail_OrderTime") %></td><td><%= order.OrderTime.ToString("yyyy-MM-dd HH:mm") %></td></tr>
        <tr><td><%= GetResourceString("OrderEmail_Pay") %></td><td><%= (order.TotalPrice - order.AdvancePayment).ToString("0.00") %></td></tr>
        <tr><td>订单状态：</td><td>[<%= GetResourceString(order.PayStatus > 0 ? "OrderPayed" : "OrderNotPayed") %>][<%= GetResourceString(order.ShippingStatus > 0 ? "OrderShipped" : "OrderNotShipped") %>]</td></tr>
    </table>
<% } %>
</body>
</html>
