<%@ Page Language="C#" Inherits="MeltaRo.WebUI.ShoppingCart" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 购物车</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DataList ID="dlShoppingCart" runat="server" DataKeyField="RecordID">
            <HeaderTemplate>商品 / 单价 / 数量 / 小计</HeaderTemplate>
            <ItemTemplate>
                <%# Eval("Name") %> <%# GetItemNames(Eval("Items").ToString()) %>
                / <%# getMemberPrice(Eval("MemberPrice").ToString(), Eval("ProductID").ToString()) + GetFieldItemPrice(Eval("Items").ToString()) %>
                / <input name="quantity<%# Container.ItemIndex + 1 %>" value="<%# Eval("Quantity") %>" size="4" />
                / <%# Eval("SubTotal") %>
                <a href="Actions.aspx?action=DeleteCartItem&amp;pid=<%# Eval("ProductID") %>&amp;items=<%# Server.UrlEncode(Eval("Items").ToString()) %>">删除</a>
            </ItemTemplate>
        </asp:DataList>
        <p>共 <%= GetTotalQuantity() %> 件，重量 <%= GetTotalWeight() %>，总价 <%= GetTotal() %>，会员价合计 <%= GetDiscountTotal() %>，可得积分 <%= GetScore() %></p>
        <p>
            <asp:ImageButton ID="ibtUpdate" runat="server" AlternateText="修改数量" />
            <asp:ImageButton ID="ibtNextStep" runat="server" AlternateText="去结算" />
            <a href="Actions.aspx?action=EmptyCart">清空购物车</a>
        </p>
    </form>
</body>
</html>
