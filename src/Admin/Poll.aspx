<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Poll" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>投票调查</title></head>
<body>
<form id="Form1" runat="server">
    <h3>投票调查</h3>
    <p><a href="PollAdd.aspx">添加投票</a></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="PollID">
        <Columns>
            <asp:BoundColumn DataField="Title" HeaderText="标题" />
            <asp:TemplateColumn HeaderText="选项（票数）">
                <ItemTemplate><%# HttpUtility.HtmlEncode(Eval("Items").ToString().Replace("\r", " / ")) %>（<%# Eval("Votes") %>）</ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="多选">
                <ItemTemplate><a href="Actions.aspx?Action=ChangePollMultiple&amp;PollID=<%# Eval("PollID") %>&amp;Status=<%# Convert.ToInt32(Eval("Multiple")) %>"><%# Convert.ToInt32(Eval("Multiple")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="首页显示">
                <ItemTemplate><a href="Actions.aspx?Action=ChangePollinIndex&amp;PollID=<%# Eval("PollID") %>&amp;Status=<%# Convert.ToInt32(Eval("inIndex")) %>"><%# Convert.ToInt32(Eval("inIndex")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="PollAdd.aspx?PollID=<%# Eval("PollID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
