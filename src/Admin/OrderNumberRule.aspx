<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.OrderNumberRule" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单号规则</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>订单号规则</h3>
        <table>
            <tr><td>规则：</td><td><asp:TextBox ID="txtOrderNumberRule" runat="server" /></td><td>{Area} 地区代码，{Time} 下单时间，{Number} 订单序号</td></tr>
            <tr><td>时间格式：</td><td><asp:TextBox ID="txtTimeFormat" runat="server" /></td><td>yy 年，mm 月，dd 日，hh 时，nn 分，ss 秒</td></tr>
            <tr><td>序号位数：</td><td><asp:TextBox ID="txtOrderNum" runat="server" Columns="3" /></td><td></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></p>
    </form>
</body>
</html>
