<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.OrderReview" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单留言</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>订单留言<asp:Label ID="lbTitle" runat="server" /></h3>
        <asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="false" DataKeyField="OrderReviewID" AllowPaging="true" PageSize="20">
            <Columns>
                <asp:TemplateColumn HeaderText="订单号">
                    <ItemTemplate><a href="OrderModify.aspx?OrderID=<%# Eval("OrderID") %>"><%# GetOrderNo(Eval("OrderID").ToString()) %></a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="留言 / 回复">
                    <ItemTemplate><%# Eval("Content") %><br />回复：<%# Eval("Reply") %></ItemTemplate>
                    <EditItemTemplate>
                        <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Rows="3" Columns="50" Text='<%# Eval("Content") %>' /><br />
                        <asp:TextBox ID="txtReply" runat="server" TextMode="MultiLine" Rows="3" Columns="50" Text='<%# Eval("Reply") %>' />
                    </EditItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="AddTime" HeaderText="时间" ReadOnly="true" />
                <asp:BoundColumn DataField="IP" HeaderText="IP" ReadOnly="true" />
                <asp:EditCommandColumn ButtonType="PushButton" EditText="回复" UpdateText="保存" CancelText="取消" />
                <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
