<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.AD" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>广告管理</title></head>
<body>
<form id="Form1" runat="server">
<% if (Request.QueryString["ADID"] == null) { %>
    <h3>广告管理</h3>
    <p><a href="AD.aspx?ADID=0">添加广告</a></p>
    <h4>静态广告</h4>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundColumn DataField="Name" HeaderText="名称" />
            <asp:TemplateColumn HeaderText="开启">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeADInNav&amp;ADID=<%# Eval("ADID") %>&amp;Status=<%# Convert.ToInt32(Eval("IsOpen")) %>"><%# Convert.ToInt32(Eval("IsOpen")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="AD.aspx?ADID=<%# Eval("ADID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
    <h4>侧边广告</h4>
    <asp:DataGrid ID="dgLeftAdList" runat="server" AutoGenerateColumns="false" DataKeyField="ADID">
        <Columns>
            <asp:BoundColumn DataField="Name" HeaderText="名称" />
            <asp:TemplateColumn HeaderText="开启">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeADInNav&amp;ADID=<%# Eval("ADID") %>&amp;Status=<%# Convert.ToInt32(Eval("IsOpen")) %>"><%# Convert.ToInt32(Eval("IsOpen")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="AD.aspx?ADID=<%# Eval("ADID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
    <h4>自定义广告</h4>
    <asp:DataGrid ID="dgCustomADList" runat="server" AutoGenerateColumns="false" DataKeyField="ADID">
        <Columns>
            <asp:BoundColumn DataField="Name" HeaderText="名称" />
            <asp:BoundColumn DataField="ADWidth" HeaderText="宽" />
            <asp:BoundColumn DataField="ADHight" HeaderText="高" />
            <asp:BoundColumn DataField="ADTop" HeaderText="上" />
            <asp:BoundColumn DataField="ADLeft" HeaderText="左" />
            <asp:TemplateColumn HeaderText="开启">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeADInNav&amp;ADID=<%# Eval("ADID") %>&amp;Status=<%# Convert.ToInt32(Eval("IsOpen")) %>"><%# Convert.ToInt32(Eval("IsOpen")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="AD.aspx?ADID=<%# Eval("ADID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
<% } else { %>
    <h3><asp:Literal ID="ltrAction" runat="server" Text="修改" />广告</h3>
    <table>
        <tr><td>名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
        <tr><td>类型：</td><td><asp:DropDownList ID="ddlAdType" runat="server">
                <asp:ListItem Value="1">静态广告</asp:ListItem>
                <asp:ListItem Value="2">侧边广告</asp:ListItem>
                <asp:ListItem Value="3">自定义广告</asp:ListItem>
            </asp:DropDownList></td></tr>
        <tr><td>宽：</td><td><asp:TextBox ID="txtWidth" runat="server" Text="0" /> 高：<asp:TextBox ID="txtHigth" runat="server" Text="0" />（自定义广告）</td></tr>
        <tr><td>上：</td><td><asp:TextBox ID="txtTop" runat="server" Text="0" /> 左：<asp:TextBox ID="txtLeft" runat="server" Text="0" />（自定义广告）</td></tr>
        <tr><td>开启：</td><td><asp:CheckBox ID="cbOpen" runat="server" /></td></tr>
        <tr><td>内容：</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
<% } %>
</form>
</body>
</html>
