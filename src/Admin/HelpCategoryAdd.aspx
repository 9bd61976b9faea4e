<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.HelpCategoryAdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>帮助类别添加</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lbTitle" runat="server" Text="帮助类别添加" /></h3>
    <table>
        <tr><td>分类名称：</td><td><asp:TextBox ID="txtName" runat="server" /> *</td></tr>
        <tr><td>链接地址：</td><td><asp:TextBox ID="txtUrl" runat="server" />（留空则显示分类下的信息）</td></tr>
        <tr><td>新窗口打开：</td><td><asp:DropDownList ID="ynNewWindow" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
