using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Currency Details
    /// </summary>
    public class CurrencyDetails
    {
        /// <summary>
        /// Currency ID
        /// </summary>
        public int CurrencyID;
        /// <summary>
        /// currency name
        /// </summary>
        public string Name;
        /// <summary>
        /// currency code
        /// </summary>
        public string Code;
        /// <summary>
        /// Currency sign
        /// </summary>
        public string Sign;
        /// <summary>
        /// conversion rate
        /// </summary>
        public decimal Rate;
        /// <summary>
        /// Is it benchmark currency 
        /// </summary>
        public bool IsDefault;
    }
}
