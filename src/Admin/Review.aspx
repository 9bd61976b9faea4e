<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Review" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>评论管理</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lbTitle" runat="server" Text="商品评论管理" /></h3>
    <p><a href="Review.aspx?type=product">商品评论</a> | <a href="Review.aspx?type=guest">留言</a></p>
    <asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="false" DataKeyField="ReviewID" AllowPaging="true" PageSize="10" PagerStyle-Mode="NumericPages">
        <Columns>
            <asp:TemplateColumn HeaderText="作者">
                <ItemTemplate><asp:CheckBox ID="deleteCheckbox" runat="server" /> <%# GetMemberName(Eval("MemberID").ToString()) %><br /><%# Eval("AddTime") %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="商品">
                <ItemTemplate><%# GetProductName(Eval("ProductID").ToString()) %><%# GetScore(Eval("Score").ToString()) %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="内容">
                <ItemTemplate><%# Server.HtmlEncode(Eval("Body").ToString()) %><br />回复：<%# Server.HtmlEncode(Eval("Reply").ToString()) %></ItemTemplate>
                <EditItemTemplate>
                    <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Text='<%# Eval("Body") %>' /><br />
                    回复：<asp:TextBox ID="txtReply" runat="server" TextMode="MultiLine" Text='<%# Eval("Reply") %>' /><br />
                    <asp:CheckBox ID="cbxActive" runat="server" Text="通过审核" />
                    <asp:CheckBox ID="cbxSendEmail" runat="server" Text="邮件通知" />
                </EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="状态">
                <ItemTemplate><%# Eval("Status").ToString() == "1" ? "已审核" : "未审核" %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:EditCommandColumn EditText="回复" UpdateText="保存" CancelText="取消" ButtonType="PushButton" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
        </Columns>
    </asp:DataGrid>
    <p><asp:Button ID="btnDelete" runat="server" Text="删除选中" /></p>
</form>
</body>
</html>
