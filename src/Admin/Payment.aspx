<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Payment" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>支付方式</title>
<script type="text/javascript">
function ShowAlipayButton() {
    var button = document.getElementById('ddlAliPaySetting').value, img = document.getElementById('imgAlipayButton');
    img.src = '../upload/alipay_buttons/' + button;
    img.style.display = button == '0' ? 'none' : '';
}
</script>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lblAction" runat="server" /></h3>
        <p><a href="Payment.aspx?Action=Manage">支付方法管理</a> | <a href="Payment.aspx?Action=Add">添加支付方法</a></p>
        <% if (Request.QueryString["Action"] == "Manage") { %>
        <asp:DataGrid ID="dgPayment" runat="server" AutoGenerateColumns="false" DataKeyField="PaymentID">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="名称" />
                <asp:TemplateColumn HeaderText="接口">
                    <ItemTemplate><%# GetInterfaceName(Eval("InterfaceID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="SupportCoins" HeaderText="币种" />
                <asp:TemplateColumn HeaderText="启用">
                    <ItemTemplate><a href="Actions.aspx?Action=ChangePaymentStatus&amp;PaymentID=<%# Eval("PaymentID") %>&amp;Status=<%# Eval("Status") %>"><%# Eval("Status").ToString() == "1" ? "是" : "否" %></a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="修改">
                    <ItemTemplate><a href="Payment.aspx?Action=Modify&amp;PaymentID=<%# Eval("PaymentID") %>">修改</a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
            </Columns>
        </asp:DataGrid>
        <% } else { %>
        <table>
            <tr><td>支付接口：</td><td>
                <asp:DropDownList ID="ddlInterface" runat="server" AutoPostBack="true">
                    <asp:ListItem Value="0">请选择支付接口</asp:ListItem>
                    <asp:ListItem Value="1">网下支付</asp:ListItem>
                    <asp:ListItem Value="2">支付宝支付</asp:ListItem>
                    <asp:ListItem Value="3">网银在线支付</asp:ListItem>
                    <asp:ListItem Value="4">Paypal支付</asp:ListItem>
                    <asp:ListItem Value="5">贝宝支付</asp:ListItem>
                    <asp:ListItem Value="6">网银在线国际卡支付</asp:ListItem>
                    <asp:ListItem Value="7">快钱支付</asp:ListItem>
                    <asp:ListItem Value="8">YeePay易宝支付</asp:ListItem>
                    <asp:ListItem Value="9">IPS易捷支付</asp:ListItem>
                    <asp:ListItem Value="10">腾讯财付通即时到帐支付</asp:ListItem>
                    <asp:ListItem Value="11">支付宝鲜花支付</asp:ListItem>
                    <asp:ListItem Value="12">腾讯财付通中介担保支付</asp:ListItem>
                </asp:DropDownList>
                <asp:Literal ID="ltrPaymentInfo" runat="server" />
                <asp:HyperLink ID="HyperLink1" runat="server" Visible="false" /></td></tr>
            <tr><td>名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
        </table>
        <asp:Panel ID="pnlKeys" runat="server" Visible="false">
            <table>
                <tr><td>商户号：</td><td><asp:TextBox ID="txtUserID" runat="server" /></td></tr>
                <tr><td>私钥：</td><td><asp:TextBox ID="txtPrivateKey" runat="server" /></td></tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="pnlParent" runat="server" Visible="false">合作伙伴 ID（ParentID）：<asp:TextBox ID="txtParentID" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlPaypal" runat="server" Visible="false">Email 帐号：<asp:TextBox ID="txtEmail" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlAliPaySettings" runat="server" Visible="false">
            支付宝按钮：<asp:DropDownList ID="ddlAliPaySetting" runat="server"><asp:ListItem Value="0">不显示支付宝按钮</asp:ListItem><asp:ListItem Value="alipay_button.gif">alipay_button.gif</asp:ListItem></asp:DropDownList>
            <img id="imgAlipayButton" alt="" /><script type="text/javascript">ShowAlipayButton();</script>
        </asp:Panel>
        <p>支持的币种：<asp:CheckBoxList ID="cblSupportCoins" runat="server" RepeatDirection="Horizontal" /></p>
        <p>说明：<asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></p>
        <% } %>
    </form>
</body>
</html>
