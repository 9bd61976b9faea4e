/*
 * Provides an admin page that backs up or restores the site database to a file path the user
 * types. On every request, Page_Load reads the system configuration and the challenge values. On
 * the first load it also suggests a dated file name. Backup either runs the Pr_BackupDataBase
 * stored procedure or copies the Access file, depending on the DbType app setting. Restore passes
 * the resolved path to AccessOperator.DbRestore. Both handlers resolve the path with the same
 * rule, which depends on whether config.Path is empty.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;

using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// SystemBackup 的摘要说明。
    /// </summary>
    /// 
    public class SystemBackup : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtFilePath;
        protected System.Web.UI.WebControls.Button btnBackupDB;
        protected System.Web.UI.WebControls.Button btnRestoreDB;
        protected System.Web.UI.WebControls.Button btnCompress;
        /// <summary>
        /// Reloaded in Page_Load on every request, postbacks included, so the click handlers read
        /// the current config.Path from it.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Set on every request from the challenge helper and the stored configuration.
        /// </summary>
        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB=new ConfigDB();
            config = configDB.GetSystemConfig();
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
            if (!IsPostBack)
            {
                // Suggests config.Path + "db/backup" + yyyyMMdd + ".cs"; a non-empty config.Path
                // drops the "db/" part, so a config.Path of "shop/" gives
                // "shop/backupyyyyMMdd.cs". This runs only on the first load, so a name the user
                // edits survives the postback.
                txtFilePath.Text = config.Path+"db/backup" + System.DateTime.Now.ToString("yyyyMMdd") + ".cs";
                if (config.Path != "")
                    txtFilePath.Text = config.Path + "backup" + System.DateTime.Now.ToString("yyyyMMdd") + ".cs";
            }
        }


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so that Page_Load is attached before the
            // Load event fires.
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnBackupDB.Click += new System.EventHandler(this.btnBackupDB_Click);
            this.btnRestoreDB.Click += new System.EventHandler(this.btnRestoreDB_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btnBackupDB_Click(object sender, System.EventArgs e)
        {
            if (txtFilePath.Text == "")
            {
                Response.Write(WebUtils.ShowMsg("备份路径必须填写"));
            }
            else
            {
                // The typed text is appended after the VirtualDir app setting. When config.Path is
                // set, VirtualDir is skipped and the text is appended to the application base
                // directory.
                string Path = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + txtFilePath.Text;
                if (config.Path != "")
                    Path = AppDomain.CurrentDomain.BaseDirectory + txtFilePath.Text;
                // An existing file is never overwritten; the user must choose another name.
                if (File.Exists(Path))
                {
                    Response.Write(WebUtils.ShowMsg("该文件已经存在，请输入别的文件名"));
                }
                else
                {
                    // DbType is matched after trimming and lowercasing. A value other than
                    // "sqlserver" or "access" does nothing and writes no message.
                    if (ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == "sqlserver")
                    {
                        // The SQL Server branch resolves the target from the parent of the current
                        // request's folder plus the typed text, not from Path. The existence check
                        // above was made on Path.
                        string mdbName = System.Web.HttpContext.Current.Server.MapPath("../") + txtFilePath.Text;
                        string dbName = ConfigurationSettings.AppSettings["DbName"].Trim();


                        OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
                        OleDbCommand myCommand = new OleDbCommand("Pr_BackupDataBase", cnn);

                        // 设置命令为存储过程
                        myCommand.CommandType = CommandType.StoredProcedure;
                        // 增加参数
                        OleDbParameter param;
                        // OleDb binds stored-procedure parameters by position, so these three must
                        // stay in the order the procedure declares them.
                        param = new OleDbParameter("@dbname", OleDbType.VarChar, 255);
                        param.Value = dbName;
                        myCommand.Parameters.Add(param);
                        param = new OleDbParameter("@path", OleDbType.VarChar, 255);
                        param.Value = mdbName;
                        myCommand.Parameters.Add(param);
                        param = new OleDbParameter("@flag", OleDbType.VarChar, 20);
                        param.Direction = ParameterDirection.Output;
                        myCommand.Parameters.Add(param);

                        //打开数据库
                        myCommand.Connection.Open();
                        myCommand.ExecuteNonQuery();
                        Response.Write("<font color=red>数据库备份成功，请到相应位置下载</font>");

                        //关闭连接
                        myCommand.Connection.Close();
                    }
                    else if (ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == "access")
                    {
                        // Copies the database file named by the MDBpath app setting into Path,
                        // which was just checked not to exist.
                        File.Copy(AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["MDBpath"], Path);
						Response.Write("<font color=red>数据库备份成功，请到相应位置下载</font>");
                    }
                }
            }
        }

        private void btnRestoreDB_Click(object sender, System.EventArgs e)
        {
            if (txtFilePath.Text == "")
            {
                Response.Write(WebUtils.ShowMsg("备份路径必须填写"));
            }
            else
            {
                AccessOperator dbop = new AccessOperator();
                // Same path rule as the backup. There is no existence check here; the boolean from
                // DbRestore alone picks the message.
                string Path = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + txtFilePath.Text;
                if (config.Path != "")
                    Path = AppDomain.CurrentDomain.BaseDirectory + txtFilePath.Text;
                if (dbop.DbRestore(Path))
                {
                    Response.Write("succ");
                }
                else
                    Response.Write("备份数据库出现错误");
            }
        }
    }
}
