/*
 * Drives the member and administrator pages of the running site through Browser in the shared
 * "site" collection. Expected messages are read from the zh-cn language file by resource name, so
 * the assertions follow whatever text that file holds. Members are created through the public
 * registration form, and administrator pages are reached with AdminLogin or LimitedAdminLogin, the
 * latter taking one named right. Where a page gives no direct answer, the database is checked with
 * Db.SiteSql and mail with Browser.LastMail.
 */
using System.Collections.Generic;
using System.Xml;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The member jobs through their pages: register, log in and out, lost password, change password,
    /// member centre, the Com.aspx interface, and the administrator's member, group, prepaid and e-mail pages.</summary>
    [Collection("site")]
    public class MemberPageTests
    {
        /// <summary>
        /// Requests to the Com.aspx interface carrying any other vc get an empty answer and change
        /// nothing.
        /// </summary>
        private const string SCode = "d41d8cd98f00b204e9800998ecf8427e";
        private readonly SiteFixture site;

        public MemberPageTests(SiteFixture site) { this.site = site; }

        /// <summary>A text of the language file, as the pages show it.</summary>
        private static string Res(string key)
        {
            // Reloads the file on every call. The XPath picks the Resource element whose name
            // attribute equals the key, and a key that is not found throws when InnerText is read
            // from null.
            var doc = new XmlDocument();
            doc.Load(System.IO.Path.Combine(Db.RepoRoot, "src/Languages/zh-cn/Resources.xml"));
            return doc.SelectSingleNode("/Resources/Resource[@name='" + key + "']").InnerText;
        }

        private Browser Register(string name, string password, string password2)
        {
            var b = site.NewBrowser();
            // The security question and answer posted here are the ones the lost-password test
            // answers later.
            b.Post("MemberRegister.aspx", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", password }, { "txtPassword2", password2 }, { "txtEmail", name + "@example.com" },
                { "txtQuestion", "猫的名字" }, { "txtAnswer", "咪咪" }, { "txtQQ", "" }, { "txtICQ", "" }, { "txtMSN", "" }, { "btnRegister", "注册" } });
            return b;
        }

        [Fact]
        public void RegisteringLogsTheMemberInAndSendsTheRegistrationMail()
        {
            // Mismatched passwords are refused with the LoginPasswordRequest text.
            Assert.Contains(Res("LoginPasswordRequest"), Register("reg1", "pw1", "pw2").Html);
            var b = Register("reg1", "pw1", "pw1");
            Assert.Contains(Res("RegisterSuccess"), b.Html);
            // The registration mail goes to the given address and carries the chosen password.
            var mail = Browser.LastMail();
            Assert.Contains("To: reg1@example.com", mail);
            Assert.Contains("密码：pw1", mail);
            b.Get("MemberCenter.aspx");
            Assert.Contains("reg1", b.Html);
            // A second registration with the same name is refused.
            Assert.Contains(Res("MemberNameExist"), Register("reg1", "pw1", "pw1").Html);
        }

        [Fact]
        public void MemberLogsInAndOut()
        {
            Register("inout", "pw", "pw");
            // A wrong password shows the message for an incorrect account or password.
            var b = site.NewBrowser().Login("inout", "wrong");
            Assert.Contains(Res("MsgAccountOrPasswordIncorrect"), b.Html);
            b.Login("inout", "pw");
            // A successful login lands on default.aspx, and the case of the path is ignored.
            Assert.Equal("/default.aspx", b.Url.AbsolutePath.ToLower());
            b.Get("MemberCenter.aspx");
            Assert.Contains("inout@example.com", b.Html);
            b.Get("Logout.aspx");
            // After logout, the member centre sends the browser to the login page.
            b.Get("MemberCenter.aspx");
            Assert.Equal("/Login.aspx", b.Url.AbsolutePath);
            // A ReturnUrl pointing outside the site is not followed, and the browser stays within
            // BaseUrl both after login and after logout.
            var outside = "?ReturnUrl=" + System.Uri.EscapeDataString(site.OutsideUrl);
            // The login form is posted by hand so the outside ReturnUrl rides in the query, with
            // logincode taken from the page through LoginCode.
            b.Post("Login.aspx" + outside, new Dictionary<string, string> { { "txtName", "inout" }, { "txtPass", "pw" }, { "logincode", b.LoginCode() }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } });
            Assert.StartsWith(site.BaseUrl, b.Url.ToString());
            b.Get("Logout.aspx" + outside);
            Assert.StartsWith(site.BaseUrl, b.Url.ToString());
        }

        [Fact]
        public void LostPasswordIsResetInTwoSteps()
        {
            Register("lost", "old", "old");
            var b = site.NewBrowser();
            b.Post("MemberLostpass.aspx", new Dictionary<string, string> { { "txtAccount", "nosuchmember" }, { "btnSubmit", "下一步" } });
            Assert.Contains(Res("UserNameInexistence"), b.Html);
            b.Post("MemberLostpass.aspx", new Dictionary<string, string> { { "txtAccount", "lost" }, { "btnSubmit", "下一步" } });
            // Step one redirects to Step=2 for the named member and shows the question stored at
            // registration.
            Assert.Equal("?UserName=lost&Step=2", b.Url.Query);
            Assert.Contains("猫的名字", b.Html);
            var step2 = "MemberLostpass.aspx?UserName=lost&Step=2";
            var late = site.NewBrowser();   // step one not done, or its session gone
            // If step one was never done in this session, even the right answer is refused.
            late.Post(step2, new Dictionary<string, string> { { "txtAnswer", "咪咪" }, { "txtPW", "new" }, { "btnSend", "提交" } });
            Assert.Contains(Res("AnswerNoCorrect"), late.Html);
            b.Post(step2, new Dictionary<string, string> { { "txtAnswer", "旺财" }, { "txtPW", "new" }, { "btnSend", "提交" } });
            Assert.Contains(Res("AnswerNoCorrect"), b.Html);
            b.Post(step2, new Dictionary<string, string> { { "txtAnswer", "咪咪" }, { "txtPW", "new" }, { "btnSend", "提交" } });
            Assert.Contains(Res("ChangePWSuccess"), b.Html);
            // The new password is mailed, and logging in with it then succeeds.
            Assert.Contains("new", Browser.LastMail());
            Assert.Equal("/default.aspx", site.NewBrowser().Login("lost", "new").Url.AbsolutePath.ToLower());
            Db.SiteSql("UPDATE Member SET Answer = '' WHERE [Name] = 'lost'");   // a member who gave no answer
            b.Post("MemberLostpass.aspx", new Dictionary<string, string> { { "txtAccount", "lost" }, { "btnSubmit", "下一步" } });
            // An empty answer against an empty stored answer is still refused, so a member who
            // saved no answer cannot reset the password this way.
            b.Post(step2, new Dictionary<string, string> { { "txtAnswer", "" }, { "txtPW", "other" }, { "btnSend", "提交" } });
            Assert.Contains(Res("AnswerNoCorrect"), b.Html);
        }

        [Fact]
        public void MemberChangesThePassword()
        {
            Register("change", "old", "old");
            var b = site.NewBrowser().Login("change", "old");
            // A wrong old password is refused. After the right one, the old password no longer
            // logs in and the new one does.
            b.Post("ChangePW.aspx", new Dictionary<string, string> { { "txtOldPW", "wrong" }, { "txtNewPW", "new" }, { "txtCPW", "new" }, { "btnSubmit", "修改" } });
            Assert.Contains(Res("MsgPasswordIncorrect"), b.Html);
            b.Post("ChangePW.aspx", new Dictionary<string, string> { { "txtOldPW", "old" }, { "txtNewPW", "new" }, { "txtCPW", "new" }, { "btnSubmit", "修改" } });
            Assert.Contains(Res("MsgYourRequestHasBeenCompleted"), b.Html);
            // A failed login leaves the browser on Login.aspx.
            Assert.Equal("/Login.aspx", site.NewBrowser().Login("change", "old").Url.AbsolutePath);
            Assert.Equal("/default.aspx", site.NewBrowser().Login("change", "new").Url.AbsolutePath.ToLower());
        }

        [Fact]
        public void MemberCentreShowsTheMemberAndRefusesTheGuest()
        {
            var b = site.NewBrowser();
            b.Get("MemberCenter.aspx");
            Assert.Equal("/Login.aspx", b.Url.AbsolutePath);
            // The seeded admin account is also a member and sees its own email address in the
            // member centre.
            b.Login("admin", "admin").Get("MemberCenter.aspx");
            Assert.Contains("admin@meltaro.example", b.Html);
            // The anonymous account can log in, but the member centre still asks it to sign in
            // first.
            Assert.Contains(Res("MsgPleaseSignInFirst"), site.NewBrowser().Login("anonymous", "anonymous").Get("MemberCenter.aspx"));
        }

        [Fact]
        public void ComInterfaceAnswersOnlyTheRightSecurityCode()
        {
            var b = site.NewBrowser();
            // A wrong vc gets an empty answer, and a reg call with a wrong vc leaves the name
            // free. Only the right code registers it.
            Assert.Equal("", b.Get("Com.aspx?action=checkuser&memberName=comuser&vc=wrong").Trim());
            Assert.Equal("该用户名可以使用", b.Get("Com.aspx?action=checkuser&memberName=comuser&vc=" + SCode).Trim());
            b.Get("Com.aspx?action=reg&memberName=comuser&memberPass=pw&email=com@example.com&question=q&answer=a&sex=1&vc=wrong");
            Assert.Equal("该用户名可以使用", b.Get("Com.aspx?action=checkuser&memberName=comuser&vc=" + SCode).Trim());
            b.Get("Com.aspx?action=reg&memberName=comuser&memberPass=pw&email=com@example.com&question=q&answer=a&sex=1&vc=" + SCode);
            Assert.Equal("该用户名已存在", b.Get("Com.aspx?action=checkuser&memberName=comuser&vc=" + SCode).Trim());
        }

        private static Dictionary<string, string> MemberForm(string name, string email)
        {
            // txtScore and ddlGroup appear only on the admin form. Edits that keep the password
            // remove the two password keys.
            return new Dictionary<string, string> { { "txtName", name }, { "txtPassword", "pw" }, { "txtPassword2", "pw" }, { "txtEmail", email },
                { "txtQuestion", "q" }, { "txtAnswer", "a" }, { "txtScore", "12" }, { "ddlGroup", "0" }, { "txtQQ", "" }, { "txtICQ", "" }, { "txtMSN", "" }, { "btnSave", "保存" } };
        }

        [Fact]
        public void AdministratorAddsAndEditsAMember()
        {
            var b = site.NewBrowser().AdminLogin();
            // Adding a member under a name already taken is refused.
            b.Post("Admin/MemberAdd.aspx", MemberForm("admin", "x@example.com"));
            Assert.Contains("用户名已被使用", b.Html);
            b.Post("Admin/MemberAdd.aspx", MemberForm("added", "added@example.com"));
            Assert.Contains("添加成功", b.Html);
            // The new member's ID is taken from the edit link in the row whose password link names
            // "added".
            var id = System.Text.RegularExpressions.Regex.Match(b.Get("Admin/Member.aspx"), "MemberAdd.aspx\\?MemberID=(\\d+)\">编辑</a></td><td><a href=\"MemberPassModify.aspx\\?MemberName=added\"").Groups[1].Value;
            var edit = MemberForm("added", "edited@example.com");
            // An edit without password fields keeps the old password, and logging in with "pw"
            // still works.
            edit.Remove("txtPassword"); edit.Remove("txtPassword2");
            b.Post("Admin/MemberAdd.aspx?MemberID=" + id, edit);
            Assert.Contains("编辑成功", b.Html);
            Assert.Contains("edited@example.com", b.Get("Admin/Member.aspx"));
            Assert.Equal("/default.aspx", site.NewBrowser().Login("added", "pw").Url.AbsolutePath.ToLower());

            // When password fields are posted, a mismatched pair and an empty pair are both
            // refused, and only a matching pair replaces the password.
            edit["txtPassword"] = "New1"; edit["txtPassword2"] = "New2";
            Assert.Contains("密码填写不正确", b.Post("Admin/MemberAdd.aspx?MemberID=" + id, edit));
            edit["txtPassword"] = ""; edit["txtPassword2"] = "";
            Assert.Contains("密码填写不正确", b.Post("Admin/MemberAdd.aspx?MemberID=" + id, edit));
            edit["txtPassword"] = "New1"; edit["txtPassword2"] = "New1";
            Assert.Contains("编辑成功", b.Post("Admin/MemberAdd.aspx?MemberID=" + id, edit));
            Assert.Equal("/default.aspx", site.NewBrowser().Login("added", "New1").Url.AbsolutePath.ToLower());
        }

        [Fact]
        public void AdministratorMakesAGroupWithADiscount()
        {
            var b = site.NewBrowser().AdminLogin();
            // A non-numeric discount is refused. The numeric 80 is saved and redirects to the
            // group list, which shows it.
            b.Post("Admin/MemberGroupAdd.aspx", new Dictionary<string, string> { { "txtName", "银卡会员" }, { "txtDiscount", "八折" }, { "btnSave", "保存" } });
            Assert.Contains("输入有误", b.Html);
            b.Post("Admin/MemberGroupAdd.aspx", new Dictionary<string, string> { { "txtName", "银卡会员" }, { "txtDiscount", "80" }, { "btnSave", "保存" } });
            Assert.Equal("/Admin/MemberGroup.aspx", b.Url.AbsolutePath);
            Assert.Matches("银卡会员</td><td>80</td>", b.Html);
        }

        [Fact]
        public void AdministratorBooksAPrepaidAmount()
        {
            Register("prepaid", "pw", "pw");
            var b = site.NewBrowser().AdminLogin();
            // Booking for an unknown member is refused. A known member's 50 then appears in the
            // admin list by its remark and as 50.00 on the member's own page.
            b.Post("Admin/AdvancePaymentAdd.aspx", new Dictionary<string, string> { { "txtName", "nosuchmember" }, { "txtCost", "50" }, { "txtRemark", "" }, { "btnAdd", "添加" } });
            Assert.Contains("没有这个用户", b.Html);
            b.Post("Admin/AdvancePaymentAdd.aspx", new Dictionary<string, string> { { "txtName", "prepaid" }, { "txtCost", "50" }, { "txtRemark", "汇款" }, { "btnAdd", "添加" } });
            Assert.Contains("添加成功", b.Html);
            Assert.Contains("汇款", b.Get("Admin/AdvancePayment.aspx"));
            Assert.Contains("50.00", site.NewBrowser().Login("prepaid", "pw").Get("MyAdvancePayment.aspx"));
        }

        [Fact]
        public void AdministratorWithoutTheRightChangesNothing()
        {
            Register("unrighted", "pw", "pw");
            // Gives the prepaid list a row that the delete post below can aim at.
            Db.SiteSql("INSERT INTO AdvancePayment (MemberID, AdvancePayment) SELECT MemberID, 5 FROM Member WHERE [Name] = 'unrighted';");
            // One snapshot over members, groups, prepaid rows, product fields and payment 1's
            // status, which every post below must leave unchanged.
            const string state = "SELECT [Name], [Password], Email, AdvancePayment FROM Member WHERE [Name] IN ('admin', 'unrighted', 'sneaked');" +
                "SELECT * FROM MemberGroup; SELECT COUNT(*) FROM AdvancePayment; SELECT COUNT(*) FROM ProductField; SELECT Status FROM Payment WHERE PaymentID = 1;";
            var before = Db.SiteSql(state);
            var b = site.NewBrowser().LimitedAdminLogin("unrighted_admin", "");
            b.Post("Admin/MemberPassModify.aspx", new Dictionary<string, string> { { "txtMemberName", "unrighted" }, { "txtNewPassword", "new" }, { "txtManagerPassword", "admin" }, { "btnSubmit", "修改" } });
            b.Post("Admin/MemberAdd.aspx", MemberForm("sneaked", "sneaked@example.com"));
            b.Post("Admin/MemberGroupAdd.aspx", new Dictionary<string, string> { { "txtName", "无权组" }, { "txtDiscount", "10" }, { "btnSave", "保存" } });
            // Posting only __EVENTTARGET raises the event of the named grid control, as clicking
            // its link button would.
            b.Post("Admin/MemberGroup.aspx", new Dictionary<string, string> { { "__EVENTTARGET", "dgList$ctl01$ctl01" } });
            b.Post("Admin/AdvancePaymentAdd.aspx", new Dictionary<string, string> { { "txtName", "unrighted" }, { "txtCost", "50" }, { "txtRemark", "" }, { "btnAdd", "添加" } });
            b.Post("Admin/AdvancePayment.aspx", new Dictionary<string, string> { { "__EVENTTARGET", "dgList$ctl02$ctl00" } });
            b.Post("Admin/ProductField.aspx", new Dictionary<string, string> { { "txtFieldName", "无权字段" }, { "txtFieldValues", "甲" }, { "newMultiple", "rbNotMultiple" }, { "btnSubmit", "添加" } });
            b.Get("Admin/Actions.aspx?Action=ChangePaymentStatus&PaymentID=1&Status=" + Db.SiteSql("SELECT Status FROM Payment WHERE PaymentID = 1"));
            site.NewBrowser().LimitedAdminLogin("member_admin", "MemberManage").Post("Admin/MemberAdd.aspx?MemberID=1", MemberForm("admin", "taken@example.com"));
            Assert.Equal(before, Db.SiteSql(state));
            Assert.Contains("您没有此权限", site.NewBrowser().LimitedAdminLogin("prepaid_admin", "AdvancePayment").Get("Admin/Payment.aspx"));   // a right whose name holds another's
        }

        [Fact]
        public void AdministratorEditsAnEmailTemplate()
        {
            var b = site.NewBrowser().AdminLogin();
            // The type value selects which template the page edits, and the saved text is
            // HTML-decoded on reading back because the editor shows it encoded.
            b.Post("Admin/Email.aspx?type=4", new Dictionary<string, string> { { "ftbContent", "<p>缺货：[ProductName]</p>" }, { "btnSave", "保存" } });
            b.Get("Admin/Email.aspx?type=4");
            Assert.Contains("缺货：[ProductName]", System.Net.WebUtility.HtmlDecode(b.Html));
        }
    }
}
