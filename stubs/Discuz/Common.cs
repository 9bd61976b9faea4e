// Stand-in for Discuz.Common, the helper library of the Discuz!NT forum (a host program, not rebuilt).
// Only the members the shop's forum hooks call: request values and small string helpers, done for real.
namespace Discuz.Common
{
    using System;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Security;

    /// <summary>Values of the current request</summary>
    public static class DNTRequest
    {
        /// <summary>A query-string or form value, or "" when there is none</summary>
        public static string GetString(string name)
        {
            HttpRequest request = HttpContext.Current.Request;
            return request.QueryString[name] ?? request.Form[name] ?? "";
        }

        /// <summary>A query-string or form value as a number, or the default</summary>
        public static int GetInt(string name, int defaultValue)
        {
            return Utils.StrToInt(GetString(name), defaultValue);
        }

        /// <summary>The client's address</summary>
        public static string GetIP()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }
    }

    /// <summary>String helpers</summary>
    public static class Utils
    {
        /// <summary>The text as a number, or the default when it is none</summary>
        public static int StrToInt(string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, out value) ? value : defaultValue;
        }

        /// <summary>The text with HTML characters escaped</summary>
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }

        /// <summary>Lower-case hex MD5 of the text</summary>
        public static string MD5(string text)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(text, "MD5").ToLower();
        }

        /// <summary>The current time as the forum stores it</summary>
        public static string GetDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>Whether the text holds none of the characters SQL could be injected with</summary>
        public static bool IsSafeSqlString(string text)
        {
            return !Regex.IsMatch(text, @"[-;,/()\[\]{}%@*!']");
        }
    }
}
