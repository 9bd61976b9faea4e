<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Template" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模板管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lblAction" runat="server" Text="模板管理" /></h3>
    <p><a href="Template.aspx?Action=Manage">模板列表</a> | <a href="Template.aspx?Action=Add">添加模板</a></p>
<% if (Request.QueryString["Action"] == "Manage") { %>
    <asp:DataGrid ID="dgTemplate" runat="server" AutoGenerateColumns="false" DataKeyField="TemplateID">
        <Columns>
            <asp:BoundColumn DataField="Name" HeaderText="模板名称" />
            <asp:BoundColumn DataField="Folder" HeaderText="文件夹" />
            <asp:TemplateColumn HeaderText="当前模板">
                <ItemTemplate><%# IsCurrentTemplate(Eval("Folder").ToString()) %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Choose" Text="使用此模板" HeaderText="选用" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="Template.aspx?Action=Modify&amp;TemplateID=<%# Eval("TemplateID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
<% } else if (Request.QueryString["Action"] == "Add" || Request.QueryString["Action"] == "Modify") { %>
    <table>
        <tr><td>模板文件夹：</td><td>Template/<asp:TextBox ID="txtFolder" runat="server" /> <asp:Button ID="btnGetTemInfo" runat="server" Text="读取模板信息" /></td></tr>
        <tr><td>模板名称：</td><td><asp:TextBox ID="txtTName" runat="server" /></td></tr>
        <tr <%= IsTemplate %>><td>模板信息：</td><td>
            <asp:Panel ID="pnlTemplateInfo" runat="server"><asp:Label ID="lblDescription" runat="server" /><br /><asp:Image ID="imgTemplateImage" runat="server" AlternateText="" /></asp:Panel></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
<% } %>
</form>
</body>
</html>
