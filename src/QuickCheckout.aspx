<%@ Page Language="C#" Inherits="MeltaRo.WebUI.QuickCheckout" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 快速下单</title>
    <script type="text/javascript">
        function PleaseWait(button, wait, text) {
            document.getElementById(button).style.display = 'none';
            document.getElementById(wait).innerHTML = text;
        }
        function BuyerSame() {
            document.getElementById('buyer').style.display = document.getElementById('cbxSame').checked ? 'none' : '';
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <%= GetTitlePic("", "快速下单") %>
        <h3>收货人</h3>
        <table>
            <tr><td>地区：</td><td><asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="true" />
                <asp:DropDownList ID="ddlSubAreas" runat="server" AutoPostBack="true" /></td></tr>
            <tr><td>地址：</td><td><asp:TextBox ID="txtRAddress" runat="server" /></td></tr>
            <tr><td>姓名：</td><td><asp:TextBox ID="txtRName" runat="server" /></td></tr>
            <tr><td>Email：</td><td><asp:TextBox ID="txtREmail" runat="server" /></td></tr>
            <tr><td>电话：</td><td><asp:TextBox ID="txtRPhone" runat="server" /></td></tr>
            <tr><td>邮编：</td><td><asp:TextBox ID="txtRPostalcode" runat="server" /></td></tr>
        </table>
        <h3>订购人</h3>
        <asp:CheckBox ID="cbxSame" runat="server" Text="订购人信息与收货人相同" />
        <table id="buyer">
            <tr><td>地址：</td><td><asp:TextBox ID="txtBAddress" runat="server" /></td></tr>
            <tr><td>姓名：</td><td><asp:TextBox ID="txtBName" runat="server" /></td></tr>
            <tr><td>Email：</td><td><asp:TextBox ID="txtBEmail" runat="server" /></td></tr>
            <tr><td>电话：</td><td><asp:TextBox ID="txtBPhone" runat="server" /></td></tr>
            <tr><td>邮编：</td><td><asp:TextBox ID="txtBPostalcode" runat="server" /></td></tr>
        </table>
        <h3>配送方式</h3>
        <asp:RadioButtonList ID="rblShipping" runat="server" />
        <h3>支付方式</h3>
        <asp:RadioButtonList ID="rblPayment" runat="server" />
        <p>备注：<asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></p>
        <div id="pleaseWaitButtonDiv_PleaseWaitButton1"><asp:Button ID="btnSave" runat="server" Text="提交订单" /></div>
        <div id="pleaseWaitButtonDiv2_PleaseWaitButton1"></div>
    </form>
</body>
</html>
