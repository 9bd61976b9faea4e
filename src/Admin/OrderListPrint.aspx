<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.OrderListPrint" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单打印</title></head>
<body>
    <form id="Form1" runat="server">
        <asp:DataGrid ID="dgOrderList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="OrderNo" HeaderText="订单号" />
                <asp:TemplateColumn HeaderText="会员">
                    <ItemTemplate><%# GetMemberName(Eval("MemberID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="ReceiverName" HeaderText="收货人" />
                <asp:BoundColumn DataField="ReceiverAddress" HeaderText="收货地址" />
                <asp:BoundColumn DataField="ReceiverPhone" HeaderText="电话" />
                <asp:TemplateColumn HeaderText="应付金额">
                    <ItemTemplate><%# GetPay(Eval("TotalPrice").ToString(), Eval("AdvancePayment").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="配送 / 支付">
                    <ItemTemplate><%# GetShippingName(Eval("ShippingType").ToString()) %> / <%# GetPaymentName(Eval("PaymentType").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="跟单员">
                    <ItemTemplate><%# GetMember(Eval("OrderID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="状态">
                    <ItemTemplate><%# GetStatus(Eval("OrderID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="OrderTime" HeaderText="下单时间" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
