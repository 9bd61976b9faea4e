using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    [Collection("site")]
    public class AdminLoginTests
    {
        private const string LoginPage = "AdminLogin.aspx?ReturnUrl=%2fAdmin%2fDefault.aspx";
        private readonly SiteFixture site;

        public AdminLoginTests(SiteFixture site) { this.site = site; }

        private static Dictionary<string, string> Login(string name, string password)
        {
            return new Dictionary<string, string> { { "txtName", name }, { "txtPass", password }, { "logincode", "" }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } };
        }

        [Fact]
        public void AdministratorLogsInToTheDeskWithItsMenu()
        {
            var b = site.NewBrowser();
            b.Get("Admin/Left.aspx");
            Assert.Equal("/AdminLogin.aspx", b.Url.AbsolutePath);

            b.Get("LoginCode.aspx");
            b.Post(LoginPage, Login("admin", "wrong"));
            Assert.Contains("用户名或密码错误", b.Html);

            b.Post(LoginPage, Login("admin", "admin"));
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
            b.Post(LoginPage, Login("admin", "admin"));
            b.Get("Admin/Left.aspx");
            Assert.Equal("/AdminLogin.aspx", b.Url.AbsolutePath);
        }
    }
}
