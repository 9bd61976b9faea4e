<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Show" %>
<%@ Register TagPrefix="uc" TagName="NextCat" Src="~/Modules/NextCat.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= product.Name %></title>
</head>
<body>
    <% BindTopNav(); %>
    <asp:DataList ID="dlTopNav" runat="server" RepeatDirection="Horizontal">
        <ItemTemplate><%# GetNavLink(Eval("CategoryID").ToString(), Eval("Name").ToString(), Eval("Url").ToString()) %></ItemTemplate>
    </asp:DataList>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a> → <%= GetCategoryName("black", "red") %> → <%= product.Name %></p>
    <p><a href="ShoppingCart.aspx" target="_blank">购物车</a>：<%= GetTotalQuantity() %> 件，<%= GetTotal() %></p>
    <uc:NextCat ID="NextCat1" runat="server" />
    <table>
        <tr>
            <td valign="top">
                <% BindLeftNav(); %>
                <asp:DataList ID="dlLeftNav" runat="server">
                    <ItemTemplate><%# new string('　', Convert.ToInt32(Eval("Depth"))) %><a href="List.aspx?CatID=<%# Eval("CategoryID") %>"><%# Eval("Name") %></a></ItemTemplate>
                </asp:DataList>
            </td>
            <td valign="top">
                <h2><%= product.Name %></h2>
                <img src="upload/<%= product.ProductImg %>" alt="" />
                <table>
                    <tr><td><%= GetResourceString("ProductNo") %>：</td><td><%= product.ProductNo %></td></tr>
                    <tr><td>品牌：</td><td><%= product.Brand %></td></tr>
                    <tr><td>市场价：</td><td><s><%= product.MarketPrice.ToString("f2") %></s></td></tr>
                    <tr><td>会员价：</td><td><%= getMemberPrice(product.MemberPrice.ToString()).ToString("f2") %></td></tr>
                    <tr><td>库存：</td><td><%= product.Storage %> <%= product.Unit %></td></tr>
                    <tr><td>评分：</td><td><%= GetRating() %></td></tr>
                    <asp:Repeater ID="rptProductFields" runat="server">
                        <ItemTemplate><tr><td><%# Eval("FieldName") %>：</td><td><%# Eval("FieldValue") %></td></tr></ItemTemplate>
                    </asp:Repeater>
                </table>
                <form action="ShoppingCart.aspx?pid=<%= product.ProductID %>" method="post" target="_blank">
                    <asp:Repeater ID="rptCuetomFields" runat="server">
                        <ItemTemplate>
                            <div><%# Eval("FieldName") %>：
                                <asp:Repeater runat="server" DataSource='<%# GetFieldItems(Eval("CustomFieldID").ToString()) %>'>
                                    <ItemTemplate><input type='<%# GetButtonType(Eval("FieldID").ToString()) %>' name='Field<%# Eval("FieldID") %>' value='<%# Eval("ItemID") %>' <%# Convert.ToBoolean(Eval("IsSelected")) ? "checked" : "" %> /><%# Eval("ItemName") %> <%# Convert.ToDecimal(Eval("Price")) != 0 ? "(" + GetResourceString("MoreAdd") + " " + Eval("Price", "{0:f2}") + ")" : "" %></ItemTemplate>
                                </asp:Repeater>
                            </div>
                        </ItemTemplate>
                    </asp:Repeater>
                    <input type="submit" value="购买" />
                    <a href="Actions.aspx?action=Favorite&amp;ProductID=<%= product.ProductID %>&amp;ReturnUrl=<%= Server.UrlEncode("Show.aspx?PID=" + product.ProductID) %>">收藏</a>
                    <%= GetAliPayButton(product.ProductID.ToString()) %>
                </form>
                <p><%= product.ShortDesc %></p>
                <div><%= product.Description %></div>
                <% BindRelatedImgs(); %>
                <asp:DataList ID="dlRelatedImgs" runat="server" RepeatColumns="6">
                    <ItemTemplate><img src="upload/relatedImgs/<%# Eval("img") %>" alt="" /></ItemTemplate>
                </asp:DataList>
                <h3>相关商品</h3>
                <% BindRelatedProducts(); %>
                <asp:Repeater ID="rptRelatedProducts" runat="server">
                    <ItemTemplate><a href="Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a> </ItemTemplate>
                </asp:Repeater>
                <h3>评论</h3>
                <asp:Repeater ID="rptReviews" runat="server">
                    <ItemTemplate><p><%# Eval("AddTime") %> (<%# Eval("Score") %>)：<%# Eval("Body") %><br /><%# Eval("Reply") %></p></ItemTemplate>
                </asp:Repeater>
            </td>
            <td valign="top">
                <div><%= GetNavList() %></div>
                <div><%= GetNews(1, 5, "images/items.gif", 20) %></div>
            </td>
        </tr>
    </table>
    <% if (config.UseCache) { %><script type="text/javascript" src="Actions.aspx?action=ProductHits&amp;productID=<%= product.ProductID %>"></script><% } %>
</body>
</html>
