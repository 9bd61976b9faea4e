<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.SpecialProduct" %>
<h3><a href="ListOther.aspx?Type=special"><%= GetResourceString("SpecialProducts") %></a></h3>
<% BindSpecialProductList(config.DiscountProductSizeInIndex); %>
<asp:DataList ID="dlSpecialProducts" runat="server" RepeatColumns="4">
    <ItemTemplate>
        <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a><br />
        <s><%# GetCurrency() %><%# Eval("MarketPrice", "{0:f2}") %></s>
        <%# GetCurrency() %><%# getMemberPrice(Eval("ProductID").ToString()).ToString("f2") %>
        <%# GetAliPayButton(Eval("ProductID").ToString()) %>
    </ItemTemplate>
</asp:DataList>
