<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.VisitStatManage" ValidateRequest="false" EnableEventValidation="false" %>
<%-- no event validation: Mono's RadioButton refuses a post whose group has nothing ticked, which .NET let through --%>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>流量统计设置</title></head>
<body>
<form id="Form1" runat="server">
    <h3>流量统计设置</h3>
    <table>
        <tr><td>统计工具：</td><td>
            <asp:RadioButton ID="rb1" runat="server" GroupName="StatsTool" AutoPostBack="true" Text="我要啦-流量统计" />
            <asp:RadioButton ID="rb2" runat="server" GroupName="StatsTool" AutoPostBack="true" Text="武林榜-流量统计" />
            <asp:RadioButton ID="rb3" runat="server" GroupName="StatsTool" AutoPostBack="true" Text="一统统计" />
            <asp:RadioButton ID="rb4" runat="server" GroupName="StatsTool" AutoPostBack="true" Text="其它" /></td></tr>
        <tr><td>当前工具：</td><td><asp:Label ID="lbName" runat="server" /></td></tr>
        <tr><td>统计代码：</td><td><asp:TextBox ID="txtCode" runat="server" TextMode="MultiLine" Rows="6" Columns="80" /></td></tr>
        <tr><td>登录地址：</td><td><asp:TextBox ID="txtLoginLine" runat="server" Columns="60" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="清除" /></td></tr>
    </table>
</form>
</body>
</html>
