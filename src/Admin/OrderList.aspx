<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.OrderList" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单管理</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>订单管理<asp:Label ID="lblTitleInfo" runat="server" /></h3>
        <p>
            <asp:DropDownList ID="ddlKeyType" runat="server">
                <asp:ListItem Value="OrderNo">订单号</asp:ListItem>
                <asp:ListItem Value="Name">会员名</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="txtKeyword" runat="server" />
            下单日期 <asp:TextBox ID="txtDateFrom" runat="server" Columns="10" /> 至 <asp:TextBox ID="txtDateTo" runat="server" Columns="10" />
        </p>
        <p>
            <asp:DropDownList ID="ddlConfirmed" runat="server">
                <asp:ListItem Value="">确认状态</asp:ListItem>
                <asp:ListItem Value="1">已确认</asp:ListItem>
                <asp:ListItem Value="0">未确认</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlPayed" runat="server">
                <asp:ListItem Value="">付款状态</asp:ListItem>
                <asp:ListItem Value="2">已付款</asp:ListItem>
                <asp:ListItem Value="0">未付款</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlShipped" runat="server">
                <asp:ListItem Value="">发货状态</asp:ListItem>
                <asp:ListItem Value="2">已发货</asp:ListItem>
                <asp:ListItem Value="0">未发货</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlFinished" runat="server">
                <asp:ListItem Value="">完成状态</asp:ListItem>
                <asp:ListItem Value="1">已完成</asp:ListItem>
                <asp:ListItem Value="0">未完成</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlCancelled" runat="server">
                <asp:ListItem Value="">取消状态</asp:ListItem>
                <asp:ListItem Value="1">已取消</asp:ListItem>
                <asp:ListItem Value="0">未取消</asp:ListItem>
            </asp:DropDownList>
            <asp:Button ID="btnSearch" runat="server" Text="搜索" />
            <asp:Button ID="bt_print" runat="server" Text="打印" />
        </p>
        <asp:DataGrid ID="dgOrderList" runat="server" AutoGenerateColumns="false" DataKeyField="OrderID" AllowPaging="true" PageSize="20">
            <Columns>
                <asp:TemplateColumn HeaderText="跟单员">
                    <ItemTemplate><asp:DropDownList ID="ddlManagers" runat="server" /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="删除">
                    <ItemTemplate><asp:CheckBox ID="deleteCheckbox" runat="server" /> <asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="订单号">
                    <ItemTemplate><a href="OrderModify.aspx?OrderID=<%# Eval("OrderID") %>"><%# Eval("OrderNo") %></a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="会员">
                    <ItemTemplate><%# GetMemberName(Eval("MemberID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="应付金额">
                    <ItemTemplate><%# GetPay(Eval("TotalPrice").ToString(), Eval("AdvancePayment").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="配送 / 支付">
                    <ItemTemplate><%# GetShippingName(Eval("ShippingType").ToString()) %> / <%# GetPaymentName(Eval("PaymentType").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="状态">
                    <ItemTemplate><%# GetStatus(Eval("OrderID").ToString()) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="OrderTime" HeaderText="下单时间" />
            </Columns>
        </asp:DataGrid>
        <p>
            <asp:Label ID="lblPager" runat="server" />
            转到第 <asp:TextBox ID="txtPage" runat="server" Columns="3" /> 页 <asp:Button ID="btnJump" runat="server" Text="转到" />
            <input type="hidden" id="controlID" runat="server" />
            <input type="hidden" id="Hidden1" runat="server" />
        </p>
        <p>
            <asp:Button ID="btnUpdateManagers" runat="server" Text="保存跟单员" />
            <asp:Button ID="btnDelete" runat="server" Text="删除选中的订单" />
        </p>
    </form>
</body>
</html>
