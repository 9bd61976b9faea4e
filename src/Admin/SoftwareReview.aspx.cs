using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Has no controls or state of its own and only an empty Load handler.
    /// </summary>
    public class SoftwareReview : System.Web.UI.Page
    {
        #region event handlers

        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run here, before Load, for Page_Load to be attached.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
