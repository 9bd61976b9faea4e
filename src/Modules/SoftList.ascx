<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.SoftList" %>
<h3><a href="SoftIndex.aspx">软件下载</a></h3>
<% BindSoftList("0", 10, "dlNewSoft", "SoftID", "DESC"); %>
<asp:DataList ID="dlNewSoft" runat="server">
    <ItemTemplate><%# Eval("SoftName") %> <%# Eval("SoftVer") %></ItemTemplate>
</asp:DataList>
