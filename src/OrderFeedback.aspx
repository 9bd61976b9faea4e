<%@ Page Language="C#" Inherits="MeltaRo.WebUI.OrderFeedback" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 订单反馈</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%= user.Name %> <a href="MyOrders.aspx">我的订单</a></p>
        <% if (Request.QueryString["OrderID"] != null) { %>
        <h3>订单 <%= GetOrderNo(Request.QueryString["OrderID"]) %> <%= GetFBType() %></h3>
        <% if (!IsPostBack) txtContent.Text = GetContent(); %>
        <p><asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></p>
        <p><asp:Button ID="btnSent" runat="server" Text="提交" /></p>
        <% } %>
        <h3>反馈记录</h3>
        <% BindReviews(10); %>
        <asp:DataList ID="dlGuest" runat="server">
            <ItemTemplate>
                <p>订单 <%# GetOrderNo(Eval("OrderID").ToString()) %>，<%# Eval("AddTime") %>：<%# Eval("Content") %>
                    <br />回复：<%# Eval("Reply") %></p>
            </ItemTemplate>
        </asp:DataList>
        <p><asp:HyperLink ID="hplPrev" runat="server" Text="上一页" /> <asp:Label ID="lbPage" runat="server" />
            <asp:HyperLink ID="hplNext" runat="server" Text="下一页" /> <asp:Label ID="lblPagerInfo" runat="server" /></p>
        <h3>已回复的反馈</h3>
        <%= GetFeedback() %>
    </form>
</body>
</html>
