<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="Top2LevelNav" Src="~/Modules/Top2LevelNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="SmallCart" Src="~/Modules/SmallCart.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewProduct" Src="~/Modules/NewProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="SpecialProduct" Src="~/Modules/SpecialProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="TopSaleProduct" Src="~/Modules/TopSaleProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserNewlyViewProducts" Src="~/Modules/UserNewlyViewProducts.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsList" Src="~/Modules/NewsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="News" Src="~/Modules/News.ascx" %>
<%@ Register TagPrefix="uc" TagName="Poll" Src="~/Modules/Poll.ascx" %>
<%@ Register TagPrefix="uc" TagName="SoftList" Src="~/Modules/SoftList.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>首页</title>
</head>
<body>
    <p><a href="Default.aspx">首页</a> | <a href="List.aspx">所有商品</a> | <a href="Category.aspx">商品分类</a> | <a href="Price.aspx">价格表</a>
       | <a href="SoftIndex.aspx">软件下载</a> | <a href="MyFavorite.aspx">我的收藏</a> | <a href="Login.aspx">登录</a></p>
    <uc:Top2LevelNav ID="Top2LevelNav1" runat="server" />
    <uc:SmallCart ID="SmallCart1" runat="server" />
    <table>
        <tr>
            <td valign="top">
                <uc:NewProduct ID="NewProduct1" runat="server" />
                <uc:SpecialProduct ID="SpecialProduct1" runat="server" />
            </td>
            <td valign="top">
                <uc:NewsList ID="NewsList1" runat="server" />
                <uc:News ID="News1" runat="server" />
                <uc:TopSaleProduct ID="TopSaleProduct1" runat="server" />
                <uc:UserNewlyViewProducts ID="UserNewlyViewProducts1" runat="server" />
                <uc:Poll ID="Poll1" runat="server" />
                <uc:SoftList ID="SoftList1" runat="server" />
            </td>
        </tr>
    </table>
</body>
</html>
