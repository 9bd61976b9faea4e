<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.NewsCatNav" %>
<% BindLeftNewsNav(); %>
<asp:DataList ID="dlLeftNav" runat="server">
    <ItemTemplate><%# new string('　', Convert.ToInt32(Eval("Depth"))) %><%# Eval("CategoryName") %></ItemTemplate>
</asp:DataList>
