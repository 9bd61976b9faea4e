/*
 * Loads a per-culture XML resource document and looks up display strings in it by name. The
 * culture comes from the session's cultureName value, falling back to zh-cn, and the loaded
 * document is stored in a hashtable keyed by the culture name. PrepareResource must run before
 * GetString for the same culture, because GetString only reads the stored document and never loads
 * one.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;
    using System.Xml.Xsl;
    using System.Security.Cryptography;
    using System.Globalization;
    using Discuz.Forum;

    public class ResourceHelper2
    {
        private Hashtable _ResourceXmlDocs = null;
        private readonly string ROOT_PATH = "Languages/";
        /// <summary>
        /// Captured once from the current HTTP context when the instance is created, so later reads
        /// use that request's session.
        /// </summary>
        System.Web.SessionState.HttpSessionState session = HttpContext.Current.Session;


        public ResourceHelper2(System.Web.UI.Page page)
        {
          
        }
        protected CultureInfo CurrentCulture
        {
            get
            {
               if ( (session["cultureName"] !=null)  )
                        return CultureInfo.CreateSpecificCulture(session["cultureName"].ToString());
                    return CultureInfo.CreateSpecificCulture("zh-cn");
            }
           
        }

        public void PrepareResource()
        {
            if (_ResourceXmlDocs == null)
                _ResourceXmlDocs = new Hashtable();

            // The path is the application base directory, then the ShopFolder setting, then
            // Languages/, the culture name and Resources.xml; when that file is missing the zh-cn
            // folder is used.
            string file = AppDomain.CurrentDomain.BaseDirectory 
                + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + ROOT_PATH + CurrentCulture.Name + "/Resources.xml";
            if(!System.IO.File.Exists(file))
                file = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + ROOT_PATH +"zh-cn/Resources.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Hashtable.Add rejects a key that is already present, so a second call for the same
            // culture on one instance throws.
            _ResourceXmlDocs.Add(CurrentCulture.Name, doc);
        }

        public string GetString(string name)
        {
           
            string strReturn = "";          

            XmlDocument doc = _ResourceXmlDocs[CurrentCulture.Name] as XmlDocument;
            // The document's second top-level node is taken as the root, which holds when the file
            // starts with an XML declaration; each non-comment child must carry a name attribute.
            XmlNode n = doc.ChildNodes[1];
            foreach(XmlNode node in n.ChildNodes)
            {
                if (node.NodeType == System.Xml.XmlNodeType.Comment)
                    continue;
                if (node.Attributes["name"].Value.ToLower()== name.ToLower() )
                {
                           
                    string innerTxt = node.InnerText;
                    // Runs of line breaks, then runs of tabs, each become one space, so a line
                    // break followed by a tab between a and b leaves a, two spaces, b.
                    innerTxt = System.Text.RegularExpressions.Regex.Replace(innerTxt, @"[\r\n]+", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    innerTxt = System.Text.RegularExpressions.Regex.Replace(innerTxt, @"[\t]+", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    strReturn = innerTxt;
                    break;
                }
            }
           
            // A missing name, or an entry whose text is empty, returns the root element's name
            // instead of an empty string.
            if(strReturn=="")
                strReturn = doc.ChildNodes[1].Name;
            return strReturn;
        }
    }
}
