<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.UserNewlyViewProducts" %>
<h3>最近浏览</h3>
<% BindNewylyViewProducts(5); %>
<asp:DataList ID="dlProducts" runat="server">
    <ItemTemplate>
        <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a>
        <%# GetCurrency() %><%# Eval("MemberPrice", "{0:f2}") %>
        <%# GetAliPayButton(Eval("ProductID").ToString()) %>
    </ItemTemplate>
</asp:DataList>
