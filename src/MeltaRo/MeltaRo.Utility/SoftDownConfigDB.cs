using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Settings of the software-download section; every field but SiteName is a comma-separated list
    /// </summary>
    public class SoftDownConfigDetails
    {
        /// <summary>
        /// Name of the download section
        /// </summary>
        public string SiteName;
        /// <summary>
        /// Licence types offered
        /// </summary>
        public string LicenceType;
        /// <summary>
        /// Languages offered
        /// </summary>
        public string SoftwareLanguage;
        /// <summary>
        /// Software types offered
        /// </summary>
        public string SoftwareType;
        /// <summary>
        /// Operating systems offered
        /// </summary>
        public string System;
        /// <summary>
        /// Operating systems ticked for new software
        /// </summary>
        public string DefaultSystem;
    }

    /// <summary>
    /// The one settings row of the software-download section
    /// </summary>
    public class SoftDownConfigDB
    {
        /// <summary>
        /// Gets the settings
        /// </summary>
        public SoftDownConfigDetails GetSoftDownConfig()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT SiteName,LicenceType,SoftwareLanguage,SoftwareType,[System],DefaultSystem FROM SoftDownConfig WHERE SoftDownConfigID = 1", myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            SoftDownConfigDetails result = new SoftDownConfigDetails();
            if (myReader.Read())
            {
                result.SiteName = myReader.GetString(0);
                result.LicenceType = myReader.GetString(1);
                result.SoftwareLanguage = myReader.GetString(2);
                result.SoftwareType = myReader.GetString(3);
                result.System = myReader.GetString(4);
                result.DefaultSystem = myReader.GetString(5);
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        public void UpdateSoftDownConfig(string siteName, string licenceType, string softwareLanguage, string softwareType, string system, string defaultSystem)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE SoftDownConfig SET SiteName = ?,LicenceType = ?,SoftwareLanguage = ?,SoftwareType = ?,[System] = ?,DefaultSystem = ? WHERE SoftDownConfigID = 1", myConnection);
            myCommand.Parameters.AddWithValue("@SiteName", siteName);
            myCommand.Parameters.AddWithValue("@LicenceType", licenceType);
            myCommand.Parameters.AddWithValue("@SoftwareLanguage", softwareLanguage);
            myCommand.Parameters.AddWithValue("@SoftwareType", softwareType);
            myCommand.Parameters.AddWithValue("@System", system);
            myCommand.Parameters.AddWithValue("@DefaultSystem", defaultSystem);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
    }
}
