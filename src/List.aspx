<%@ Page Language="C#" Inherits="MeltaRo.WebUI.List" %>
<%@ Register TagPrefix="uc" TagName="NextCat" Src="~/Modules/NextCat.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= category.Name ?? GetResourceString("AllProducts") %></title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%= GetCurrentPosition() %></p>
        <p><a href="ShoppingCart.aspx" target="_blank">购物车</a>：<%= GetTotalQuantity() %> 件，<%= GetTotal() %></p>
        <div><%= GetNavList() %></div>
        <uc:NextCat ID="NextCat1" runat="server" />
        <% BindSubCatList(); %>
        <div style="display:<%= HasSubCategory %>">
            <asp:DataList ID="dlSubCatList" runat="server" RepeatDirection="Horizontal">
                <ItemTemplate><a href="List.aspx?CatID=<%# Eval("CategoryID") %>"><%# Eval("Name") %></a></ItemTemplate>
            </asp:DataList>
        </div>
        <% BindProductList(); %>
        <asp:DataList ID="dlProducts" runat="server" RepeatColumns="4">
            <ItemTemplate>
                <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><img src="upload/<%# Eval("ThumbnailImg") %>" alt="" width="<%# GetStyle(Eval("ThumbnailImg").ToString(), 1, 100, 100) %>" height="<%# GetStyle(Eval("ThumbnailImg").ToString(), 2, 100, 100) %>" /></a><br />
                <a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a><br />
                <s><%# GetCurrency() %><%# Eval("MarketPrice", "{0:f2}") %></s>
                <%# GetCurrency() %><%# getMemberPrice(Eval("ProductID").ToString()).ToString("f2") %><br />
                <a href="ShoppingCart.aspx?pid=<%# Eval("ProductID") %>" target="_blank">购买</a>
                <a href="Actions.aspx?action=Favorite&amp;ProductID=<%# Eval("ProductID") %>&amp;ReturnUrl=MyFavorite.aspx">收藏</a>
                <%# GetAliPayButton(Eval("ProductID").ToString()) %>
            </ItemTemplate>
        </asp:DataList>
        <p>
            <asp:HyperLink ID="hplPrev" runat="server">上一页</asp:HyperLink>
            <asp:Label ID="lbPage" runat="server" />
            <asp:HyperLink ID="hplNext" runat="server">下一页</asp:HyperLink>
            <asp:Label ID="lblPagerInfo" runat="server" />
            <asp:TextBox ID="txtGOPage" runat="server" Columns="3" />
            <asp:Button ID="btnGo" runat="server" Text="GO" />
        </p>
        <div><%= GetNews(1, 5, "images/items.gif", 20) %></div>
    </form>
</body>
</html>
