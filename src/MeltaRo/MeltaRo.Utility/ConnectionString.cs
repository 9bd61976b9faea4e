/*
 * Builds the OleDb connection string from the DbType setting: SQL Server through SQLOLEDB, an
 * Access file under the application directory, or a per-site Access file picked from the request's
 * host name.
 */
using System;
using System.Web;

namespace MeltaRo.Utility
{
    /// Connection String Configuration
    public class ConnectionString
    {
        public static string GetConnectionString()
        {
            string result = "";


            // An unrecognized DbType falls through to default and returns an empty string. A
            // missing DbType key makes Trim throw.
            switch (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim().ToLower())
            {
                case "sqlserver":      result = "PROVIDER=SQLOLEDB;" + System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"];
                    break;
                case "access" :        result = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory
                         + System.Configuration.ConfigurationSettings.AppSettings["MDBpath"];
                    break;
                case "onlinemall" : string url = System.Web.HttpContext.Current.Request.Url.ToString();
                                string createvir = url.ToLower().Replace("http://", "").Replace("https://", "");

                                string[] virarray = createvir.Split('.');

                                string vir = virarray[0];

                                result = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="      //路径
                                     + AppDomain.CurrentDomain.BaseDirectory + "member/files/" + vir + "/db/MeltaRoData.cs";
                    break;
                default: break;
            }

            return result;
        }

        /// <summary>
        /// Connection string for storing sites
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString1()
        {
            // Always uses SQLOLEDB with the SQLConnString1 setting, whatever DbType says.
            return "PROVIDER=SQLOLEDB;" + System.Configuration.ConfigurationSettings.AppSettings["SQLConnString1"];
        }

        /// <summary>
        /// Connection string for storing sites
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString2()
        {
            // Always uses a Jet Access file at the base directory plus the MDBpath1 setting.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
                + AppDomain.CurrentDomain.BaseDirectory
                + System.Configuration.ConfigurationSettings.AppSettings["MDBpath1"];
        }
    }
}
