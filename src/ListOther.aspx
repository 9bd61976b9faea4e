<%@ Page Language="C#" Inherits="MeltaRo.WebUI.ListOther" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %></title>
</head>
<body>
    <p><%= GetCurrentPosition() %></p>
    <% BindProductList(); %>
    <asp:DataList ID="dlProducts" runat="server" RepeatColumns="4">
        <ItemTemplate>
            <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a><br />
            <s><%# Eval("MarketPrice", "{0:f2}") %></s> <%# Eval("MemberPrice", "{0:f2}") %>
        </ItemTemplate>
    </asp:DataList>
</body>
</html>
