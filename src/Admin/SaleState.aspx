<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SaleState" %>
<%@ Register TagPrefix="DCWC" Namespace="Dundas.Charting.WebControl" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>销售统计</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>销售统计</h3>
        <p>今日订单：<asp:Label ID="lblOrderCount" runat="server" /> 今日销售额：<asp:Label ID="lblSellTotal" runat="server" /></p>
        <asp:RadioButtonList ID="rblMode" runat="server" AutoPostBack="true" RepeatDirection="Horizontal">
            <asp:ListItem Value="0" Selected="True">订单数</asp:ListItem>
            <asp:ListItem Value="1">销售额</asp:ListItem>
            <asp:ListItem Value="2">按时段</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Panel ID="pnlSearch" runat="server">
            <asp:DropDownList ID="ddlStartTimeYear" runat="server" /><asp:DropDownList ID="ddlStartTimeMonth" runat="server" />
            至 <asp:DropDownList ID="ddlEndTimeYear" runat="server" /><asp:DropDownList ID="ddlEndTimeMonth" runat="server" />
            <asp:RadioButton ID="rb1" runat="server" GroupName="Period" Text="按年" />
            <asp:RadioButton ID="rb2" runat="server" GroupName="Period" Text="按月" Checked="true" />
        </asp:Panel>
        <p><asp:Button ID="btnCreat" runat="server" Text="统计" /></p>
        <DCWC:Chart ID="Chart1" runat="server" />
    </form>
</body>
</html>
