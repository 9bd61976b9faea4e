<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Checkout" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 结算</title>
    <script type="text/javascript">
        function PleaseWait(button, wait, text) {
            document.getElementById(button).style.display = 'none';
            document.getElementById(wait).innerHTML = text;
        }
        function BuyerSame() {
            document.getElementById('buyer').style.display = document.getElementById('cbxSame').checked ? 'none' : '';
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <h3>购物车</h3>
        <table>
            <tr><th>商品</th><th>单价</th><th>数量</th><th>小计</th></tr>
            <asp:Repeater ID="rptShoppingCart" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("Name") %> <%# GetItemNames(Eval("Items").ToString()) %></td>
                        <td><%# GetCurrency() %><%# getMemberPrice(Eval("MemberPrice").ToString(), Eval("ProductID").ToString()) + GetFieldItemPrice(Eval("Items").ToString()) %></td>
                        <td><%# Eval("Quantity") %></td>
                        <td><%# GetCurrency() %><%# Eval("SubTotal") %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <p>共 <%= GetTotalQuantity() %> 件，重量 <%= GetTotalWeight() %>，商品总价 <%= GetCurrency() %><%= GetTotal() %>，
            选项加价 <%= GetCurrency() %><%= GetCustomItemTotal() %>，会员折扣 <%= GetDiscount() %>%，折后 <%= GetCurrency() %><%= GetDiscountTotal() %></p>

        <h3>收货人</h3>
        <table>
            <tr><td>地区：</td><td><asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="true" />
                <asp:DropDownList ID="ddlSubAreas" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="ShippingAreaID" /></td></tr>
            <tr><td>地址：</td><td><asp:TextBox ID="txtRAddress" runat="server" /></td></tr>
            <tr><td>姓名：</td><td><asp:TextBox ID="txtRName" runat="server" /></td></tr>
            <tr><td>Email：</td><td><asp:TextBox ID="txtREmail" runat="server" /></td></tr>
            <tr><td>电话：</td><td><asp:TextBox ID="txtRPhone" runat="server" /></td></tr>
            <tr><td>邮编：</td><td><asp:TextBox ID="txtRPostalcode" runat="server" /></td></tr>
        </table>
        <h3>订购人</h3>
        <asp:CheckBox ID="cbxSame" runat="server" />
        <table id="buyer">
            <tr><td>地址：</td><td><asp:TextBox ID="txtBAddress" runat="server" /></td></tr>
            <tr><td>姓名：</td><td><asp:TextBox ID="txtBName" runat="server" /></td></tr>
            <tr><td>Email：</td><td><asp:TextBox ID="txtBEmail" runat="server" /></td></tr>
            <tr><td>电话：</td><td><asp:TextBox ID="txtBPhone" runat="server" /></td></tr>
            <tr><td>邮编：</td><td><asp:TextBox ID="txtBPostalcode" runat="server" /></td></tr>
        </table>

        <table id="TABLE1" runat="server">
            <tr><td>送货日期：<asp:TextBox ID="txt_Date" runat="server" />
                <table id="TABLE2" runat="server">
                    <tr><td>送货时段：<asp:DropDownList ID="ddlHours" runat="server">
                            <asp:ListItem Value="24">请选择</asp:ListItem>
                            <asp:ListItem Value="8">8:00</asp:ListItem><asp:ListItem Value="10">10:00</asp:ListItem>
                            <asp:ListItem Value="12">12:00</asp:ListItem><asp:ListItem Value="14">14:00</asp:ListItem>
                            <asp:ListItem Value="16">16:00</asp:ListItem><asp:ListItem Value="18">18:00</asp:ListItem>
                            <asp:ListItem Value="20">20:00</asp:ListItem>
                        </asp:DropDownList>
                        至 <asp:DropDownList ID="ddlHours1" runat="server">
                            <asp:ListItem Value="24">请选择</asp:ListItem>
                            <asp:ListItem Value="10">10:00</asp:ListItem><asp:ListItem Value="12">12:00</asp:ListItem>
                            <asp:ListItem Value="14">14:00</asp:ListItem><asp:ListItem Value="16">16:00</asp:ListItem>
                            <asp:ListItem Value="18">18:00</asp:ListItem><asp:ListItem Value="20">20:00</asp:ListItem>
                            <asp:ListItem Value="22">22:00</asp:ListItem>
                        </asp:DropDownList></td></tr>
                </table></td></tr>
        </table>

        <h3>配送方式</h3>
        <asp:RadioButtonList ID="rblShipping" runat="server" />
        <h3>支付方式</h3>
        <asp:RadioButtonList ID="rblPayment" runat="server" />
        <p><asp:CheckBox ID="cbPayment" runat="server" Text="使用预付款" /> （余额 <%= GetCurrency() %><%= member.AdvancePayment %>）</p>
        <p>备注：<asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></p>
        <div id="pleaseWaitButtonDiv_PleaseWaitButton1"><asp:Button ID="btnSave" runat="server" /></div>
        <div id="pleaseWaitButtonDiv2_PleaseWaitButton1"></div>
    </form>
</body>
</html>
