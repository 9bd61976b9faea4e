<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Help" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>帮助管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3>帮助管理</h3>
    <p><a href="HelpAdd.aspx">添加帮助</a> | <a href="HelpCategory.aspx">帮助分类</a></p>
    <p>标题：<asp:TextBox ID="txtKeyword" runat="server" /> 分类：<asp:DropDownList ID="ddlCategory" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleID">
        <Columns>
            <asp:BoundColumn DataField="Title" HeaderText="标题" />
            <asp:BoundColumn DataField="CategoryName" HeaderText="分类" />
            <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="HelpAdd.aspx?ArticleID=<%# Eval("ArticleID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
