<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Email" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>邮件模板</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="Email.aspx?type=1">注册邮件</a> | <a href="Email.aspx?type=2">忘记密码</a> | <a href="Email.aspx?type=3">订单邮件</a> | <a href="Email.aspx?type=4">库存警告</a> | <a href="Email.aspx?type=5">留言反馈</a></p>
        <h3><asp:Label ID="lbTitle" runat="server" /></h3>
        <FTB:FreeTextBox ID="ftbContent" runat="server" />
        <p><asp:Label ID="lbHelp" runat="server" /></p>
        <asp:Button ID="btnSave" runat="server" Text="保存" />
    </form>
</body>
</html>
