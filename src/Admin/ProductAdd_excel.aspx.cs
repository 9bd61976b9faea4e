/*
 * Imports products in bulk from an uploaded .xls workbook. The upload handler saves the file under
 * ../Upload, reads Sheet1 through the Jet OLE DB provider into a DataSet and writes a progress-bar
 * page. It then calls InsertProduct once per row and streams a small script after each row that
 * moves the bar and adds a log line. InsertProduct repeats the license check for every row, maps
 * fixed column positions onto ProductDB.AddProduct and returns the new ID, or 0 when parsing or
 * the insert throws. The first 0 stops the import.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// ProductAdd_excel 的摘要说明。
    /// </summary>
    public class ProductAdd_excel : System.Web.UI.Page
    {   
        protected System.Web.UI.WebControls.Button btnUpload;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputFile excel1;

        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;


        #region private void Page_Load(object sender, System.EventArgs e)
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
            // Page_Load runs before btnUpload_Click, so the upload sees settings loaded on this
            // request.
            config = configDB.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
        }
        #endregion
        #region override void OnInit(EventArgs e)
        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);


        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// 处理数据库插入语句
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public int InsertProduct(DataSet ds,int index)
        {
            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
            MeltaRo.Utility.ProductDB productDB = new MeltaRo.Utility.ProductDB();

            // 验证软件
            MeltaRo.Utility.LicxDetails licx = configDB.ValidateLicense(Request.Url.ToString());
            // Unlicensed installs are capped at licx.ProductNum products already in the database;
            // at 50 of 50 the next row is refused. Response.End is called outside the try below,
            // so it stops the whole import, and rows inserted before it stay.
            if (!licx.Licensed)
            {
                int productCount = productDB.GetProductNum();
                if (productCount>=licx.ProductNum)
                {
                    Response.Write(WebUtils.ShowMsg("您使用的是免费版本，最多只能添加" + licx.ProductNum.ToString() + "个产品！如需添加更多的产品,请与我们联系！"));
                    Response.End();
                }
            }
            else
            {
                // Licensed installs compare now with ExpireDate instead; DateTime.Parse throws on
                // text it cannot read, and this is also outside the try.
                if (DateTime.Now > DateTime.Parse(licx.ExpireDate))
                {
                    Response.Write(WebUtils.ShowMsg("您的版本已过期，如需添加更多的产品,请与我们联系！"));
                    Response.End();
                }
            }

            bool isCommend,isHits,isNew,isHot,Stock,isPoint;

            #region 转义字符
            // Columns 10 to 15 are flags, true only when the cell text is exactly 是; blanks, other
            // words or extra spaces give false. Column 14 feeds isPoint and column 15 feeds Stock.
            if (ds.Tables[0].Rows[index][10].ToString() == "是")
                isCommend = true;
            else
                isCommend = false;

            if (ds.Tables[0].Rows[index][11].ToString() == "是")
                isHits = true;
            else
                isHits = false;

            if (ds.Tables[0].Rows[index][12].ToString() == "是")
                isNew = true;
            else
                isNew = false;

            if (ds.Tables[0].Rows[index][13].ToString() == "是")
                isHot = true;
            else
                isHot = false;

            if (ds.Tables[0].Rows[index][15].ToString() == "是")
                Stock = true;
            else
                Stock = false;

            if (ds.Tables[0].Rows[index][14].ToString() == "是")
                isPoint = true;
            else
                isPoint = false;
            #endregion

            int id = 0;

            try
            {
                // Sheet columns 5, 6 and 7 become decimals and 9, 20 and 16 become integers; the
                // literals and DateTime.Now fill arguments the sheet does not supply. An empty or
                // non-numeric cell in any of those six columns throws, the catch swallows it and
                // id stays 0.
                id = productDB.AddProduct(ds.Tables[0].Rows[index][0].ToString(), ds.Tables[0].Rows[index][17].ToString().Trim(), 
                    ds.Tables[0].Rows[index][1].ToString(), ds.Tables[0].Rows[index][2].ToString(), " ", 
                    ds.Tables[0].Rows[index][3].ToString(), ds.Tables[0].Rows[index][4].ToString().Trim(), decimal.Parse(ds.Tables[0].Rows[index][5].ToString().Trim()),
                    decimal.Parse(ds.Tables[0].Rows[index][6].ToString().Trim()), decimal.Parse(ds.Tables[0].Rows[index][7].ToString().Trim()), 0,                     
                    ds.Tables[0].Rows[index][19].ToString().Trim(), ds.Tables[0].Rows[index][18].ToString(), ds.Tables[0].Rows[index][8].ToString(), 
                    int.Parse(ds.Tables[0].Rows[index][9].ToString()), int.Parse(ds.Tables[0].Rows[index][20].ToString().Trim()), isCommend,
                    isHits,isNew,isHot, DateTime.Now, 1, false, Stock, isPoint, " ", " ", int.Parse(ds.Tables[0].Rows[index][16].ToString().Trim()));
            }
            catch
            {
            }
            return id;
        }

        /// <summary>
        /// 得到百分比方法
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public int GetPercentage(int currentValue, int maxValue)
        {
            // This adds 1 on top of the i + 1 the caller already passes. With 4 rows, the first
            // row gives 2 and 200 / 4 = 50; the fourth gives 5 and 500 / 4 = 125, which is clamped
            // to 100.
            currentValue += 1;

            int percentage = (currentValue * 100) / maxValue;
            // Integer division truncates, and the result is held in the 1 to 100 range. maxValue
            // must be nonzero, and the caller only calls this inside a loop over at least one row.
            if (percentage <= 0)
                percentage = 1;
            if (percentage > 100)
                percentage = 100;
            return percentage;
        }

        private void btnUpload_Click(object sender, System.EventArgs e)
        {
            HttpPostedFile postedFile = excel1.PostedFile;
            // The name is today's date plus the member ID, so a second upload by the same member
            // on the same day writes over the earlier file.
            string filename = DateTime.Now.ToString("yyyy-MM-dd") + WebUtils.CurrentUser.MemberID.ToString();
            // An empty post does nothing and writes no message.
            if (postedFile.ContentLength > 0)
            {
                // The extension is lowercased, so .XLS is accepted; any other extension, .xlsx
                // included, only gets the alert.
                string ext = System.IO.Path.GetExtension(postedFile.FileName).ToLower();
                string fullname = filename + ext;
                if (ext == ".xls")
                {
                    //保存文件至服务器  
                    postedFile.SaveAs(Server.MapPath("../Upload/" + fullname));
                    //连接数据库的语句 
                    string connstring = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + Server.MapPath("../Upload/" + fullname) + ";Extended Properties=Excel 8.0";
                    System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(connstring);
                    // By default the Jet Excel driver treats the first sheet row as column
                    // headers, so row index 0 here is the second row of Sheet1.
                    System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter("Select * from [Sheet1$]", conn);
                    DataSet myset = new DataSet();
                    // Fill opens and closes the connection itself. The table is named Book1, but
                    // all later reads use Tables[0].
                    da.Fill(myset, "Book1");
                    Label1.Text = fullname;

                    int id = 1;//用于操作结果

                    //初始化进度条
                    string dir = System.IO.Path.Combine(Server.MapPath("."), "progressbar.htm");
                    // The template is written first because the per-row scripts call setPgb and
                    // addLog on pgbMain and logMain, which must already exist on the page.
                    System.IO.StreamReader reader = new System.IO.StreamReader(dir);
                    string pgbT = reader.ReadToEnd();
                    Response.Write(pgbT);
                    // Flushing sends the output now rather than at the end of the request, so the
                    // bar advances while rows are inserted.
                    Response.Flush();
                    Random rand = new Random();
                    //循环
                    int bound = myset.Tables[0].Rows.Count;
                    for (int i = 0; i < myset.Tables[0].Rows.Count; i++)
                    {
                         id=InsertProduct(myset, i);
                        // The import stops at the first failed row, and rows before it remain
                        // inserted. The message counts from 1, so index 0 is reported as item 1.
                        if (id == 0)
                        {
                            Response.Write(WebUtils.ShowMsg("第" + (i + 1).ToString() + "个商品导入失败，已停止导入"));
                            return;
                        }

                        int pctWidth = GetPercentage(i + 1, bound);
                        string pgvScript = "<script>";
                        pgvScript += "setPgb('pgbMain', '" + pctWidth + "'); ";
                        pgvScript += "addLog('logMain', '<br/>执行步骤 #" + (i + 1).ToString() + " ');";
                        pgvScript += "</script>";
                        Response.Write(pgvScript);
                        Response.Flush();

                    }
                    Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
                    Response.Flush();
                    // After the loop, id holds the last inserted ID, so success and the redirect
                    // are shown unless that ID is exactly 1. An empty sheet leaves id at its
                    // starting 1 and shows neither.
                    if (id != 1)
                    {
                        Response.Write(WebUtils.ShowMsg("上传成功！"));
                        Response.Write(WebUtils.Redirect("ProductAdd_excel.aspx"));

                    }
                }
                else
                    Response.Write("<script>alert('请选择一个execl文件！')</script>");
            }
        }
    }
}
