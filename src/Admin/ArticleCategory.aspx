<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ArticleCategory" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>文章分类</title></head>
<body>
<form id="Form1" runat="server">
    <h3>文章分类</h3>
    <p><a href="ArticleCategoryAdd.aspx">添加分类</a> | <a href="Article.aspx">文章管理</a></p>
    <p>删除分类的同时删除该分类下的全部文章。</p>
    <asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleCategoryID">
        <Columns>
            <asp:BoundColumn DataField="CategoryName" HeaderText="分类名称" />
            <asp:BoundColumn DataField="Url" HeaderText="链接" />
            <asp:BoundColumn DataField="Number" HeaderText="文章数" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="ArticleCategoryAdd.aspx?CategoryID=<%# Eval("ArticleCategoryID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
