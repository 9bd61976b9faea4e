using System;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// Helpers shared by the pages: current member, script messages, language strings and e-mail
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// Random is not thread-safe, so Rndnum locks this shared instance.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// The member logged in to this session, or null
        /// </summary>
        public static MemberDetails CurrentUser
        {
            // This is also null when the session value is not a MemberDetails.
            get { return HttpContext.Current.Session["CurrentUser"] as MemberDetails; }
        }

        /// <summary>
        /// Script that shows a message box
        /// </summary>
        public static string ShowMsg(string msg)
        {
            // The encoding escapes quotes and angle brackets, so the message cannot end the string
            // or the script tag.
            return "<script type=\"text/javascript\">alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>";
        }

        /// <summary>
        /// Script that goes to another address
        /// </summary>
        public static string Redirect(string url)
        {
            return "<script type=\"text/javascript\">location.href='" + HttpUtility.JavaScriptStringEncode(url) + "';</script>";
        }

        /// <summary>
        /// Whether an address is a path on this site, so that a page may return to it
        /// </summary>
        public static bool IsLocalUrl(string url)
        {
            // "//host" and "/\host" are refused because browsers read them as another host. For
            // example, "/cart.aspx" passes and "//example.com" does not.
            return url != null && url.StartsWith("/") && !url.StartsWith("//") && !url.StartsWith("/\\");
        }

        /// <summary>
        /// Script that closes the window
        /// </summary>
        public static string CloseWindow()
        {
            return "<script type=\"text/javascript\">window.close();</script>";
        }

        /// <summary>
        /// Random challenge for the U-KEY check
        /// </summary>
        public static string GetUKeyChallengeString()
        {
            // This gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Random string of the given number of digits
        /// </summary>
        public static string Rndnum(int length)
        {
            StringBuilder sb = new StringBuilder();
            lock (random)
                for (int i = 0; i < length; i++)
                    sb.Append(random.Next(10));
            return sb.ToString();
        }

        /// <summary>
        /// MD5 hash of a string (16 or 32 characters)
        /// </summary>
        public static string EncryptionString(string str, int code)
        {
            return new MeltaRoMD5().MD5Encrypt(str, code);
        }

        /// <summary>
        /// Text of a language resource (Languages/{culture}/Resources.xml)
        /// </summary>
        public static string GetString(string name)
        {
            HttpContext context = HttpContext.Current;
            ResourceHelper2 helper = context.Items["ResourceHelper2"] as ResourceHelper2;
            if (helper == null)
            {
                // The helper is kept in Items so each request loads the file once; a second
                // PrepareResource on the same helper would throw.
                helper = new ResourceHelper2(context.Handler as System.Web.UI.Page);
                helper.PrepareResource();
                context.Items["ResourceHelper2"] = helper;
            }
            return helper.GetString(name);
        }

        /// <summary>
        /// Whether the Discuz!NT forum is joined to the shop ("1") or not ("0")
        /// </summary>
        public static string UseBBS()
        {
            // This always returns "0".
            return "0";
        }

        /// <summary>
        /// Sends an HTML e-mail through the SMTP server of the configuration
        /// </summary>
        public static void SendEMail(string to, string subject, string body)
        {
            ConfigDetails config = new ConfigDB().GetSystemConfig();
            MailMessage message = new MailMessage(config.SmtpMailbox, to, subject, body);
            message.IsBodyHtml = true;
            message.BodyEncoding = Encoding.UTF8;
            message.SubjectEncoding = Encoding.UTF8;
            // A non-numeric SmtpPort throws here, before anything is sent.
            SmtpClient client = new SmtpClient(config.SmtpServer, int.Parse(config.SmtpPort));
            if (config.SmtpValidate)
                client.Credentials = new NetworkCredential(config.SmtpAccount, config.SmtpPassword);
            client.Send(message);
        }

        /// <summary>
        /// Sends an error report to the shop's e-mail address
        /// </summary>
        public static void SendErrorEMail(string body)
        {
            ConfigDetails config = new ConfigDB().GetSystemConfig();
            // The subject is the site name followed by a fixed Chinese error-report text.
            SendEMail(config.Email, config.SiteName + " 网站出错报告", body);
        }
    }
}
