// Stand-in for FreeTextBoxControls.FreeTextBox, the FreeTextBox rich-text editor control (outside code no
// package registry serves). This small replacement edits its Text as HTML source in a textarea and keeps it
// across postbacks; the toolbar and the image gallery are not rebuilt (their settings are kept, unused).
namespace FreeTextBoxControls
{
    using System.Collections.Specialized;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>An HTML editor: a textarea holding the HTML source</summary>
    public class FreeTextBox : WebControl, IPostBackDataHandler
    {
        public FreeTextBox() : base(HtmlTextWriterTag.Textarea) { }

        /// <summary>The HTML being edited</summary>
        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>The editor's toolbar buttons (kept, no toolbar is drawn)</summary>
        public string ToolbarLayout { get; set; }

        /// <summary>The folder of the image gallery (kept, no gallery is offered)</summary>
        public string ImageGalleryPath { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Rows, "15");
            writer.AddAttribute(HtmlTextWriterAttribute.Cols, "80");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Text)
                return false;
            Text = posted;
            return true;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
