<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.News" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>新闻管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3>新闻管理</h3>
    <p><a href="NewsAdd.aspx">添加新闻</a> | <a href="NewsCategory.aspx?Action=Manage">新闻分类</a></p>
    <p>标题：<asp:TextBox ID="txtKeyword" runat="server" /> 分类：<asp:DropDownList ID="ddlCategory" runat="server" />
       每页：<asp:TextBox ID="txtPageSize" runat="server" Columns="3" Text="20" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
    <asp:DataGrid ID="dgNewsList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleID" AllowPaging="true" PageSize="20">
        <PagerStyle Mode="NumericPages" />
        <Columns>
            <asp:TemplateColumn>
                <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
                <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="Title" HeaderText="标题" />
            <asp:BoundColumn DataField="CategoryName" HeaderText="分类" />
            <asp:BoundColumn DataField="Writer" HeaderText="作者" />
            <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
            <asp:TemplateColumn HeaderText="置顶">
                <ItemTemplate><%# Convert.ToInt32(Eval("IsTop")) == 1 ? "是" : "否" %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="NewsAdd.aspx?NewsID=<%# Eval("ArticleID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
    <p><asp:Button ID="btnDelete" runat="server" Text="删除选中" />
       <asp:Label ID="lblPager" runat="server" />
       转到第 <asp:TextBox ID="txtPage" runat="server" Columns="3" /> 页 <asp:Button ID="btnJump" runat="server" Text="确定" />
       <input type="hidden" id="controlID" runat="server" /></p>
</form>
</body>
</html>
