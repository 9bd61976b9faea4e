<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.News" %>
<h3>新闻</h3>
<% BindNews(0, config.BulletinSizeInIndex); %>
<asp:DataList ID="dlNews" runat="server">
    <ItemTemplate><a href="NewsShow.aspx?NewsID=<%# Eval("ArticleID") %>"><%# Eval("Title") %></a></ItemTemplate>
</asp:DataList>
