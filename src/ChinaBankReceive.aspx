<%@ Page Language="C#" Inherits="MeltaRo.WebUI.ChinaBankReceive" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>网银在线支付结果</title>
</head>
<body>
    <h3><%: status_msg %></h3>
    <table>
        <tr><td><%= GetResourceString("OrderNo") %>：</td><td><%: order.OrderNo %></td></tr>
        <tr><td>网银订单号：</td><td><%: v_oid %></td></tr>
        <tr><td>支付金额：</td><td><%: v_amount %></td></tr>
        <tr><td>币种：</td><td><%: v_moneytype %></td></tr>
        <tr><td>支付方式：</td><td><%: v_pmode %></td></tr>
        <tr><td>支付结果：</td><td><%: v_pstring %></td></tr>
        <tr><td>备注：</td><td><%: remark1 %> <%: remark2 %></td></tr>
    </table>
</body>
</html>
