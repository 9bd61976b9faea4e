<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.AdvancePayment" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>预付款</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="AdvancePaymentAdd.aspx">添加预付款</a>
            会员名：<asp:TextBox ID="txtKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="AdvancePaymentID" AllowPaging="true" PageSize="20">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="会员" />
                <asp:BoundColumn DataField="AdvancePayment" HeaderText="金额" DataFormatString="{0:f2}" />
                <asp:BoundColumn DataField="Remark" HeaderText="说明" />
                <asp:BoundColumn DataField="Operator" HeaderText="操作人" />
                <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
                <asp:ButtonColumn Text="删除" CommandName="Delete" />
            </Columns>
        </asp:DataGrid>
        <p><asp:Label ID="lblPager" runat="server" /> 跳到 <asp:TextBox ID="txtPage" runat="server" Columns="3" /> 页 <asp:Button ID="btnJump" runat="server" Text="GO" />
            <input type="hidden" id="controlID" runat="server" /></p>
    </form>
</body>
</html>
