<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.NextCat" %>
<asp:Repeater ID="rptNextCategory" runat="server">
    <ItemTemplate><a href="List.aspx?CatID=<%# Eval("CategoryID") %>"><%# Eval("Name") %></a> </ItemTemplate>
</asp:Repeater>
