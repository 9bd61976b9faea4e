<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Main" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= config.SiteName %> 管理首页</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>最新订单</h3>
        <% BindOrder(10); %>
        <asp:DataGrid ID="dgOrderList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn HeaderText="订单号">
                    <ItemTemplate><a href="OrderModify.aspx?OrderID=<%# Eval("OrderID") %>"><%# Eval("OrderNo") %></a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="会员">
                    <ItemTemplate><%# GetMemberName(Eval("MemberID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="TotalPrice" HeaderText="金额" DataFormatString="{0:f}" />
                <asp:BoundColumn DataField="OrderTime" HeaderText="下单时间" />
            </Columns>
        </asp:DataGrid>
        <p><a href="OrderList.aspx">全部订单</a></p>

        <h3>积分最高的会员</h3>
        <asp:DataGrid ID="dgMember" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="会员" />
                <asp:BoundColumn DataField="Email" HeaderText="Email" />
                <asp:BoundColumn DataField="Score" HeaderText="积分" />
                <asp:BoundColumn DataField="AdvancePayment" HeaderText="预付款" DataFormatString="{0:f}" />
                <asp:BoundColumn DataField="AddDate" HeaderText="注册时间" />
            </Columns>
        </asp:DataGrid>

        <h3>待审核的友情链接</h3>
        <asp:DataGrid ID="dgLink" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="名称" />
                <asp:BoundColumn DataField="Url" HeaderText="网址" />
                <asp:BoundColumn DataField="AddTime" HeaderText="申请时间" />
            </Columns>
        </asp:DataGrid>

        <h3>待处理</h3>
        <ul>
            <li><a href="Review.aspx?type=product">商品评论</a> <%= GetCount(1) %></li>
            <li><a href="OrderReview.aspx">订单留言</a> <%= GetCount(2) %></li>
            <li><a href="Review.aspx?type=guest">留言簿</a> <%= GetCount(3) %></li>
        </ul>

        <h3>RSS</h3>
        <p>生成新品、推荐、特价和热卖商品的 RSS 文件（rss/）：<asp:ImageButton ID="imbRss" runat="server" AlternateText="生成 RSS" /></p>

        <h3>系统新闻</h3>
        <div><%= news %></div>
        <div><%= estoreunionnews %></div>
    </form>
</body>
</html>
