/*
 * Generates a verification code for each request, stores it in the session under "LoginCode", and
 * answers with a 60×22 PNG showing the code. The image has ten random silver lines and a gray
 * border. OnInit calls InitializeComponent, which hooks Page_Load to the Load event.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// Draws the login verification code as an image and keeps it in the session (LoginCode),
    /// which AdminLogin and Login compare with the typed code
    /// </summary>
    public class LoginCode : System.Web.UI.Page
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            string code = WebUtils.Rndnum(4);
            // The code is stored before drawing, and each image request overwrites it, so only the
            // most recently loaded image matches.
            Session["LoginCode"] = code;

            Random random = new Random();
            using (Bitmap image = new Bitmap(60, 22))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                // Next(60) gives 0–59 and Next(22) gives 0–21, so every line stays inside the
                // canvas.
                for (int i = 0; i < 10; i++)
                    g.DrawLine(Pens.Silver, random.Next(60), random.Next(22), random.Next(60), random.Next(22));
                g.DrawString(code, font, Brushes.DarkBlue, 4, 2);
                // The width and height are 59 and 21 because DrawRectangle covers one pixel more
                // than its size, so the border ends on the last column and row.
                g.DrawRectangle(Pens.Gray, 0, 0, 59, 21);
                image.Save(ms, ImageFormat.Png);
                // ClearContent drops any buffered output, so the body holds only the PNG bytes.
                Response.ClearContent();
                Response.ContentType = "image/png";
                Response.BinaryWrite(ms.ToArray());
            }
            // Ends the request so no page markup follows the image bytes.
            Response.End();
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
