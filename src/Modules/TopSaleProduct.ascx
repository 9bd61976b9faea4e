<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.TopSaleProduct" %>
<h3><%= GetResourceString("HotProducts") %></h3>
<% BindTopSaleProductList(config.HotProductSizeInIndex); %>
<asp:DataList ID="dlTopSaleProductts" runat="server">
    <ItemTemplate>
        <%# Eval("TopIndex") %>. <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a>
        <%# GetCurrency() %><%# Eval("MemberPrice", "{0:f2}") %>
        <%# GetAliPayButton(Eval("ProductID").ToString()) %>
    </ItemTemplate>
</asp:DataList>
