<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SystemConfig" ValidateRequest="false" EnableEventValidation="false" %>
<%-- no event validation: Mono's RadioButton refuses a post whose group has nothing ticked, which .NET let through --%>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>系统设置</title>
    <script type="text/javascript">
        function ShopStop() { document.getElementById('rowShopStopWords').style.display = document.getElementById('ddlShopStop').value == '1' ? 'none' : ''; }
        function CacheTime() { document.getElementById('rowCacheTime').style.display = document.getElementById('ddlUseCache').value == '1' ? '' : 'none'; }
    </script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
    <h3>系统设置</h3>
    <p>带 * 的项必须填写。</p>
    <table>
        <tr><th colspan="2">网站信息</th></tr>
        <tr><td>网站名称：</td><td><asp:TextBox ID="txtSiteName" runat="server" /> *</td></tr>
        <tr><td>网站地址：</td><td><asp:TextBox ID="txtSiteUrl" runat="server" Columns="50" /></td></tr>
        <tr><td>网页标题：</td><td><asp:TextBox ID="txtSiteTitle" runat="server" Columns="50" /></td></tr>
        <tr><td>Meta 描述：</td><td><asp:TextBox ID="txtMetaDesc" runat="server" Columns="50" /></td></tr>
        <tr><td>Meta 关键字：</td><td><asp:TextBox ID="txtMetaKeywords" runat="server" Columns="50" /></td></tr>
        <tr><td>网站 Logo：</td><td><FTB:FreeTextBox ID="ftbLogo" runat="server" /><asp:TextBox ID="txtLogo" runat="server" Visible="false" /></td></tr>
        <tr><td>页头广告：</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /><asp:TextBox ID="txtHeadAd" runat="server" Visible="false" /></td></tr>
        <tr><td>版权信息：</td><td><FTB:FreeTextBox ID="ftbCopyright" runat="server" /></td></tr>
        <tr><th colspan="2">公司信息</th></tr>
        <tr><td>公司名称：</td><td><asp:TextBox ID="txtCompanyName" runat="server" /></td></tr>
        <tr><td>联系人：</td><td><asp:TextBox ID="txtLinkman" runat="server" /></td></tr>
        <tr><td>电话：</td><td><asp:TextBox ID="txtPhone" runat="server" /> 手机：<asp:TextBox ID="txtMobile" runat="server" /></td></tr>
        <tr><td>电子邮件：</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
        <tr><td>地址：</td><td><asp:TextBox ID="txtAddress" runat="server" Columns="50" /> 邮编：<asp:TextBox ID="txtPostalcode" runat="server" Columns="8" /></td></tr>
        <tr><th colspan="2">邮件服务器</th></tr>
        <tr><td>SMTP 服务器：</td><td><asp:TextBox ID="txtSmtpServer" runat="server" /> 端口：<asp:TextBox ID="txtSmtpPort" runat="server" Columns="5" /></td></tr>
        <tr><td>发信邮箱：</td><td><asp:TextBox ID="txtSmtpMailbox" runat="server" /></td></tr>
        <tr><td>需要验证：</td><td><asp:DropDownList ID="ddlSmtpValidation" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
            账号：<asp:TextBox ID="txtSmtpAccount" runat="server" /> 密码：<asp:TextBox ID="txtSmtpPassword" runat="server" /></td></tr>
        <tr><th colspan="2">商城设置</th></tr>
        <tr><td>商城状态：</td><td><asp:DropDownList ID="ddlShopStop" runat="server"><asp:ListItem Value="1">正常营业</asp:ListItem><asp:ListItem Value="0">暂停营业</asp:ListItem></asp:DropDownList></td></tr>
        <tr id="rowShopStopWords"><td>暂停营业提示：</td><td><asp:TextBox ID="txtShopStopWords" runat="server" Columns="50" /></td></tr>
        <tr><td>使用缓存：</td><td><asp:DropDownList ID="ddlUseCache" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
        <tr id="rowCacheTime"><td>缓存时间（秒）：</td><td><asp:TextBox ID="txtCacheTime" runat="server" Columns="5" /></td></tr>
        <tr><td>模板：</td><td><asp:DropDownList ID="ddlTemplates" runat="server" /></td></tr>
        <tr><td>语言：</td><td><asp:DropDownList ID="ddlLanguages" runat="server"><asp:ListItem Value="zh-cn">简体中文</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>静态地址：</td><td><asp:DropDownList ID="ddlhtml" runat="server"><asp:ListItem Value="">不使用</asp:ListItem><asp:ListItem Value="html">.html</asp:ListItem><asp:ListItem Value="htm">.htm</asp:ListItem><asp:ListItem Value="aspx">.aspx</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>积分：</td><td><asp:DropDownList ID="ddlScores" runat="server"><asp:ListItem Value="1">启用商品积分</asp:ListItem><asp:ListItem Value="0">不启用</asp:ListItem></asp:DropDownList><asp:TextBox ID="txtMarkUnit" runat="server" Visible="false" /></td></tr>
        <tr><td>会员价显示：</td><td><asp:DropDownList ID="ddlMemberShowPrice" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>库存警报：</td><td><asp:RadioButton ID="rb1" runat="server" GroupName="StorageAlert" Text="只发警报邮件" />
            <asp:RadioButton ID="rb2" runat="server" GroupName="StorageAlert" Text="缺货不能购买（清空购物车）" />
            <asp:RadioButton ID="rb3" runat="server" GroupName="StorageAlert" Text="缺货不能购买（清空购物车和收藏夹）" /></td></tr>
        <tr><td>评论需审核：</td><td><asp:DropDownList ID="ddlReviewPass" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>登录验证码：</td><td><asp:DropDownList ID="ddlCode" runat="server"><asp:ListItem Value="0">不使用</asp:ListItem><asp:ListItem Value="1">使用</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>送货时间：</td><td><asp:DropDownList ID="Dropdownlist1" runat="server" AutoPostBack="true"><asp:ListItem Value="0">不让顾客选择</asp:ListItem><asp:ListItem Value="1">让顾客选择</asp:ListItem></asp:DropDownList>
            <asp:RadioButton ID="RadioButton1" runat="server" GroupName="DeliveryTime" Text="只选日期" Visible="false" />
            <asp:RadioButton ID="RadioButton2" runat="server" GroupName="DeliveryTime" Text="选日期和时段" Visible="false" /></td></tr>
        <tr><th colspan="2">显示数量</th></tr>
        <tr><td>每页商品数：</td><td><asp:TextBox ID="txtProductPageSize" runat="server" Columns="5" /> *</td></tr>
        <tr><td>首页公告数：</td><td><asp:TextBox ID="txtBulletinSizeInIndex" runat="server" Columns="5" /> *</td></tr>
        <tr><td>首页推荐商品数：</td><td><asp:TextBox ID="txtCommendProductSizeInIndex" runat="server" Columns="5" /> *</td></tr>
        <tr><td>首页热卖商品数：</td><td><asp:TextBox ID="txtHotProductSizeInIndex" runat="server" Columns="5" /> *</td></tr>
        <tr><td>首页新品数：</td><td><asp:TextBox ID="txtNewProductSizeInIndex" runat="server" Columns="5" /> *</td></tr>
        <tr><td>首页特价商品数：</td><td><asp:TextBox ID="txtDiscountProductSizeInIndex" runat="server" Columns="5" /> *</td></tr>
        <tr><td>日期格式：</td><td><asp:TextBox ID="txtDateFormat" runat="server" Visible="false" />（由语言决定）</td></tr>
        <tr><th colspan="2">友情链接</th></tr>
        <tr><td>允许申请：</td><td><asp:DropDownList ID="ddlLinkAllowApply" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>Logo 宽：</td><td><asp:TextBox ID="txtLinkLogoWidth" runat="server" Columns="5" /> * 高：<asp:TextBox ID="txtLinkLogoHeight" runat="server" Columns="5" /> *</td></tr>
        <tr><th colspan="2">水印</th></tr>
        <tr><td>水印文字：</td><td><asp:TextBox ID="txtWatermarkWord" runat="server" /></td></tr>
        <tr><td>大图水印（.gif）：</td><td><input type="file" id="File1" runat="server" /></td></tr>
        <tr><td>小图水印（.gif）：</td><td><input type="file" id="File2" runat="server" /></td></tr>
        <tr><th colspan="2">短信与安全</th></tr>
        <tr><td>短信账号：</td><td><asp:TextBox ID="txtMessageUser" runat="server" /> 密码：<asp:TextBox ID="txtMessagePW" runat="server" /> 剩余短信：<%= messageNum %> 条</td></tr>
        <tr><td>接收手机：</td><td><asp:TextBox ID="txtMobileNum" runat="server" /></td></tr>
        <tr><td>安全码：</td><td><asp:TextBox ID="txtsafecode" runat="server" Columns="40" /> <asp:LinkButton ID="lkb_code" runat="server" Text="生成新的安全码" /></td></tr>
        <tr><td>U-KEY：</td><td><asp:CheckBox ID="cbxUKeyEnabled" runat="server" Text="启用 U-KEY" /><asp:CheckBox ID="cbxSendBugs" runat="server" Visible="false" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
    <script type="text/javascript">ShopStop(); CacheTime();</script>
</form>
</body>
</html>
