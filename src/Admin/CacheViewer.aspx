<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.CacheViewer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>缓存管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3>缓存管理</h3>
    <p>缓存项：<asp:Literal ID="litCount" runat="server" /> 个
       <asp:HyperLink ID="hlRefresh" runat="server" Text="刷新" />
       <asp:LinkButton ID="lbRemoveAll" runat="server" Text="清除全部缓存" /></p>
    <p>更新页面：<asp:LinkButton ID="lbtUpdate" runat="server" Text="首页" />
       <asp:LinkButton ID="lbtUpdateList" runat="server" Text="商品列表" />
       <asp:LinkButton ID="lbtUpdateNews" runat="server" Text="新闻" />
       <asp:LinkButton ID="lbtUpdatePrice" runat="server" Text="价格表" />
       <asp:LinkButton ID="lbtUpdateSearch" runat="server" Text="搜索" /></p>
    <asp:DataGrid ID="dgCachedItems" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateColumn HeaderText="#">
                <ItemTemplate><asp:Literal ID="Counter" runat="server" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="缓存键">
                <ItemTemplate><asp:Literal ID="CacheItemName" runat="server" Text='<%# Eval("CacheKey") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="CacheType" HeaderText="类型" />
            <asp:BoundColumn DataField="Count" HeaderText="项数" />
            <asp:TemplateColumn HeaderText="移除">
                <%-- a button with its own ID: Mono does not find an auto-named one here once ItemCreated has looked in the row --%>
                <ItemTemplate><asp:LinkButton ID="lbtRemove" runat="server" CommandName="Remove" Text="移除" /></ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
