<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.OrderModify" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单处理</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>订单 <%= order.OrderNo %> <%= orderStatus %></h3>
        <table>
            <tr><td>会员：</td><td><%= GetMemberName(order.MemberID) %></td><td>下单时间：</td><td><%= order.OrderTime %></td></tr>
            <tr><td>购买人：</td><td><%= order.BuyerName %> <%= order.BuyerPhone %> <%= order.BuyerEmail %></td><td>地址：</td><td><%= order.BuyerAddress %> <%= order.BuyerPostalcode %></td></tr>
            <tr><td>收货人：</td><td><%= order.ReceiverName %> <%= order.ReceiverPhone %> <%= order.ReceiverEmail %></td><td>地址：</td><td><%= order.ReceiverAddress %> <%= order.ReceiverPostalcode %></td></tr>
            <tr><td>配送方式：</td><td><%= GetShippingName(order.ShippingType) %></td><td>支付方式：</td><td><%= GetPaymentName(order.PaymentType) %></td></tr>
            <tr><td>送货时间：</td><td><%= order.ShipTime %></td><td>备注：</td><td><%= order.Remark %></td></tr>
        </table>
        <table border="1">
            <tr><th>编号</th><th>商品</th><th>选项</th><th>数量</th><th>单价</th><th>小计</th><th>会员折扣</th></tr>
            <asp:Repeater ID="rptOrderItems" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# GetProductNo(Eval("ProductID").ToString()) %></td>
                        <td><%# Eval("ProductName") %></td>
                        <td><%# GetItemNames(Eval("OrderProductID").ToString()) %></td>
                        <td><%# Eval("Quantity") %></td>
                        <td><%# Eval("UnitPrice", "{0:f}") %></td>
                        <td><%# Eval("SubPrice", "{0:f}") %></td>
                        <td><%# GetIsDiscount(Eval("IsDiscount").ToString()) %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <p>
            商品：<%= order.ProductPrice.ToString("f") %> 选项：<%= order.CustomItemPrice.ToString("f") %>
            运费：<%= order.ShipPrice.ToString("f") %> 总计：<%= order.TotalPrice.ToString("f") %>
            预付款支付：<%= order.AdvancePayment.ToString("f") %> 应付：<%= GetPay() %> 积分：<%= order.Score %>
        </p>
        <p>
            <asp:CheckBox ID="cb1" runat="server" Text="已确认" />
            <asp:CheckBox ID="cb2" runat="server" Text="已付款" />
            <asp:CheckBox ID="cb3" runat="server" Text="已发货" />
            <asp:CheckBox ID="cb4" runat="server" Text="已完成" />
            <asp:CheckBox ID="cb5" runat="server" Text="已取消" />
        </p>
        <p>处理说明：<asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <a href="OrderList.aspx">返回订单列表</a></p>
        <h4>处理记录</h4>
        <div><%= GetManageHistory() %></div>
    </form>
</body>
</html>
