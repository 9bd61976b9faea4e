<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.WQKF" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>在线客服</title></head>
<body>
<form id="Form1" runat="server">
    <h3>WQKF 在线客服代码</h3>
    <p>把在线客服服务商给出的代码粘贴在下面（<a href="WQREG.aspx">如何获得代码</a>）。53KF 和 WQKF 共用同一段代码。</p>
    <asp:TextBox ID="txtCode" runat="server" TextMode="MultiLine" Rows="10" Columns="80" /><br />
    <asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="清除" />
</form>
</body>
</html>
