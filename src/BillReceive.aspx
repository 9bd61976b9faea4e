<%@ Page Language="C#" Inherits="MeltaRo.WebUI.BillReceive" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>快钱支付结果</title>
</head>
<body>
    <table>
        <tr><td>订单号：</td><td><asp:Label ID="Lab_orderid" runat="server" /></td></tr>
        <tr><td>支付金额：</td><td><asp:Label ID="Lab_amount" runat="server" /></td></tr>
        <tr><td>支付结果：</td><td><asp:Label ID="Lab_result" runat="server" /></td></tr>
    </table>
</body>
</html>
