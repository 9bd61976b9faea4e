<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.SmallCart" %>
<div><a href="ShoppingCart.aspx" target="_blank">购物车</a>：<%= GetTotalQuantity() %> 件，<%= GetTotal() %></div>
