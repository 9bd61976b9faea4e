/*
 * Exercises the admin content, software, settings and rights pages through real requests, each
 * test opening its own browser from the shared site fixture. Assertions check the alert scripts
 * and lists the pages return, and sometimes the database or the last mail sent. Names get a random
 * Guid suffix so that rows from different tests never collide in the shared database. Row cuts out
 * the table row that holds a text, and Click uses it to post a grid link's __doPostBack target.
 * Form rebuilds what a browser would submit from a page, and Option finds a list option's value by
 * its text. ReadWhileWritingTests works outside the site collection, calling ArticleDB directly
 * after Db.Fresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Admin content, software and site settings (issue 14), driven through the pages.</summary>
    [Collection("site")]
    public class AdminContentTests
    {
        /// <summary>
        /// The fixture is kept rather than a browser, because tests need browsers of different
        /// kinds: anonymous, fully logged in, or logged in with limited rights.
        /// </summary>
        private readonly SiteFixture site;

        public AdminContentTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// The suffix is the first eight hex digits of a new Guid.
        /// </summary>
        private static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Arguments alternate name and value: F("a", "1", "b", "2") gives a=1 and b=2. A repeated
        /// name keeps its last value, and an odd count throws on the unpaired last name.
        /// </summary>
        private static Dictionary<string, string> F(params string[] pairs)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = pairs[i + 1];
            return d;
        }

        private static string Alert(string text) { return "alert('" + text + "')"; }

        /// <summary>The table row of the page holding the text.</summary>
        private static string Row(string html, string text)
        {
            // The first ordinal match is used, so the text has to be unique enough on the page. If
            // no "<tr" comes before it, LastIndexOf returns -1 and Substring throws. The row runs
            // up to, but not including, its "</tr>".
            int i = html.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, text + " not on the page");
            int start = html.LastIndexOf("<tr", i, StringComparison.Ordinal);
            return html.Substring(start, html.IndexOf("</tr>", i, StringComparison.Ordinal) - start);
        }

        /// <summary>Clicks the grid link (a __doPostBack link) with that text in the row holding rowText.</summary>
        private static void Click(Browser b, string page, string rowText, string linkText)
        {
            // The page is loaded again so that the link's target comes from its current rendering,
            // not from an older response.
            b.Get(page);
            // The quotes inside the rendered __doPostBack call are encoded as &#39;. The pattern
            // captures the event target of the anchor whose text is exactly linkText.
            var m = Regex.Match(Row(b.Html, rowText), "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>" + linkText + "<");
            Assert.True(m.Success, linkText + " not in the row of " + rowText);
            // The target is posted with an empty argument, which is what the link's script sends.
            b.Post(page, F("__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", ""));
        }

        /// <summary>Every field the page's form would send as it stands (text, text areas, ticked boxes, chosen options).</summary>
        private static Dictionary<string, string> Form(string html)
        {
            var d = new Dictionary<string, string>();
            // Attribute values are HTML-decoded. A missing type counts as text. Unnamed, submit,
            // file and hidden inputs are left out, so the caller adds the button it presses, such
            // as btnSave.
            foreach (Match m in Regex.Matches(html, "<input([^>]*)>"))
            {
                var a = new Dictionary<string, string>();
                foreach (Match at in Regex.Matches(m.Groups[1].Value, "(\\w+)=\"([^\"]*)\"")) a[at.Groups[1].Value] = WebUtility.HtmlDecode(at.Groups[2].Value);
                string type = a.ContainsKey("type") ? a["type"] : "text", name = a.ContainsKey("name") ? a["name"] : null;
                if (name == null || type == "submit" || type == "file" || type == "hidden") continue;
                // A checkbox or radio button is included only when checked, with its value or,
                // lacking one, "on", as a browser sends it.
                if (type != "checkbox" && type != "radio") d[name] = a.ContainsKey("value") ? a["value"] : "";
                else if (a.ContainsKey("checked")) d[name] = a.ContainsKey("value") ? a["value"] : "on";
            }
            // The leading line break is trimmed because HTML parsers drop a newline right after
            // <textarea>, so the submitted text doesn't contain it.
            foreach (Match m in Regex.Matches(html, "<textarea[^>]* name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                d[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            // The selected option is taken, or the first option when none is selected, as a
            // browser submits. Both patterns expect the attribute order the pages render.
            foreach (Match m in Regex.Matches(html, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var chosen = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!chosen.Success) chosen = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
                if (chosen.Success) d[m.Groups[1].Value] = WebUtility.HtmlDecode(chosen.Groups[1].Value);
            }
            return d;
        }

        /// <summary>The value of an option of a list, found by its text.</summary>
        private static string Option(string html, string text)
        {
            // The tree prefix of ├ and full-width spaces before an indented option's text is
            // skipped. The result is "" when no option has that text.
            return Regex.Match(html, "value=\"(\\d+)\">[├　]*" + text + "<").Groups[1].Value;
        }

        [Fact] // job 24
        public void AnErrorReportIsMailedToTheShop()
        {
            string error = Unique("Boom");
            // No login is needed. The unique message is then looked for in the mail
            // Browser.LastMail returns.
            site.NewBrowser().Get("Actions.aspx?action=SendErrorEmail&Page=Show.aspx&ErrorMessage=" + error + "&ErrorTargetSite=Show&ErrorBody=trace");
            string mail = Browser.LastMail();
            Assert.Contains("To: shop@meltaro.example", mail);
            Assert.Contains("错误信息：" + error, mail);
        }

        [Fact] // job 27
        public void SystemConfigurationIsSavedAndAStarredFieldIsRequired()
        {
            var b = site.NewBrowser().AdminLogin();
            string title = Unique("MeltaRo 商城 ");
            // The whole form is posted, so every setting not changed here is saved back as the
            // page showed it.
            var form = Form(b.Get("Admin/SystemConfig.aspx"));
            Assert.Equal("1", form["ddlCode"]);       // the login captcha on, as seeded
            Assert.Equal("1", form["ddlShopStop"]);   // and the shop open
            form["txtSiteTitle"] = title;
            form["btnSave"] = "保存";
            b.Post("Admin/SystemConfig.aspx", form);
            Assert.Contains(Alert("修改成功"), b.Html);
            form = Form(b.Get("Admin/SystemConfig.aspx"));
            Assert.Equal(title, form["txtSiteTitle"]);
            Assert.Equal("1", form["ddlCode"]);

            // The title change has to be dropped along with the invalid field, which shows that a
            // failed check saves nothing at all.
            form["txtProductPageSize"] = "";
            form["txtSiteTitle"] = "not saved";
            form["btnSave"] = "保存";
            b.Post("Admin/SystemConfig.aspx", form);
            Assert.Contains(Alert("带*项必须填写"), b.Html);
            Assert.Equal(title, Form(b.Get("Admin/SystemConfig.aspx"))["txtSiteTitle"]);

            // The form is read afresh because the previous one still holds the empty page size.
            form = Form(b.Get("Admin/SystemConfig.aspx"));
            form["txtCacheTime"] = "";
            form["txtSiteTitle"] = "not saved";
            form["btnSave"] = "保存";
            b.Post("Admin/SystemConfig.aspx", form);
            Assert.Contains(Alert("数字项填写不正确"), b.Html);
            form = Form(b.Get("Admin/SystemConfig.aspx"));
            Assert.Equal(title, form["txtSiteTitle"]);
            Assert.Equal("1", form["ddlCode"]);
        }

        [Fact] // job 46
        public void LinksAreAddedEditedMovedAndDeleted()
        {
            var b = site.NewBrowser().AdminLogin();
            string first = Unique("LinkA"), second = Unique("LinkB");
            b.Post("Admin/LinkAdd.aspx", F("txtName", "", "txtUrl", "http://a.example/", "btnSave", "保存"));
            Assert.Contains(Alert("网站名称必须填写"), b.Html);
            b.Post("Admin/LinkAdd.aspx", F("txtName", first, "txtUrl", "http://a.example/", "txtremark", "first", "btnSave", "保存"));
            Assert.Contains(Alert("操作成功!"), b.Html);
            b.Post("Admin/LinkAdd.aspx", F("txtName", second, "txtUrl", "http://b.example/", "cbTop", "on", "btnSave", "保存"));

            b.Get("Admin/Link.aspx");
            // Before the move, the first link is listed ahead of the second.
            Assert.True(b.Html.IndexOf(first, StringComparison.Ordinal) < b.Html.IndexOf(second, StringComparison.Ordinal));
            // Type=U in the second row's sort link moves it up. The href is HTML-decoded before it
            // is requested, and the request has to end back on the list.
            string up = Regex.Match(Row(b.Html, second), "href=\"(Actions\\.aspx\\?Action=ChangeLinkSort[^\"]*Type=U[^\"]*)\"").Groups[1].Value;
            b.Get("Admin/" + WebUtility.HtmlDecode(up));
            Assert.Equal("/Admin/Link.aspx", b.Url.AbsolutePath);
            Assert.True(b.Html.IndexOf(second, StringComparison.Ordinal) < b.Html.IndexOf(first, StringComparison.Ordinal));

            string id = Regex.Match(Row(b.Html, first), "LinkAdd\\.aspx\\?LinkID=(\\d+)").Groups[1].Value;
            // The new URL holds an ampersand and the logo path an apostrophe. The list has to
            // encode them as &amp; and &#39;, both in the text link and in the logo link.
            b.Post("Admin/LinkAdd.aspx?LinkID=" + id + "&type=", F("txtName", first + "X", "txtUrl", "http://a.example/?a=1&b=2", "txtLogo", "/upload/o'brien.gif", "btnSave", "保存"));
            Click(b, "Admin/Link.aspx", second, "删除");
            Assert.DoesNotContain(second, b.Html);
            Assert.Contains("<a href=\"http://a.example/?a=1&amp;b=2\" target=\"_blank\">" + first + "X", b.Html);
            Assert.Contains("<a href='http://a.example/?a=1&amp;b=2' target=_blank><img src='/upload/o&#39;brien.gif'", b.Html);
        }

        [Fact] // job 47
        public void ACustomAdvertIsAddedSizedAndDeleted()
        {
            var b = site.NewBrowser().AdminLogin();
            string name = Unique("Ad");
            // ADID=0 creates a new advert of type 3.
            b.Post("Admin/AD.aspx?ADID=0", F("txtName", name, "ddlAdType", "3", "cbOpen", "on", "ftbContent", "<b>sale</b>", "btnSave", "保存"));
            Assert.Contains(Alert("操作成功"), b.Html);
            b.Get("Admin/AD.aspx");
            string id = Regex.Match(Row(b.Html, name), "AD\\.aspx\\?ADID=(\\d+)").Groups[1].Value;

            // A non-numeric width refuses the whole save; once it is 300, the list shows width,
            // height, top and left in order.
            var size = F("txtName", name, "txtWidth", "wide", "txtHigth", "90", "txtTop", "10", "txtLeft", "20", "cbOpen", "on", "ftbContent", "<b>sale</b>", "btnSave", "保存");
            b.Post("Admin/AD.aspx?ADID=" + id, size);
            Assert.Contains(Alert("输入不正确"), b.Html);
            size["txtWidth"] = "300";
            b.Post("Admin/AD.aspx?ADID=" + id, size);
            Assert.Contains(Alert("操作成功"), b.Html);
            b.Get("Admin/AD.aspx");
            Assert.Contains(name + "</td><td>300</td><td>90</td><td>10</td><td>20</td>", b.Html);

            Click(b, "Admin/AD.aspx", name, "删除");
            Assert.DoesNotContain(name, b.Html);
        }

        [Fact] // job 48
        public void LiveChatCodeSavedOn53KFShowsOnWQKF()
        {
            var b = site.NewBrowser().AdminLogin();
            string code = "<script src='" + Unique("chat") + ".js'></script>";
            b.Post("Admin/53KF.aspx", F("txtCode", code, "btnSave", "保存"));
            Assert.Contains(Alert("保存成功"), b.Html);
            // The code is saved on one page and checked, HTML-encoded, on another.
            Assert.Contains(WebUtility.HtmlEncode(code), b.Get("Admin/WQKF.aspx"));
        }

        [Fact] // job 49
        public void AVisitStatisticsToolIsChosen()
        {
            var b = site.NewBrowser().AdminLogin();
            string code = "<script>" + Unique("stat") + "()</script>";
            // rb3 picks the statistics tool that the page then names, with its address.
            b.Post("Admin/VisitStatManage.aspx", F("StatsTool", "rb3", "txtCode", code, "txtLoginLine", "", "btnSave", "保存"));
            Assert.Contains(Alert("保存成功"), b.Html);
            Assert.Contains("一统统计</span>", b.Html);
            Assert.Contains("value=\"http://beta.1tong.com.cn/?m=index\"", b.Html);

            // the cached configuration is renewed by the save
            b.Get("Admin/VisitStatManage.aspx");
            // The reloaded page still has rb3 checked and the saved code in it.
            Assert.Matches("<input id=\"rb3\"[^>]* checked=\"checked\"", b.Html);
            Assert.Contains(WebUtility.HtmlEncode(code), b.Html);
        }

        [Fact] // job 50
        public void NewsIsFiledUnderItsCategory()
        {
            var b = site.NewBrowser().AdminLogin();
            string category = Unique("新闻类"), title = Unique("新闻");
            // Parent 0 places the news category at the top level.
            b.Post("Admin/NewsCategory.aspx?Action=Add", F("txtCategoryName", category, "ddlNewsCategories", "0", "cbxActive", "on", "btnSave", "保存"));
            Assert.Contains(Alert("操作已成功"), b.Html);
            string id = Option(b.Get("Admin/NewsAdd.aspx"), category);

            b.Post("Admin/NewsAdd.aspx", F("txtTitle", "", "ddlNewsCategories", id, "btnSave", "保存"));
            Assert.Contains(Alert("请输入文章标题"), b.Html);
            // A small GIF is uploaded as the news picture along with the article.
            b.Post("Admin/NewsAdd.aspx", F("txtTitle", title, "ddlNewsCategories", id, "txtAuthor", "admin", "ftbContent", "<p>开张</p>", "btnSave", "保存"),
                new Dictionary<string, Tuple<string, byte[]>> { { "File1", Tuple.Create("news.gif", File.ReadAllBytes(Path.Combine(Db.RepoRoot, "src/Upload/waterImage_s.gif"))) } });
            Assert.Contains(Alert("操作成功"), b.Html);
            b.Get("Admin/News.aspx?CatID=" + id);
            Assert.Contains("<td>" + title + "</td><td>" + category + "</td>", b.Html);

            Click(b, "Admin/News.aspx", title, "删除");
            Assert.DoesNotContain(title, b.Html);
        }

        [Fact] // job 51
        public void DeletingAnArticleCategoryDeletesItsArticles()
        {
            var b = site.NewBrowser().AdminLogin();
            string category = Unique("文章类"), title = Unique("文章");
            b.Post("Admin/ArticleCategoryAdd.aspx", F("txtName", category, "ynNewWindow", "0", "btnSave", "保存"));
            Assert.Contains(Alert("添加成功!"), b.Html);
            string id = Option(b.Get("Admin/ArticleAdd.aspx"), category);
            // A category of 0 means none was chosen, and the article is refused.
            b.Post("Admin/ArticleAdd.aspx", F("txtName", title, "ddlCategory", "0", "btnSave", "保存"));
            Assert.Contains(Alert("请先选择文章类别"), b.Html);
            b.Post("Admin/ArticleAdd.aspx", F("txtName", title, "ddlCategory", id, "ftbContent", "<p>步骤</p>", "btnSave", "保存"));
            Assert.Contains("<td>" + title + "</td><td>" + category + "</td>", b.Get("Admin/Article.aspx"));

            Click(b, "Admin/ArticleCategory.aspx", category, "删除");
            Assert.DoesNotContain(category, b.Html);
            // Deleting the category removes the article filed under it, not only the category row.
            Assert.DoesNotContain(title, b.Get("Admin/Article.aspx"));
        }

        [Fact] // job 52
        public void ABulletinIsPostedAndDeleted()
        {
            var b = site.NewBrowser().AdminLogin();
            string title = Unique("公告");
            b.Post("Admin/BulletinAdd.aspx", F("txtName", "", "btnSave", "保存"));
            Assert.Contains(Alert("公告标题必须填写"), b.Html);
            b.Post("Admin/BulletinAdd.aspx", F("txtName", title, "ftbContent", "<p>放假</p>", "btnSave", "保存"));
            Assert.Contains(Alert("操作成功!"), b.Html);
            Click(b, "Admin/Bulletin.aspx", title, "删除");
            Assert.DoesNotContain(title, b.Html);
        }

        [Fact] // job 53
        public void AHelpPageIsFiledUnderItsCategory()
        {
            var b = site.NewBrowser().AdminLogin();
            string category = Unique("帮助类"), title = Unique("帮助");
            b.Post("Admin/HelpCategoryAdd.aspx", F("txtName", "", "btnSave", "保存"));
            Assert.Contains(Alert("分类名必须填写"), b.Html);
            b.Post("Admin/HelpCategoryAdd.aspx", F("txtName", category, "ynNewWindow", "0", "btnSave", "保存"));
            Assert.Contains(category, b.Get("Admin/HelpCategory.aspx"));
            b.Post("Admin/HelpAdd.aspx", F("txtName", title, "ddlCategory", Option(b.Get("Admin/HelpAdd.aspx"), category), "ftbContent", "<p>注册</p>", "btnSave", "保存"));
            Assert.Contains(Alert("添加成功!"), b.Html);
            Assert.Contains("<td>" + title + "</td><td>" + category + "</td>", b.Get("Admin/Help.aspx"));
            // The category's row counts the one help page filed under it.
            Assert.Contains("<td>1</td>", Row(b.Get("Admin/HelpCategory.aspx"), category));
        }

        [Fact] // job 54
        public void CompanyInformationIsFiledUnderItsCategory()
        {
            var b = site.NewBrowser().AdminLogin();
            string category = Unique("公司类"), title = Unique("简介");
            b.Post("Admin/CompanyInfoCatAdd.aspx", F("txtName", category, "btnSave", "保存"));
            Assert.Contains(Alert("添加成功!"), b.Html);
            string id = Option(b.Get("Admin/CompanyInfoAdd.aspx"), category);
            b.Post("Admin/CompanyInfoAdd.aspx", F("txtName", "", "ddlCategory", id, "btnSave", "保存"));
            Assert.Contains(Alert("信息标题必须填写"), b.Html);
            b.Post("Admin/CompanyInfoAdd.aspx", F("txtName", title, "ddlCategory", id, "ftbContent", "<p>我们</p>", "btnSave", "保存"));
            Assert.Contains("<td>" + title + "</td><td>" + category + "</td>", b.Get("Admin/CompanyInfo.aspx"));
        }

        [Fact] // job 55
        public void ANewsletterIsSentToTheMembers()
        {
            var b = site.NewBrowser().AdminLogin();
            string title = Unique("Newsletter-");
            b.Post("Admin/PublicationAdd.aspx", F("txtName", "", "btnSave", "保存"));
            Assert.Contains(Alert("会刊标题必须填写"), b.Html);
            b.Post("Admin/PublicationAdd.aspx", F("txtName", title, "ftbContent", "<p>Spring sale</p>", "btnSave", "保存"));
            Assert.Contains(Alert("添加成功!"), b.Html);
            // "Send to all members" mails the newsletter; the last mail has to carry its title as
            // subject and its HTML body.
            Click(b, "Admin/Publication.aspx", title, "发送给全部会员");
            Assert.Contains(Alert("会刊发送成功"), b.Html);
            string mail = Browser.LastMail();
            Assert.Contains("Subject: " + title, mail);
            Assert.Contains("<p>Spring sale</p>", mail);
        }

        [Fact] // job 56
        public void APollIsAddedWithItsOptions()
        {
            var b = site.NewBrowser().AdminLogin();
            string title = Unique("调查");
            var poll = F("txtTitle", title, "txtItem", "", "ddlMultiple", "False", "ddlinIndex", "True", "btnSave", "保存");
            b.Post("Admin/PollAdd.aspx", poll);
            Assert.Contains(Alert("投票项必须填写"), b.Html);
            // The options go one per line, separated by CRLF; the list joins them with " / " and
            // starts each vote count at 0.
            poll["txtItem"] = "红色\r\n蓝色\r\n绿色";
            b.Post("Admin/PollAdd.aspx", poll);
            Assert.Contains(Alert("操作成功!"), b.Html);
            Assert.Contains("<td>红色 / 蓝色 / 绿色（0,0,0）</td>", Row(b.Get("Admin/Poll.aspx"), title));
        }

        [Fact] // job 57
        public void SoftwareIsAddedWithItsCategoryAndDownloadLinks()
        {
            var b = site.NewBrowser().AdminLogin();
            string category = Unique("软件类"), name = Unique("工具"), url = "http://dl.example/" + Unique("f") + ".zip";
            b.Post("Admin/SoftwareCategory.aspx?Action=Add", F("txtCategoryName", category, "ddlSoftCategories", "0", "cbxActive", "on", "btnSave", "保存"));
            Assert.Contains(Alert("操作已成功"), b.Html);
            // Deleting software categories is not offered; the page answers with an alert.
            b.Post("Admin/SoftwareCategory.aspx?Action=Manage", F("btnDeleteUp", "删除选中"));
            Assert.Contains(Alert("暂不提供删除类别功能"), b.Html);

            // the links are entered in the popup before the software is saved
            b.Post("Admin/SoftwareLinks.aspx?sid=0&num=2", F("dgLinkList$ctl01$txtLinkName", "主站", "dgLinkList$ctl01$txtLinkUrl", url, "btnFinish", "完成"));
            Assert.Contains("window.close()", b.Html);
            var form = Form(b.Get("Admin/SoftwareAdd.aspx"));
            form["txtSoftwareName"] = name;
            form["txtSoftwareVersion"] = "1.0";
            form["ddlSoftCategories"] = Option(b.Html, category);
            form["txtSoftSize"] = "2";
            form["SizeUnit"] = "rbtMB";
            form["rblLicenceType"] = "免费版";
            form["txtLogo"] = "logo.gif";
            form["txtImages"] = "shot.gif";
            form["btnSave"] = "保存";
            b.Post("Admin/SoftwareAdd.aspx", form);
            Assert.Contains(Alert("操作成功"), b.Html);

            string row = Row(b.Get("Admin/Software.aspx"), name);
            // 2 with the MB unit is listed as 2048, so the list shows the size in kilobytes.
            Assert.Contains("<td>" + category + "</td><td>2048</td>", row);
            string id = Regex.Match(row, "SoftID=(\\d+)").Groups[1].Value;
            Assert.Contains("value=\"" + url + "\"", b.Get("Admin/SoftwareLinks.aspx?sid=" + id + "&num=1"));

            // editing keeps the logo and screenshots; a category opened with the action in lower case offers its parent
            form = Form(b.Get("Admin/SoftwareAdd.aspx?SoftID=" + id));
            form["SizeUnit"] = "rbtKB";
            form["btnSave"] = "保存";
            b.Post("Admin/SoftwareAdd.aspx?SoftID=" + id, form);
            // sqlite3 prints the two columns joined by "|" by default, so the logo and screenshots
            // are read back as one string.
            Assert.Equal("logo.gif|shot.gif", Db.SiteSql("SELECT Logo, Images FROM SoftInfo WHERE SoftID = " + id));
            string categoryID = Option(b.Get("Admin/Software.aspx"), category);
            // The category's own option must not be the selected one.
            Assert.DoesNotContain("<option selected=\"selected\" value=\"" + categoryID + "\"", b.Get("Admin/SoftwareCategory.aspx?Action=modify&CategoryID=" + categoryID));

            // deleting the only entry of the last page shows the page before it
            Db.SiteSql("INSERT INTO SoftInfo (SoftName) VALUES ('" + name + "2')");
            string list = "Admin/Software.aspx?keyword=" + name + "&PageSize=1";
            b.Post(list, F("txtPage", "2", "btnJump", "确定"));
            var delete = Regex.Match(Row(b.Html, "<td>" + name + "</td>"), "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>删除<");
            b.PostBack(list, F("__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", ""));
            Assert.Contains("<td>" + name + "2</td>", b.Html);
        }

        [Fact] // job 58
        public void TheDefaultTemplateIsChosen()
        {
            var b = site.NewBrowser().AdminLogin();
            Click(b, "Admin/Template.aspx?Action=Manage", "默认模板", "使用此模板");
            Assert.Contains("成功更新系统模板！", b.Html);
            // The default template's row shows the published icon once it is in use.
            Assert.Contains("publish_True.png", Row(b.Html, "默认模板"));
            Assert.Contains("src=\"/Template/default/preview.gif\"", b.Get("Admin/Template.aspx?Action=Modify&TemplateID=1"));
            // A folder that doesn't exist in the template directory is refused.
            b.Post("Admin/Template.aspx?Action=Add", F("txtFolder", Unique("none"), "txtTName", "x", "btnSave", "保存"));
            Assert.Contains("该文件夹不在模板目录，请检查", b.Html);
        }

        [Fact] // job 59
        public void ACachedItemIsRemoved()
        {
            var b = site.NewBrowser().AdminLogin();
            Assert.Contains("<td>ShopConfig</td>", b.Get("Admin/CacheViewer.aspx"));
            // ShopConfig is listed in the cache viewer before it is removed there.
            Click(b, "Admin/CacheViewer.aspx", "<td>ShopConfig</td>", "移除");
            Assert.DoesNotContain("<td>ShopConfig</td>", b.Html);
        }

        [Fact] // job 60
        public void AnIPIsBlockedAndUnblocked()
        {
            var b = site.NewBrowser().AdminLogin();
            b.Post("Admin/FiltrateIP.aspx", F("txtIP", "", "btnSubmit", "添加"));
            Assert.Contains(Alert("IP不能为空!"), b.Html);
            // A blank IP is refused; a valid one is listed and then deleted from its row.
            b.Post("Admin/FiltrateIP.aspx", F("txtIP", "203.0.113.60", "btnSubmit", "添加"));
            Assert.Contains("<td>203.0.113.60</td>", b.Html);
            Click(b, "Admin/FiltrateIP.aspx", "<td>203.0.113.60</td>", "删除");
            Assert.DoesNotContain("203.0.113.60", b.Html);
        }

        [Fact] // job 61
        public void TheDatabaseIsBackedUpAndRestored()
        {
            var b = site.NewBrowser().AdminLogin();
            // The backup path is relative to src, which is where the finally block deletes it.
            string file = "db/" + Unique("test") + ".bak";
            try
            {
                b.Post("Admin/SystemBackup.aspx", F("txtFilePath", file, "btnBackupDB", "备份数据库"));
                Assert.Contains("数据库备份成功", b.Html);
                // A second backup to the same name is refused.
                b.Post("Admin/SystemBackup.aspx", F("txtFilePath", file, "btnBackupDB", "备份数据库"));
                Assert.Contains(Alert("该文件已经存在，请输入别的文件名"), b.Html);

                // This IP is added after the backup and has to be gone after the restore, which
                // shows that the restore replaced the data.
                b.Post("Admin/FiltrateIP.aspx", F("txtIP", "203.0.113.61", "btnSubmit", "添加"));
                Assert.Contains("203.0.113.61", b.Html);
                b.Post("Admin/SystemBackup.aspx", F("txtFilePath", file, "btnRestoreDB", "恢复"));
                Assert.StartsWith("succ", b.Html);
                Assert.DoesNotContain("203.0.113.61", b.Get("Admin/FiltrateIP.aspx"));
            }
            finally
            {
                File.Delete(Path.Combine(Db.RepoRoot, "src", file));
            }
        }

        [Fact] // issue 26
        public void AnAdminWithoutTheRightChangesNoContent()
        {
            var full = site.NewBrowser().AdminLogin();
            // The state query dumps every table that the limited administrators must not change;
            // its output before and after has to be identical.
            string n = Unique("Right"), state = "SELECT * FROM Article; SELECT * FROM ArticleCategory; SELECT * FROM Link; SELECT * FROM AD; SELECT * FROM Template; SELECT * FROM Category;";
            // Two article categories are seeded, of types 3 and 4, each with an article named
            // after it plus "A". Articles are also added in categories 1 and 2, and a link, an
            // advert, a template and a product category are added, all named n. The advert's id is
            // set to one past the largest, since it is given explicitly.
            Db.SiteSql("INSERT INTO ArticleCategory (CategoryName, [Type]) VALUES ('" + n + "', 3), ('" + n + "H', 4);" +
                "INSERT INTO Article (ArticleCategoryID, Title) SELECT ArticleCategoryID, CategoryName || 'A' FROM ArticleCategory WHERE CategoryName LIKE '" + n + "%';" +
                "INSERT INTO Article (ArticleCategoryID, Title) VALUES (1, '" + n + "B'), (2, '" + n + "P'); INSERT INTO Link ([Name]) VALUES ('" + n + "');" +
                "INSERT INTO AD (ADID, [Name], AdType) SELECT MAX(ADID) + 1, '" + n + "', 3 FROM AD; INSERT INTO Template ([Name], Folder) VALUES ('" + n + "', 'none'); INSERT INTO Category ([Name]) VALUES ('" + n + "');");
            string before = Db.SiteSql(state);
            // the grid's command as the list shows it to the full administrator, posted by another
            Action<Browser, string, string> command = (who, page, rowText) =>
            {
                // A delete is either a __doPostBack link (group 1) or a button named in group 2;
                // whichever matched is posted.
                var m = Regex.Match(Row(full.Get(page), rowText), "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>删除<|name=\"([^\"]+)\" value=\"删除\"");
                // The full administrator's page is copied into the limited browser, so its
                // postback carries that page's state.
                who.Html = full.Html;
                who.PostBack(page, m.Groups[1].Success ? F("__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", "") : F(m.Groups[2].Value, "删除"));
            };

            // This administrator has only the two category rights.
            var b = site.NewBrowser().LimitedAdminLogin("catadmin", "ArticleCategory,HelpCategory");
            Assert.Contains(n, b.Get("Admin/ArticleCategory.aspx"));
            Assert.DoesNotContain(n + "A", b.Get("Admin/Article.aspx"));     // the category right is not the article right
            Assert.DoesNotContain(n + "HA", b.Get("Admin/Help.aspx"));
            // The left menu leaves out the Help page for this administrator.
            Assert.DoesNotContain("\"Help.aspx\"", b.Get("Admin/Left.aspx"));
            // The array holds pairs of a page and a row text: each delete is attempted on a row
            // that only the full administrator can see.
            string[] rows = { "Article.aspx", n + "A", "Help.aspx", n + "HA", "Bulletin.aspx", n + "B", "Publication.aspx", n + "P", "Link.aspx", n, "AD.aspx", n, "Template.aspx?Action=Manage", n, "Category.aspx", n };
            for (int i = 0; i < rows.Length; i += 2) command(b, "Admin/" + rows[i], rows[i + 1]);
            // Adds are then attempted on every page this administrator lacks the right to; none
            // may write.
            b.Post("Admin/ArticleAdd.aspx", F("txtName", n, "ddlCategory", Db.SiteSql("SELECT ArticleCategoryID FROM ArticleCategory WHERE CategoryName = '" + n + "'"), "btnSave", "保存"));
            b.Post("Admin/HelpAdd.aspx", F("txtName", n, "ddlCategory", Db.SiteSql("SELECT ArticleCategoryID FROM ArticleCategory WHERE CategoryName = '" + n + "H'"), "btnSave", "保存"));
            foreach (string page in new[] { "BulletinAdd.aspx", "PublicationAdd.aspx", "LinkAdd.aspx", "AD.aspx?ADID=0" })
                b.Post("Admin/" + page, F("txtName", n, "txtUrl", "http://a.example/", "btnSave", "保存"));
            b.Post("Admin/CategoryAdd.aspx", F("txtName", n, "ddlCategory", "0", "txtProductPageSize", "12", "ynInBar", "0", "ynInNav", "1", "ddlCategories", "0", "btnSave", "保存"));

            // This administrator has the article rights but no category right, so both category
            // deletes and adds must fail.
            var c = site.NewBrowser().LimitedAdminLogin("artadmin", "Article,Help");
            command(c, "Admin/ArticleCategory.aspx", n);
            foreach (string page in new[] { "ArticleCategoryAdd.aspx", "HelpCategoryAdd.aspx" })
                c.Post("Admin/" + page, F("txtName", n, "ynNewWindow", "0", "btnSave", "保存"));
            Assert.Equal(before, Db.SiteSql(state));
        }
    }

    /// <summary>The rule the category deletions rest on: as with Access, the shop writes while it still reads; and a reader
    /// that a failed request left open does not lock the database for the others.</summary>
    public class ReadWhileWritingTests
    {
        /// <summary>
        /// Db.Fresh runs for each test, since xUnit builds a new instance per test.
        /// </summary>
        public ReadWhileWritingTests() { Db.Fresh(); }

        [Fact]
        public void ArticlesAreDeletedOneByOneAsTheyAreRead()
        {
            var articles = new ArticleDB();
            articles.AddArticle("a", "", 1, DateTime.Now);
            articles.AddArticle("b", "", 1, DateTime.Now);
            // The reader stays open while each row it yields is deleted; both rows are read and
            // deleted, and a later read finds none.
            var reader = articles.GetArticlesByCategoryID(1);
            int deleted = 0;
            while (reader.Read())
            {
                articles.DeleteArticle(int.Parse(reader["ArticleID"].ToString()));
                deleted++;
            }
            reader.Close();
            Assert.Equal(2, deleted);
            var left = articles.GetArticlesByCategoryID(1);
            Assert.False(left.Read());
            left.Close();
        }

        [Fact]
        public void AReaderLeftOpenOnAnotherThreadLocksNothing()
        {
            var articles = new ArticleDB();
            articles.AddArticle("a", "", 1, DateTime.Now);
            // The thread reads once and ends without closing its reader. The insert that follows
            // has to succeed anyway.
            var request = new System.Threading.Thread(() => articles.GetArticlesByCategoryID(1).Read());
            request.Start();
            request.Join();
            articles.AddArticle("b", "", 1, DateTime.Now);   // waited 30 s and failed with "database is locked"
        }
    }
}
