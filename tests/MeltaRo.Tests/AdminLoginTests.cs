/*
 * Checks the admin login page through a browser from the shared site fixture. It checks that admin
 * pages send an anonymous visitor to the login page, that a bad password and a bad captcha are
 * each refused, and that the right credentials open the desk with its menu. It also checks that
 * the captcha value is never sent as a cookie, and that a ReturnUrl pointing outside the shop ends
 * on the shop's home page.
 */
using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    [Collection("site")]
    public class AdminLoginTests
    {
        /// <summary>
        /// ReturnUrl is the encoded path /Admin/Default.aspx, so a successful login through this
        /// page is expected to land on the desk.
        /// </summary>
        private const string LoginPage = "AdminLogin.aspx?ReturnUrl=%2fAdmin%2fDefault.aspx";
        private readonly SiteFixture site;

        public AdminLoginTests(SiteFixture site) { this.site = site; }

        private static Dictionary<string, string> Login(string name, string password, string code)
        {
            // The button's name and text are posted along with the fields, so the page handles the
            // post as a click on the login button; ddlKeepLogin is set to "0".
            return new Dictionary<string, string> { { "txtName", name }, { "txtPass", password }, { "logincode", code }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } };
        }

        [Fact]
        public void AdministratorLogsInToTheDeskWithItsMenu()
        {
            var b = site.NewBrowser();
            b.Get("Admin/Left.aspx");
            Assert.Equal("/AdminLogin.aspx", b.Url.AbsolutePath);

            // The same captcha code is reused for the last post, after two refused attempts, so
            // those failures are expected not to use the code up.
            string code = b.LoginCode();
            b.Post(LoginPage, Login("admin", "wrong", code));
            Assert.Contains("用户名或密码错误", b.Html);
            // The password is right here and the captcha is wrong, so this post checks the captcha
            // rule on its own.
            b.Post(LoginPage, Login("admin", "admin", "wrong"));
            Assert.Contains("验证码错误", b.Html);   // the captcha is checked with the seed settings
            b.Get("Admin/Left.aspx");
            Assert.Equal("/AdminLogin.aspx", b.Url.AbsolutePath);

            b.Post(LoginPage, Login("admin", "admin", code));
            Assert.Equal("/Admin/Default.aspx", b.Url.AbsolutePath);
            Assert.Contains("Left.aspx", b.Html);
            b.Get("Admin/Left.aspx");
            Assert.Contains("SystemConfig.aspx", b.Html);
            Assert.Contains("OrderList.aspx", b.Html);
        }

        [Fact]
        public void LoginWithoutTheCaptchaCookieIsNotAccepted()
        {
            var b = site.NewBrowser();
            // A fresh browser has never fetched a captcha, so an empty code is posted and the
            // admin pages must still send it back to login.
            b.Post(LoginPage, Login("admin", "admin", ""));
            b.Get("Admin/Left.aspx");
            Assert.Equal("/AdminLogin.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public async System.Threading.Tasks.Task TheCaptchaCodeStaysOnTheServerAndLoginReturnsOnlyWithinTheShop()
        {
            // The captcha page is fetched with no session, and its response must not set a cookie
            // whose value holds the code.
            using (var client = new System.Net.Http.HttpClient())
                Assert.False((await client.GetAsync(site.BaseUrl + "LoginCode.aspx")).Headers.TryGetValues("Set-Cookie", out var cookies) && string.Join(";", cookies).Contains("LoginCode="));
            var b = site.NewBrowser();
            // The ReturnUrl points off the site, so a good login is expected to end on the shop's
            // Default.aspx instead.
            b.Post("AdminLogin.aspx?ReturnUrl=" + System.Uri.EscapeDataString(site.OutsideUrl), Login("admin", "admin", b.LoginCode()));
            Assert.Equal(site.BaseUrl + "Default.aspx", b.Url.ToString());
        }
    }
}
