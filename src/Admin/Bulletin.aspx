<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Bulletin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>公告管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3>公告管理</h3>
    <p><a href="BulletinAdd.aspx">添加公告</a></p>
    <p>标题：<asp:TextBox ID="txtKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleID">
        <Columns>
            <asp:BoundColumn DataField="Title" HeaderText="标题" />
            <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="BulletinAdd.aspx?ArticleID=<%# Eval("ArticleID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
