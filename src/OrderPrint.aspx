<%@ Page Language="C#" Inherits="MeltaRo.WebUI.OrderPrint_aspx" %>
<%@ Register TagPrefix="PayPal" Namespace="PayPal.Web.Controls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 打印订单</title>
</head>
<body>
    <% if (orderStatus != "") { %>
    <form id="Form1" runat="server">
        <h3><%= config.SiteName %> 订单号：<%= order.OrderNo %> <%= orderStatus %></h3>
        <table border="1">
            <tr><th>编号</th><th>商品</th><th>数量</th><th>单价</th><th>小计</th><th>会员折扣</th></tr>
            <asp:Repeater ID="rptOrderItems" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# GetProductNo(Eval("ProductID").ToString()) %></td>
                        <td><%# Eval("ProductName") %> <%# GetItemNames(Eval("OrderProductID").ToString()) %></td>
                        <td><%# Eval("Quantity") %></td>
                        <td><%# Eval("UnitPrice", "{0:f2}") %></td>
                        <td><%# Eval("SubPrice", "{0:f2}") %></td>
                        <td><%# GetIsDiscount(Eval("IsDiscount").ToString()) %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <table>
            <tr><td>会员：</td><td><%= GetMemberName(order.MemberID) %></td></tr>
            <tr><td>下单时间：</td><td><%= order.OrderTime %></td></tr>
            <tr><td>商品金额：</td><td><%= order.ProductPrice.ToString("f2") %>，选项加价 <%= order.CustomItemPrice.ToString("f2") %></td></tr>
            <tr><td>运费：</td><td><%= order.ShipPrice.ToString("f2") %>（<%= GetShippingName(order.ShippingType) %>）</td></tr>
            <tr><td>订单总额：</td><td><%= order.TotalPrice.ToString("f2") %>，预付款 <%= order.AdvancePayment.ToString("f2") %></td></tr>
            <tr><td>应付：</td><td><%= GetPay() %>（<%= GetPaymentName(order.PaymentType) %>）</td></tr>
            <tr><td>收货人：</td><td><%= order.ReceiverName %>，<%= order.ReceiverAddress %>，<%= order.ReceiverPostalcode %>，<%= order.ReceiverPhone %>，<%= order.ReceiverEmail %></td></tr>
            <tr><td>订购人：</td><td><%= order.BuyerName %>，<%= order.BuyerAddress %>，<%= order.BuyerPostalcode %>，<%= order.BuyerPhone %>，<%= order.BuyerEmail %></td></tr>
            <tr><td>送货时间：</td><td><%= order.ShipTime %></td></tr>
            <tr><td>备注：</td><td><%= order.Remark %></td></tr>
        </table>
        <asp:Label ID="lbHidden" runat="server" Text="USD" Visible="false" />
        <PayPal:UploadCompleteCartButton ID="UploadCompleteCartButton1" runat="server" Visible="false" />
    </form>
    <div style="display:<%= payOnline %>">
        <asp:Literal ID="ltrPayment" runat="server" />
        <% if (Getbool(payment.InterfaceID) && order.PayStatus <= 0 && ltrPayment.Text != "") { %><input type="button" value="在线支付" onclick="document.getElementById('frmPay').submit()" /><% } %>
    </div>
    <p><input type="button" value="打印" onclick="window.print()" /></p>
    <% } %>
</body>
</html>
