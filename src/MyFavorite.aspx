<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MyFavorite" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 我的收藏</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="Default.aspx"><%= GetResourceString("Home") %></a> → 我的收藏（<%= user.Name %>）</p>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="FavoriteID">
            <Columns>
                <asp:TemplateColumn HeaderText="商品"><ItemTemplate><a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="MemberPrice" HeaderText="价格" DataFormatString="{0:f2}" />
                <asp:BoundColumn DataField="AddTime" HeaderText="收藏时间" />
                <asp:ButtonColumn CommandName="Update" Text="购买" ButtonType="PushButton" />
                <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
