<%@ Page Language="C#" Inherits="MeltaRo.WebUI.CheckoutSucc" %>
<%@ Register TagPrefix="PayPal" Namespace="PayPal.Web.Controls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 订单已提交</title>
</head>
<body>
    <% if (orderStatus != "") { %>
    <form id="Form1" runat="server">
        <h3>订单号：<%= order.OrderNo %> <%= orderStatus %></h3>
        <table>
            <tr><th>编号</th><th>商品</th><th>数量</th><th>单价</th><th>小计</th><th>会员折扣</th></tr>
            <asp:Repeater ID="rptOrderItems" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# GetProductNo(Eval("ProductID").ToString()) %></td>
                        <td><%# Eval("ProductName") %> <%# GetItemNames(Eval("OrderProductID").ToString()) %></td>
                        <td><%# Eval("Quantity") %></td>
                        <td><%# GetCurrency() %><%# Eval("UnitPrice", "{0:f2}") %></td>
                        <td><%# GetCurrency() %><%# Eval("SubPrice", "{0:f2}") %></td>
                        <td><%# GetIsDiscount(Eval("IsDiscount").ToString()) %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <table>
            <tr><td>会员：</td><td><%= GetMemberName(order.MemberID) %></td></tr>
            <tr><td>商品金额：</td><td><%= GetCurrency() %><%= order.ProductPrice.ToString("f2") %>，选项加价 <%= GetCurrency() %><%= order.CustomItemPrice.ToString("f2") %></td></tr>
            <tr><td>运费：</td><td><%= GetCurrency() %><%= order.ShipPrice.ToString("f2") %>（<%= GetShippingName(order.ShippingType) %>）</td></tr>
            <tr><td>订单总额：</td><td><%= GetCurrency() %><%= order.TotalPrice.ToString("f2") %>，预付款 <%= GetCurrency() %><%= order.AdvancePayment.ToString("f2") %></td></tr>
            <tr><td>应付：</td><td><%= GetCurrency() %><%= GetPay() %>（<%= GetPaymentName(order.PaymentType) %>）</td></tr>
            <tr><td>收货人：</td><td><%= order.ReceiverName %>，<%= order.ReceiverAddress %>，<%= order.ReceiverPhone %></td></tr>
            <tr><td>订购人：</td><td><%= order.BuyerName %>，<%= order.BuyerAddress %>，<%= order.BuyerPhone %></td></tr>
            <tr><td>送货时间：</td><td><%= order.ShipTime %></td></tr>
            <tr><td>备注：</td><td><%= order.Remark %></td></tr>
        </table>
        <asp:Label ID="lbHidden" runat="server" Text="USD" Visible="false" />
        <% if (payment.InterfaceID == 4) { %><PayPal:UploadCompleteCartButton ID="UploadCompleteCartButton1" runat="server" /><% } %>
        <asp:Literal ID="ltrPayment1" runat="server" />
    </form>
    <div style="display:<%= payOnline %>">
        <p><%= payment.Description %></p>
        <asp:Literal ID="ltrPayment" runat="server" />
        <% if (ltrPayment.Text != "" && !IsMd5Pay_med()) { %><input type="button" value="在线支付" onclick="document.getElementById('frmPay').submit()" /><% } %>
    </div>
    <% if (Request.QueryString["BEmail"] != null) { %><iframe src="Actions.aspx?action=SendOrderEmail&amp;OrderID=<%= Server.UrlEncode(Request.QueryString["OrderID"]) %>&amp;BEmail=<%= Server.UrlEncode(Request.QueryString["BEmail"]) %>" style="display:none"></iframe><% } %>
    <p><a href="OrderPrint.aspx?OrderID=<%= order.OrderID %>">打印订单</a> <a href="MyOrders.aspx">我的订单</a></p>
    <% } %>
</body>
</html>
