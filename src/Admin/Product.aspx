<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Product" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商品列表</title></head>
<body>
<form id="Form1" runat="server">
    <p>关键字：<asp:TextBox ID="txtKeyword" runat="server" />
        分类：<asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <a href="ProductAdd.aspx">添加商品</a></p>
    <asp:DataGrid ID="dgProductList" runat="server" AutoGenerateColumns="false" DataKeyField="ProductID" AllowPaging="true" PageSize="20" PagerStyle-Mode="NumericPages">
        <Columns>
            <asp:TemplateColumn>
                <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
                <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="商品名称">
                <ItemTemplate><a href="ProductAdd.aspx?ProductID=<%# Eval("ProductID") %>"><%# Eval("Name") %></a> <%# Eval("ProductNo") %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="市场价">
                <ItemTemplate><input name="marketPrice<%# Container.ItemIndex + 1 %>" value="<%# Eval("MarketPrice") %>" size="6" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="会员价">
                <ItemTemplate><input name="memberPrice<%# Container.ItemIndex + 1 %>" value="<%# Eval("MemberPrice") %>" size="6" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate><input name="sort<%# Container.ItemIndex + 1 %>" value="<%# Eval("Sort") %>" size="3" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="状态">
                <ItemTemplate>
                    <a href="Actions.aspx?Action=ChangeProductStatus&amp;pid=<%# Eval("ProductID") %>&amp;Status=<%# Eval("Status") %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>"><%# Eval("Status").ToString() == "1" ? "显示" : "隐藏" %></a>
                    <a href="Actions.aspx?Action=ChangeProductIsForSale&amp;pid=<%# Eval("ProductID") %>&amp;IsForSale=<%# Eval("IsForSale") %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>"><%# Eval("IsForSale").ToString() == "1" ? "出售" : "停售" %></a>
                    <a href="Actions.aspx?Action=ChangePCommend&amp;PID=<%# Eval("ProductID") %>&amp;IsCommend=<%# !Convert.ToBoolean(Eval("IsCommend")) %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>">推荐:<%# Convert.ToBoolean(Eval("IsCommend")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangePSpecial&amp;PID=<%# Eval("ProductID") %>&amp;IsSpecial=<%# !Convert.ToBoolean(Eval("IsSpecialOffer")) %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>">特价:<%# Convert.ToBoolean(Eval("IsSpecialOffer")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangePHot&amp;PID=<%# Eval("ProductID") %>&amp;IsHot=<%# !Convert.ToBoolean(Eval("IsHot")) %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>">热卖:<%# Convert.ToBoolean(Eval("IsHot")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangePVirtual&amp;PID=<%# Eval("ProductID") %>&amp;IsVirtual=<%# !Convert.ToBoolean(Eval("IsVirtual")) %>&amp;Keyword=<%# Server.UrlEncode(Request.QueryString["keyword"]) %>&amp;CatID=<%# Request.QueryString["CatID"] %>">虚拟:<%# Convert.ToBoolean(Eval("IsVirtual")) ? "是" : "否" %></a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
        </Columns>
    </asp:DataGrid>
    <p><asp:Button ID="btnDelete" runat="server" Text="删除选中" />
        <asp:Button ID="btnSavePrice" runat="server" Text="保存价格" />
        <asp:Button ID="btnSaveSort" runat="server" Text="保存排序" /></p>
    <p><asp:Label ID="lblPager" runat="server" />
        转到第 <asp:TextBox ID="txtPage" runat="server" Columns="3" /> 页 <asp:Button ID="btnJump" runat="server" Text="转到" />
        <input type="hidden" id="controlID" runat="server" /><input type="hidden" id="funcID" runat="server" /><input type="hidden" id="funcType" runat="server" /></p>
</form>
</body>
</html>
