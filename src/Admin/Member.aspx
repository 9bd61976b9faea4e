<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Member" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员列表</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><a href="MemberAdd.aspx">添加会员</a> | <a href="MemberPassModify.aspx">修改会员密码</a></p>
        <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="MemberID" HeaderText="编号" />
                <asp:BoundColumn DataField="Name" HeaderText="会员" />
                <asp:BoundColumn DataField="Email" HeaderText="电子邮件" />
                <asp:BoundColumn DataField="Score" HeaderText="积分" />
                <asp:BoundColumn DataField="AdvancePayment" HeaderText="预付款" DataFormatString="{0:f2}" />
                <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="MemberID" DataNavigateUrlFormatString="MemberAdd.aspx?MemberID={0}" />
                <asp:HyperLinkColumn Text="修改密码" DataNavigateUrlField="Name" DataNavigateUrlFormatString="MemberPassModify.aspx?MemberName={0}" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
