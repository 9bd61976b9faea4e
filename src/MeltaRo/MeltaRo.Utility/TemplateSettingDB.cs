using System;
using System.Configuration;
using System.Data.OleDb;
using System.IO;
using System.Xml;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Settings of the current template, from the template node of its Template/{folder}/settings.xml
    /// </summary>
    public class TemplateSettings
    {
        /// <summary>
        /// Template name
        /// </summary>
        public string Name = "";
        /// <summary>
        /// Description
        /// </summary>
        public string Description = "";
        /// <summary>
        /// Preview image, in the template folder or a full URL
        /// </summary>
        public string Image = "";
    }

    /// <summary>
    /// The current template (Config.TemplateFolder)
    /// </summary>
    public class TemplateSettingDB
    {
        /// <summary>
        /// Gets the current template's folder under Template/
        /// </summary>
        public string GetCurrentTemplateFolder()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT TemplateFolder FROM Config WHERE ConfigID = 1", myConnection);
            myConnection.Open();
            string folder = myCommand.ExecuteScalar().ToString();
            myConnection.Close();
            return folder;
        }

        /// <summary>
        /// Reads the current template's settings.xml (empty settings when it is missing)
        /// </summary>
        public TemplateSettings GetTemplateSettings()
        {
            TemplateSettings settings = new TemplateSettings();
            string xmlPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + GetCurrentTemplateFolder() + "/settings.xml";
            if (!File.Exists(xmlPath))
                return settings;
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            foreach (XmlNode node in doc.ChildNodes[1].ChildNodes)
            {
                if (node.Name.ToLower() == "template")
                {
                    settings.Name = node.Attributes["name"].Value;
                    settings.Description = node.Attributes["description"].Value;
                    settings.Image = node.Attributes["image"].Value;
                    break;
                }
            }
            return settings;
        }
    }
}
