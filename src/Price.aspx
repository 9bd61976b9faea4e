<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Price" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= GetResourceString("Search_Price") %></title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="Default.aspx"><%= GetResourceString("Home") %></a></p>
        <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:Button ID="btnGo" runat="server" Text="GO" /> 货币：<%= GetCurrency() %>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn><ItemTemplate><a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="ProductNo" />
                <asp:BoundColumn DataField="ShortDesc" />
                <asp:TemplateColumn><ItemTemplate><%# GetPrice(Eval("MemberPrice", "{0:f2}"), Eval("ProductID").ToString()) %></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
