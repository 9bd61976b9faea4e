<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.PollAdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>投票</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lbTitle" runat="server" Text="投票添加" /></h3>
    <table>
        <tr><td>标题：</td><td><asp:TextBox ID="txtTitle" runat="server" Columns="60" /> *</td></tr>
        <tr><td>选项：</td><td><asp:TextBox ID="txtItem" runat="server" TextMode="MultiLine" Rows="8" Columns="40" /> * 每行一项；修改选项会清零票数</td></tr>
        <tr><td>多选：</td><td><asp:DropDownList ID="ddlMultiple" runat="server"><asp:ListItem Value="False">否</asp:ListItem><asp:ListItem Value="True">是</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>首页显示：</td><td><asp:DropDownList ID="ddlinIndex" runat="server"><asp:ListItem Value="True">是</asp:ListItem><asp:ListItem Value="False">否</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
