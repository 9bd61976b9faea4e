<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.MemberGroup" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员组</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="MemberGroupAdd.aspx">添加会员组</a></p>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="GroupID">
            <Columns>
                <asp:BoundColumn DataField="GroupName" HeaderText="会员组" />
                <asp:BoundColumn DataField="Discount" HeaderText="折扣(%)" />
                <asp:TemplateColumn HeaderText="会员数"><ItemTemplate><%# GetNumber(Eval("GroupID").ToString()) %></ItemTemplate></asp:TemplateColumn>
                <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="GroupID" DataNavigateUrlFormatString="MemberGroupAdd.aspx?GroupID={0}" />
                <asp:ButtonColumn Text="删除" CommandName="Delete" />
            </Columns>
        </asp:DataGrid>
        <table>
            <tr>
                <td><asp:DropDownList ID="ddl1" runat="server" AutoPostBack="true" /><br />
                    <asp:ListBox ID="lb1" runat="server" SelectionMode="Multiple" Rows="10" /></td>
                <td><asp:Button ID="Button1" runat="server" Text="&gt;&gt;" /><br /><asp:Button ID="Button2" runat="server" Text="&lt;&lt;" /></td>
                <td><asp:DropDownList ID="ddl2" runat="server" AutoPostBack="true" /><br />
                    <asp:ListBox ID="lb2" runat="server" SelectionMode="Multiple" Rows="10" /></td>
            </tr>
        </table>
    </form>
</body>
</html>
