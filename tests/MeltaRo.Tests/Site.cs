using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// the tests share one database file and one site: they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeltaRo.Tests
{
    /// <summary>Starts the site through run.sh on a free loopback port over a fresh database, and stops it.</summary>
    public sealed class SiteFixture : IDisposable
    {
        private readonly Process process;
        public readonly string BaseUrl;
        /// <summary>The stand-in for the outside servers (stubs/Outside), as run.sh prints it.</summary>
        public string OutsideUrl;

        public SiteFixture()
        {
            // Port 0 lets the system choose a free loopback port. It is released at once so run.sh
            // can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            process = Process.Start(new ProcessStartInfo("bash", "run.sh " + port + " fresh")
            {
                WorkingDirectory = Db.RepoRoot,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // OutsideUrl is only set once run.sh prints its "outside servers:" line. Start-up
            // waits for it.
            process.OutputDataReceived += (s, e) =>
            {
                var m = e.Data == null ? Match.Empty : Regex.Match(e.Data, "^outside servers: (http://\\S+)");
                if (m.Success) OutsideUrl = m.Groups[1].Value;
            };
            // Both pipes are read, even though stderr is thrown away. An unread redirected pipe
            // can fill and block run.sh.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var deadline = DateTime.Now.AddMinutes(3);
            while (true)
            {
                try
                {
                    // The site counts as ready only when the login page answers 200 and the
                    // outside URL has been printed.
                    using (var client = new HttpClient())
                        if (client.GetAsync(BaseUrl + "AdminLogin.aspx").Result.StatusCode == HttpStatusCode.OK && OutsideUrl != null) break;
                }
                catch (AggregateException) { }
                // Gives up when run.sh exits early or after three minutes.
                if (process.HasExited || DateTime.Now > deadline) throw new Exception("run.sh did not start the site");
                Thread.Sleep(500);
            }
        }

        public Browser NewBrowser() { return new Browser(BaseUrl); }

        public void Dispose()
        {
            // Sends the default signal to the bash process running run.sh, then waits up to 30 s
            // for it to end.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit(30000);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>A visitor with cookies, who carries a WebForms postback (__VIEWSTATE, __EVENTVALIDATION).</summary>
    public sealed class Browser
    {
        private readonly HttpClient client;
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly string baseUrl;
        public string Html = "";
        public Uri Url;

        public Browser(string baseUrl)
        {
            this.baseUrl = baseUrl;
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies });
        }

        /// <summary>Fetches the captcha picture and reads its code: at each position the digit that, drawn as LoginCode.aspx
        /// draws the code, best matches the picture's dark-blue pixels (its noise lines are silver).</summary>
        public string LoginCode()
        {
            var picture = Ink(new Bitmap(new MemoryStream(client.GetByteArrayAsync(baseUrl + "LoginCode.aspx").Result)), null);
            string code = "";
            // The code is read one digit at a time. Each candidate is drawn after the digits
            // already found, padded with '0' to four characters like the picture.
            for (int i = 0; i < 4; i++)
            {
                int best = 0, fewest = int.MaxValue;
                for (int d = 0; d < 10; d++)
                {
                    // Must be the same size as the LoginCode.aspx picture. Pixels are compared
                    // index by index over the drawn image.
                    var drawn = Ink(new Bitmap(60, 22), (code + d).PadRight(4, '0'));
                    int wrong = 0;
                    for (int p = 0; p < drawn.Length; p++) if (drawn[p] != picture[p]) wrong++;
                    if (wrong < fewest) { fewest = wrong; best = d; }
                }
                code += best;
            }
            return code;
        }

        /// <summary>The dark-blue pixels of the image, after drawing the text (when given) on it as LoginCode.aspx does.</summary>
        private static bool[] Ink(Bitmap image, string text)
        {
            using (image)
            {
                if (text != null)
                    using (var g = Graphics.FromImage(image))
                    using (var font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
                    {
                        // A white background makes the drawn text blend like the server's picture.
                        g.Clear(Color.White);
                        g.DrawString(text, font, Brushes.DarkBlue, 4, 2);
                    }
                var ink = new bool[image.Width * image.Height];
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                    {
                        var c = image.GetPixel(x, y);
                        // DarkBlue (0,0,139) gives 139 and counts as ink. Silver (192,192,192) and
                        // white give 0, so the noise lines drop out. The index is column-major,
                        // the same for both images.
                        ink[x * image.Height + y] = c.B - c.R > 60;
                    }
                return ink;
            }
        }

        /// <summary>Logs in as the administrator admin/admin, reading the captcha.</summary>
        public Browser AdminLogin()
        {
            // btnLogin names the clicked button so the page runs its login handler.
            Post("AdminLogin.aspx", new Dictionary<string, string> { { "txtName", "admin" }, { "txtPass", "admin" }, { "logincode", LoginCode() }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } });
            return this;
        }

        /// <summary>Logs in as an administrator (Flag 1) holding only the given rights (Admin.Power, comma-separated),
        /// made on first use as a member of that name with the password admin.</summary>
        public Browser LimitedAdminLogin(string name, string power)
        {
            // The member is made only once. The Admin row is deleted and inserted again, so every
            // call replaces Power with the given rights.
            Db.SiteSql("INSERT INTO Member ([Name], [Password], Email) SELECT '" + name + "', '7a57a5a743894a0e', '" + name + "@meltaro.example' WHERE NOT EXISTS (SELECT 1 FROM Member WHERE [Name] = '" + name + "');" +
                "DELETE FROM Admin WHERE MemberID = (SELECT MemberID FROM Member WHERE [Name] = '" + name + "');" +
                "INSERT INTO Admin (MemberID, Flag, Power) SELECT MemberID, 1, '" + power + "' FROM Member WHERE [Name] = '" + name + "';");
            Post("AdminLogin.aspx", new Dictionary<string, string> { { "txtName", name }, { "txtPass", "admin" }, { "logincode", LoginCode() }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } });
            return this;
        }

        /// <summary>Logs in as a member at /Login.aspx.</summary>
        public Browser Login(string name, string password)
        {
            Post("Login.aspx", new Dictionary<string, string> { { "txtName", name }, { "txtPass", password }, { "logincode", LoginCode() }, { "ddlKeepLogin", "0" }, { "btnLogin", "登录" } });
            return this;
        }

        /// <summary>The newest mail the SMTP sink received: its headers, then its body (base64 decoded).</summary>
        public static string LastMail()
        {
            var folder = new DirectoryInfo(Path.Combine(Db.RepoRoot, "src/App_Data/Mail"));
            if (!folder.Exists) return "";
            FileInfo last = null;
            // Picks the greatest file name by ordinal order.
            foreach (var f in folder.GetFiles("*.eml")) if (last == null || string.CompareOrdinal(f.Name, last.Name) > 0) last = f;
            if (last == null) return "";
            string mail = File.ReadAllText(last.FullName);
            // Headers end at the first blank line. The body is decoded only when the headers
            // declare base64.
            int body = mail.IndexOf("\r\n\r\n");
            if (body < 0 || !mail.Substring(0, body).Contains("Content-Transfer-Encoding: base64")) return mail;
            return mail.Substring(0, body) + "\r\n\r\n" + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(body + 4)));
        }

        public string Get(string path)
        {
            return Read(client.GetAsync(baseUrl + path).Result);
        }

        /// <summary>Opens the page, then posts its hidden fields with the given fields back to it
        /// (as multipart/form-data when files are given: input name → (file name, content)).</summary>
        public string Post(string path, IDictionary<string, string> fields, IDictionary<string, Tuple<string, byte[]>> files = null)
        {
            // The GET fills Html with this page's __VIEWSTATE and __EVENTVALIDATION for the
            // postback.
            Get(path);
            return PostBack(path, fields, files);
        }

        /// <summary>Posts the hidden fields of the page last shown with the given fields to path (a further postback, e.g. Update after Edit).</summary>
        public string PostBack(string path, IDictionary<string, string> fields, IDictionary<string, Tuple<string, byte[]>> files = null)
        {
            var form = new Dictionary<string, string>();
            // Matches hidden inputs only when written as type, name, id, value, in that order.
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // Given fields override hidden ones of the same name.
            foreach (var f in fields) form[f.Key] = f.Value;
            return Read(client.PostAsync(baseUrl + path, Content(form, files)).Result);
        }

        /// <summary>The fields as the page's form sends them: multipart where the form says so (or files are given),
        /// with the given files and every other file input left empty.</summary>
        private HttpContent Content(Dictionary<string, string> form, IDictionary<string, Tuple<string, byte[]>> files)
        {
            if (files == null && !Html.Contains("enctype=\"multipart/form-data\"")) return new FormUrlEncodedContent(form);
            files = files ?? new Dictionary<string, Tuple<string, byte[]>>();
            var content = new MultipartFormDataContent();
            foreach (var f in form) content.Add(Part(f.Key, null, System.Text.Encoding.UTF8.GetBytes(f.Value)));
            foreach (var f in files) content.Add(Part(f.Key, f.Value.Item1, f.Value.Item2));
            // File inputs with no given file are sent as empty parts with an empty file name, as a
            // browser sends an unchosen file.
            foreach (Match m in Regex.Matches(Html, "<input name=\"([^\"]+)\"[^>]* type=\"file\""))
                if (!files.ContainsKey(m.Groups[1].Value)) content.Add(Part(m.Groups[1].Value, "", new byte[0]));
            return content;
        }

        private static HttpContent Part(string name, string fileName, byte[] data)
        {
            var part = new ByteArrayContent(data);
            part.Headers.Add("Content-Disposition", "form-data; name=\"" + name + "\"" + (fileName == null ? "" : "; filename=\"" + fileName + "\""));
            return part;
        }

        private string Read(HttpResponseMessage response)
        {
            // Redirects are followed, so this is the address of the page finally shown.
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }
    }

    /// <summary>A fresh database made from the schema, at the path the test's App.config names.</summary>
    public static class Db
    {
        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "MeltaRo.csproj"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>Runs SQL on the site's database (src/App_Data/MeltaRo.db) with sqlite3; answers what it prints.</summary>
        public static string SiteSql(string sql)
        {
            // .timeout makes sqlite3 wait up to 10 s for the lock held by the running site instead
            // of failing at once.
            var p = Process.Start(new ProcessStartInfo("sqlite3", "-cmd \".timeout 10000\" \"" + Path.Combine(RepoRoot, "src/App_Data/MeltaRo.db") + "\"")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            p.StandardInput.Write(sql);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        public static void Fresh()
        {
            // MDBpath in App.config is relative to the test output folder.
            string db = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationManager.AppSettings["MDBpath"];
            // File.Delete does nothing when the file is absent.
            File.Delete(db);
            var p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + db + "\"") { UseShellExecute = false, RedirectStandardInput = true });
            p.StandardInput.Write(File.ReadAllText(Path.Combine(RepoRoot, "src/App_Data/MeltaRo.sql")));
            p.StandardInput.Close();
            p.WaitForExit();
        }
    }
}
