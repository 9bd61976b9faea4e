using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Configuration manager
    /// </summary>
    public class ConfigDB
    {
        #region Database operation related methods
        /// <summary>
        /// Whether to activate legal control (without U-KEY hardware required)
        /// </summary>
        /// <returns>true for activation</returns>
        public bool IsUKeyEnabled()
        {
            string SQLString = "SELECT uKeyEnabled FROM Config WHERE ConfigID = 1";

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(SQLString, myConnection);

            myConnection.Open(); //Open database connection
            // The column is parsed as an integer and any value above zero counts as enabled. A
            // missing row makes ExecuteScalar return null, and the ToString call then throws.
            int ukey = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close(); //Close connection
            return ukey > 0;
        }

        /// <summary>
        /// Get U-KEY code
        /// </summary>
        /// <returns>encrypted string code</returns>
        public string GetUKeyCode()
        {
            MeltaRoMD5 xp = new MeltaRoMD5();

            string SQLString = "SELECT [UKeyCode] FROM Config WHERE ConfigID = 1";

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(SQLString, myConnection);

            myConnection.Open(); //Open database connection
            // The code is stored encrypted and is decrypted with LicxDecrypt before it is
            // returned, giving the same text that GetConfigDetails puts in UKeyCode.
            string code = xp.LicxDecrypt(myCommand.ExecuteScalar().ToString());
            myConnection.Close(); //Close connection
            return code;
        }

        /// <summary>
        /// Update order number rule
        /// </summary>
        /// <param name="configID">Configuration ID always takes 1</param>
        /// <param name="numberRule">Order number format</param>
        /// <param name="timeFormat">Time format</param>
        /// <param name="orderNumber">unit</param>
        public void UpdateOrderNumberRule(int configID, string numberRule, string timeFormat, int orderNumber)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());

            // Single quotes are doubled because both values are pasted inside a quoted SQL
            // literal. The rule is stored as one string of three pipe-separated parts: numberRule
            // "SN", timeFormat "yyyyMMdd" and orderNumber 4 become "SN|yyyyMMdd|4", which is what
            // GetOrderNumberRule returns.
            numberRule = numberRule.Replace("'", "''");
            timeFormat = timeFormat.Replace("'", "''");
            string ruleStr = numberRule + "|" + timeFormat + "|" + orderNumber.ToString();

            string myString = "UPDATE Config SET	OrderNumberRule = '" + ruleStr + "' WHERE ConfigID =" + configID;

            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            // Errors from Open or the update are caught and discarded, so the caller cannot tell
            // whether the rule was saved. The connection is closed in finally either way, and the
            // cached ShopConfig entry is left in place.
            try
            {
                myConnection.Open(); //Open database connection

                myCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
            finally
            {
                myConnection.Close(); //Close connection
            }
        }

        /// <summary>
        /// Get the default language
        /// </summary>
        /// <returns>default language</returns>
        public string GetDefaultLanguage()
        {
            string myString = "SELECT [Language] FROM Config WHERE ConfigID = 1";

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            myConnection.Open(); //Open database connection
            // Returns the Language column as stored and reads the database on every call, unlike
            // the cached GetSystemConfig. A missing row makes ToString throw on the null scalar.
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close(); //Close connection
            return result;
        }

        /// <summary>
        /// Is it suitable for members to view
        /// </summary>
        /// <returns>Whether to use members to view</returns>
        public bool GetMemberShowPrice()
        {
            string SQLString = "SELECT MemberShowPrice FROM Config WHERE ConfigID = 1";
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(SQLString, myConnection);

            myConnection.Open(); //Open database connection
            // The scalar is compared as text with "1", so any other stored value reads as false.
            bool result = myCommand.ExecuteScalar().ToString() == "1";   //Get column result
            myConnection.Close(); //Close connection
            return result;     //return result
        }
        /// <summary>
        /// obtain order code
        /// </summary>
        /// <param name="configID">configuration ID</param>
        /// <returns>rule</returns>
        public string GetOrderNumberRule(int configID)
        {
            // configID is an int, so only a number is concatenated into the query. A missing row
            // makes ExecuteScalar return null and ToString throw.
            string myString = "SELECT OrderNumberRule FROM Config WHERE ConfigID = " + configID;

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            myConnection.Open(); //Open database connection
            // The value is the pipe-joined rule written by UpdateOrderNumberRule and is returned
            // without splitting.
            string result = myCommand.ExecuteScalar().ToString();
            myConnection.Close(); //Close connection
            return result;
        }

        /// <summary>
        /// Get configuration (cached) 
        /// </summary>
        /// <returns>ConfigDetails returns a non-NULL value in any case</returns>
        public ConfigDetails GetSystemConfig()
        {
            // The cached object is the same instance for every request until it is evicted, so a
            // change to one of its fields is seen by all callers.
            if (System.Web.HttpContext.Current.Cache["ShopConfig"] != null)     //If there is a cache
                return (ConfigDetails)System.Web.HttpContext.Current.Cache["ShopConfig"];    //Get the configuration from Cache directly
            else
            {
                ConfigDetails result = GetConfigDetails(1);            //Get configuration from database
                // An absolute expiry of DateTime.MaxValue with a 30-minute sliding window means
                // the entry lives until 30 minutes pass with no access, or until an update method
                // removes "ShopConfig". Cache.Add does not replace an entry that another request
                // added first; in that case this request returns its own copy.
                System.Web.HttpContext.Current.Cache.Add("ShopConfig", result, null, DateTime.MaxValue, new TimeSpan(0, 0, 30, 0), System.Web.Caching.CacheItemPriority.Normal, null);    // Save the configuration to the Cache for 30 minutes
                return result;
            }
        }

        /// <summary>
        /// Loads the same way as GetSystemConfig, but each page string gets its own entry,
        /// "SystemConfig-" plus the page, all filled from ConfigID 1. The update methods here
        /// remove only "ShopConfig", so these entries keep their values until their own sliding
        /// window lapses.
        /// </summary>
        public ConfigDetails GetSystemConfig2(string page)
        {
            if (System.Web.HttpContext.Current.Cache["SystemConfig-" + page] != null)     //If there is a cache
                return (ConfigDetails)System.Web.HttpContext.Current.Cache["SystemConfig-" + page];    //Get the configuration from Cache directly
            else
            {
                ConfigDetails result = GetConfigDetails(1);            //Get configuration from database
                System.Web.HttpContext.Current.Cache.Add("SystemConfig-" + page, result, null, DateTime.MaxValue, new TimeSpan(0, 0, 30, 0), System.Web.Caching.CacheItemPriority.Normal, null);    // Save the configuration to the Cache for 30 minutes
                return result;
            }
        }

        /// <summary>
        /// Get configuration
        /// </summary>
        /// <param name="configID">Configuration ID</param>
        /// <returns>ConfigDetails returns a non-NULL value in any case</returns>
        public ConfigDetails GetConfigDetails(int configID)
        {
            MeltaRoMD5 xp = new MeltaRoMD5();
            // result starts with default field values. When no row matches, the method still
            // returns a non-null object with only Path filled in.
            ConfigDetails result = new ConfigDetails();
            // The reader ordinals below follow the order of this column list. Adding or moving a
            // column means renumbering every GetString, GetInt32 and GetValue call after it.
            string myString = "SELECT ConfigID,SiteName,SiteUrl,CompanyName,Linkman,Phone,Mobile,Email,Postalcode,Address,SiteLogo,SiteTitle,MetaDescription,MetaKeywords,Copyright,SmtpServer,SmtpAccount,SmtpPassword,SmtpMailbox,SmtpPort,SmtpValidate,SmtpCode,DateFormat,MarkUnit,ShopStop,ShopStopWords,UseCache,CacheTime,LinkAllowApply,LinkLogoWidth,LinkLogoHeight,UploadType,MaxFileSize,ProductPageSize,BulletinSizeInIndex,NewProductSizeInIndex,HotProductSizeInIndex,CommendProductSizeInIndex,DiscountProductSizeInIndex,[Language],TemplateFolder,StatsToolName,StatsCode,StatsLoginUrl,DefaultHeadAD,StorageAlert,AliPaySettings,Settings,html,SCode,PhoneMessage,uKeyEnabled,UKeyCode,WatermarkText,MemberShowPrice " +
            " FROM Config WHERE	ConfigID =" + configID;

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader();    //Get data read handle

            if (myReader.HasRows)                   //Judge data There is ready
            {
                // Only the first matching row is mapped. ConfigID is copied from the argument, not
                // from column 0.
                myReader.Read();                    //Read the first line data
                result.ConfigID = configID;
                // GetString and GetInt32 throw on a NULL column, so every column read this way
                // must hold a value of the expected type.
                result.SiteName = myReader.GetString(1);
                result.SiteUrl = myReader.GetString(2);
                result.CompanyName = myReader.GetString(3);
                result.Linkman = myReader.GetString(4);
                result.Phone = myReader.GetString(5);
                result.Mobile = myReader.GetString(6);
                result.Email = myReader.GetString(7);
                result.Postalcode = myReader.GetString(8);
                result.Address = myReader.GetString(9);
                result.SiteLogo = myReader.GetString(10);
                result.SiteTitle = myReader.GetString(11);
                result.MetaDescription = myReader.GetString(12);
                result.MetaKeywords = myReader.GetString(13);
                result.Copyright = myReader.GetString(14);
                result.SmtpServer = myReader.GetString(15);
                result.SmtpAccount = myReader.GetString(16);
                result.SmtpPassword = myReader.GetString(17);
                result.SmtpMailbox = myReader.GetString(18);
                result.SmtpPort = myReader.GetString(19);
                // Flag columns are read with GetValue and compared as text with "1", so any other
                // value, including NULL, gives false.
                result.SmtpValidate = myReader.GetValue(20).ToString() == "1";
                result.SmtpCode = myReader.GetString(21);
                result.DateFormat = myReader.GetString(22);
                result.MarkUnit = myReader.GetInt32(23);
                result.ShopStop = myReader.GetValue(24).ToString() == "1";
                result.ShopStopWords = myReader.GetString(25);
                result.UseCache = myReader.GetValue(26).ToString() == "1";
                result.CacheTime = myReader.GetInt32(27);
                result.LinkAllowApply = myReader.GetValue(28).ToString() == "1";
                result.LinkLogoWidth = myReader.GetInt32(29);
                result.LinkLogoHeight = myReader.GetInt32(30);
                result.UploadType = myReader.GetString(31);
                result.MaxFileSize = myReader.GetInt32(32);
                result.ProductPageSize = myReader.GetInt32(33);
                result.BulletinSizeInIndex = myReader.GetInt32(34);
                result.NewProductSizeInIndex = myReader.GetInt32(35);
                result.HotProductSizeInIndex = myReader.GetInt32(36);
                result.CommendProductSizeInIndex = myReader.GetInt32(37);
                result.DiscountProductSizeInIndex = myReader.GetInt32(38);
                result.Language = myReader.GetString(39);
                result.TemplateFolder = myReader.GetString(40);
                result.StatsToolName = myReader.GetString(41);
                result.StatsCode = myReader.GetString(42);
                result.StatsLoginUrl = myReader.GetString(43);
                result.DefaultHeadAD = myReader.GetString(44);
                result.StorageAlert = myReader.GetInt32(45);


                // AliPaySettings holds "open|image". For example, "1|pay.gif" opens payment with
                // button image "pay.gif". A value without a pipe gives fewer than two parts, so
                // payment stays closed with an empty image.
                string alipaysetting = myReader.GetString(46);
                string[] sourcesArray = alipaysetting.Split('|');
                if (sourcesArray.Length < 2)
                {
                    result.AliPayOpen = false;
                    result.AliPayButtonImage = "";
                }
                else
                {
                    // Only the exact text "1" opens payment, and parts after the second are
                    // ignored.
                    result.AliPayOpen = sourcesArray[0].ToString() == "1";
                    result.AliPayButtonImage = sourcesArray[1].ToString();
                }
                // Settings is kept as one pipe-separated string. ValidateLicense, GetCopyright,
                // UpdateLicense and UpdateCopyright pick its parts by position.
                result.Settings = myReader.GetString(47);
                result.html = myReader.GetString(48);
                result.SCode = myReader.GetString(49);
                result.PhoneMessage = myReader.GetString(50);
                result.uKeyEnabled = myReader.GetValue(51).ToString() == "1";
                // UKeyCode is stored encrypted and decrypted here, as in GetUKeyCode.
                result.UKeyCode = xp.LicxDecrypt(myReader.GetString(52));
                result.WatermarkText = myReader.GetString(53);
                result.MemberShowPrice = myReader.GetValue(54).ToString() == "1";
            }

            myConnection.Close();
            // Path comes from the WritePath application setting, not the database, and is set even
            // when no row was found. A missing key makes ToString throw.
            result.Path = System.Configuration.ConfigurationSettings.AppSettings["WritePath"].ToString();
            return result;
        }

        /// <summary>
        /// Update Alipay Settings
        /// </summary>
        /// <param name="newSetting">New Settings</param>
        /// <returns>1 on success, -1 on error</returns>
        public int UpdateAliPayConfig(string newSetting)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The value is bound as a positional OleDb parameter, so no quote doubling is needed,
            // and null is stored as an empty string.
            string myString = "Update Config Set AliPaySettings = ? WHERE ConfigID = 1";

            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);
            myCommand.Parameters.AddWithValue("@AliPaySettings", newSetting ?? "");

            int result = 0;
            try
            {
                myConnection.Open(); //Open connection
                // result is the affected row count: normally 1, and 0 when no row has ConfigID 1.
                result = myCommand.ExecuteNonQuery();  //Perform operations
            }
            catch (Exception)
            {
                // -1 marks any exception from Open or ExecuteNonQuery. The connection is still
                // closed in finally.
                result = -1;
            }
            finally
            {
                myConnection.Close(); //Close connection
            }
            // The cache entry is removed even when the update failed, so the next GetSystemConfig
            // reloads whatever the database holds.
            System.Web.HttpContext.Current.Cache.Remove("ShopConfig");       //Delete Cache
            return result;

        }

        /// <summary>
        /// Update configuration
        /// </summary>
        /// <param name="configID">Configuration ID</param>
        /// <param name="siteName">Site Name</param>
        /// <param name="siteUrl">Site Address</param>
        /// <param name="companyName">Company Name</param>
        /// <param name="linkman">Contact person</param>
        /// <param name="phone">Phone</param>
        /// <param name="mobile">Mobile Phone</param>
        /// <param name="email">Email</param>
        /// <param name="postalcode">Zip code</param>
        /// <param name="address">Address</param>
        /// <param name="defaultHeadAD">Default header banner ads</param>
        /// <param name="siteLogo">Site Logo</param>
        /// <param name="siteTitle"> page title</param>
        /// <param name="metaDescription">Meta Description</param>
        /// <param name="metaKeywords">Meta Keywords</param>
        /// <param name="copyright">Copyright</param>
        /// <param name="smtpServer">SMTP server address</param>
        /// <param name="smtpAccount">SMTP Account</param>
        /// <param name="smtpPassword">SMTP Password</param>
        /// <param name="smtpMailbox">SMTP mailbox</param>
        /// <param name="smtpPort"> SMTP Port</param>
        /// <param name="smtpValidate"> SMTP Verification</param>
        /// <param name="smtpCode">SMTP safety code</param>
        /// <param name="dateFormat">Date Format</param>
        /// <param name="markUnit">quote unit</param>
        /// <param name="shopStop">Whether to close the store</param>
        /// <param name="shopStopWords">Closed store prompt</param>
        /// <param name="useCache">Whether using page cache</param>
        /// <param name="cacheTime">Cache time</param>
        /// <param name="linkAllowApply">Whether to allow friendship link applications</param>
        /// <param name="linkLogoWidth">Friendship link LOGO width</param>
        /// <param name="linkLogoHeight">Friendship link LOGO height</param>
        /// <param name="uploadType">Upload permission</param>
        /// <param name="maxFileSize">Max Size</param>
        /// <param name="productPageSize">Commodity Quantity per page</param>
        /// <param name="bulletinSizeInIndex">Bulletin quantity of home page</param>
        /// <param name="newProductSizeInIndex">Number of new product quantity of home page</param>
        /// <param name="hotProductSizeInIndex">Number of hot products for home</param>
        /// <param name="commendProductSizeInIndex">Number of recommended item quantity of home page</param>
        /// <param name="discountProductSizeInIndex">Promotional item quantity of home page</param>
        /// <param name="language">Language</param>
        /// <param name="templateFolder">template</param>
        /// <param name="storageAlert">inventory alerts</param>
        /// <param name="settings">Various settings (seamless system certificate)</param>
        /// <param name="html">Html code</param>
        /// <param name="scode">security code</param>
        /// <returns>Success returns 1, error returns -1</returns>
        public int UpdateConfig(int configID, string siteName, string siteUrl, string companyName,
            string linkman, string phone, string mobile, string email, string postalcode, string address,
            string siteLogo, string siteTitle, string metaDescription, string metaKeywords,
            string copyright, string smtpServer, string smtpAccount,
            string smtpPassword, string smtpMailbox, string smtpPort, bool smtpValidate,
            string smtpCode, string dateFormat, int markUnit, bool shopStop, string shopStopWords,
            bool useCache, int cacheTime,
            bool linkAllowApply, int linkLogoWidth, int linkLogoHeight, string uploadType, int maxFileSize,
            int productPageSize, int bulletinSizeInIndex, int newProductSizeInIndex, int hotProductSizeInIndex,
            int commendProductSizeInIndex, int discountProductSizeInIndex, string language, string templateFolder, string defaultHeadAD, int storageAlert, string settings, string html, string scode, string phoneMessage, bool uKeyEnabled, string watermarkText,
            bool memberShowPrice)
        {

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Every string argument except watermarkText has Replace called on it, so a null in
            // any of them throws NullReferenceException before the try block. Quotes are doubled
            // because the values are pasted inside SQL string literals.
            siteName = siteName.Replace("'", "''");
            siteUrl = siteUrl.Replace("'", "''");
            companyName = companyName.Replace("'", "''");
            // Booleans are written as 1 or 0 and integers as unquoted decimal text.
            // GetConfigDetails reads the flags back by comparing with "1".
            string myString = "UPDATE Config SET	SiteName = '" + siteName
                + "',SiteUrl = '" + siteUrl
                + "',CompanyName = '" + companyName
                + "',Linkman = '" + linkman.Replace("'", "''")
                + "',Phone = '" + phone.Replace("'", "''")
                + "',Mobile = '" + mobile.Replace("'", "''")
                + "',Email = '" + email.Replace("'", "''")
                + "',Postalcode = '" + postalcode.Replace("'", "''")
                + "',Address = '" + address.Replace("'", "''")

                + "',SiteLogo = '" + siteLogo.Replace("'", "''")
                + "',SiteTitle = '" + siteTitle.Replace("'", "''")
                + "',MetaDescription = '" + metaDescription.Replace("'", "''")
                + "',MetaKeywords = '" + metaKeywords.Replace("'", "''")
                + "',Copyright = '" + copyright.Replace("'", "''")
                + "',SmtpServer = '" + smtpServer.Replace("'", "''")
                + "',SmtpAccount = '" + smtpAccount.Replace("'", "''")
                + "',SmtpPassword = '" + smtpPassword.Replace("'", "''")
                + "',SmtpMailbox = '" + smtpMailbox.Replace("'", "''")
                + "',SmtpPort = '" + smtpPort.Replace("'", "''")
                + "',SmtpValidate = " + (smtpValidate ? "1" : "0") + ""
                + ",SmtpCode = '" + smtpCode.Replace("'", "''")
                + "',DateFormat = '" + dateFormat.Replace("'", "''")
                + "',MarkUnit = " + markUnit.ToString() + ""
                + ",ShopStop = " + (shopStop ? "1" : "0")
                + ",ShopStopWords = '" + shopStopWords.Replace("'", "''")
                + "',UseCache = " + (useCache ? "1" : "0")
                + ",CacheTime = " + cacheTime.ToString()
                + ",LinkAllowApply = " + (linkAllowApply ? "1" : "0")
                + ",LinkLogoWidth = " + linkLogoWidth.ToString() + ""
                + ",LinkLogoHeight = " + linkLogoHeight.ToString() + ""
                + ",UploadType = '" + uploadType.Replace("'", "''")
                + "',MaxFileSize = " + maxFileSize.ToString() + ""
                + ",ProductPageSize = " + productPageSize.ToString() + ""
                + ",BulletinSizeInIndex = " + bulletinSizeInIndex.ToString() + ""
                + ",NewProductSizeInIndex = " + newProductSizeInIndex.ToString() + ""
                + ",HotProductSizeInIndex = " + hotProductSizeInIndex.ToString() + ""
                + ",CommendProductSizeInIndex = " + commendProductSizeInIndex.ToString() + ""
                + ",DiscountProductSizeInIndex = " + discountProductSizeInIndex.ToString() + ""
                + ",[Language] = '" + language.Replace("'", "''")
                + "',TemplateFolder = '" + templateFolder.Replace("'", "''")
                + "',DefaultHeadAD = '" + defaultHeadAD.Replace("'", "''")
                + "',StorageAlert = " + storageAlert.ToString() + ""
                + ",Settings = '" + settings.Replace("'", "''")
                + "',html='" + html.Replace("'", "''")
                + "',SCode='" + scode.Replace("'", "''")
                + "',PhoneMessage='" + phoneMessage.Replace("'", "''")
                + "',uKeyEnabled = " + (uKeyEnabled ? "1" : "0")
                + ",WatermarkText = '" + (watermarkText ?? "").Replace("'", "''")
                + "',MemberShowPrice = " + (memberShowPrice ? "1" : "0")
                + " WHERE ConfigID =" + configID;
            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            int result = 0;
            try
            {
                myConnection.Open(); //Open connection
                // Returns the rows affected, which is 0 when configID matches no row. The catch
                // turns any exception from Open or the update into -1.
                result = myCommand.ExecuteNonQuery();  //Perform operations
            }
            catch (Exception)
            {
                result = -1;
            }
            finally
            {
                myConnection.Close(); //Close connection
            }
            // Only the "ShopConfig" entry is removed. Per-page "SystemConfig-" entries keep the
            // old values until they expire.
            System.Web.HttpContext.Current.Cache.Remove("ShopConfig");       //Delete Cache

            return result;              //return
        }

        /// <summary>
        /// Update the cache file
        /// </summary>
        public void UpdateCacheFile(string filename)
        {
        }
        /// <summary>
        /// Update a few test configurations
        /// </summary>
        /// <param name="shopStop">Whether to close the store</param>
        /// <param name="shopStopWords">Closed store prompt</param>
        /// <returns>number of rows affected</returns>
        public int UpdateConfigTest(bool shopStop, string shopStopWords)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Writes both columns for ConfigID 1 with quotes doubled. Exceptions propagate to the
            // caller, and the cached ShopConfig entry is left in place, so GetSystemConfig keeps
            // returning the old store state until that entry expires.
            string myString = "UPDATE Config SET	ShopStop = " + (shopStop ? "1" : "0")
                + ",ShopStopWords = '" + shopStopWords.Replace("'", "''")
                + "' WHERE ConfigID =1";

            OleDbCommand myCommand = new OleDbCommand(myString, myConnection);

            int result = 0;
            myConnection.Open(); //Open connection
            result = myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection		
            // Returns the affected row count: 1 when the row exists, 0 when it does not.
            return result;              //return
        }

        /// <summary>
        /// Update configuration template folder
        /// </summary>
        /// <param name="folderName"> template folder name</param>
        public void UpdateConfigTemplate(string folderName)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());

            // The folder name is bound positionally and null becomes empty. The cached ShopConfig
            // entry is not removed, so GetSystemConfig keeps the old TemplateFolder until the
            // entry expires.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET TemplateFolder = ? WHERE ConfigID=1", myConnection);
            myCommand.Parameters.AddWithValue("@TemplateFolder", folderName ?? "");

            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection		
        }

        /// <summary>
        /// Update Statistics Settings
        /// </summary>
        /// <param name="configID">Configuration ID (fixed 1)</param>
        /// <param name="statsToolName">Statistics Tool Name</param>
        /// <param name="statsLoginUrl">Statistics Tool login URL</param>
        /// <param name="statsCode">Statistics Code</param>
        public void UpdateConfig(int configID, string statsToolName, string statsCode, string statsLoginUrl)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // OleDb binds "?" placeholders by position and ignores parameter names, so the three
            // AddWithValue calls must stay in the same order as the placeholders. configID is
            // concatenated as a number.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET "
                + "StatsToolName = ?"
                + ",StatsCode=?"
                + ",StatsLoginUrl=?"
                + " WHERE ConfigID=" + configID, myConnection);
            // Null arguments are stored as empty strings.
            myCommand.Parameters.AddWithValue("@StatsToolName", statsToolName ?? "");
            myCommand.Parameters.AddWithValue("@StatsCode", statsCode ?? "");
            myCommand.Parameters.AddWithValue("@StatsLoginUrl", statsLoginUrl ?? "");

            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection		
            // The cache is cleared only after a successful update. An exception from Open or
            // ExecuteNonQuery leaves the entry in place.
            System.Web.HttpContext.Current.Cache.Remove("ShopConfig");       //Delete Cache
        }

        /// <summary>
        /// Validate Authorization Code
        /// </summary>
        /// <param name="url">Present URL, used to judge regional authority</param>
        public LicxDetails ValidateLicense(string url)
        {
            // Builds a LicxDetails from the third pipe-separated part of Settings. If that part is
            // missing or cannot be decrypted and parsed, the fixed fallback values below are
            // returned with Licensed false.
            MeltaRoMD5 xp = new MeltaRoMD5();
            ConfigDB configdb = new ConfigDB();
            LicxDetails result = new LicxDetails();


            // A new ConfigDB reads the row with GetConfigDetails, bypassing the cache, so a
            // license written by UpdateLicense is seen at once.
            string setting = configdb.GetConfigDetails(1).Settings;
            string[] sourcesArray = setting.Split('|');
            if (sourcesArray.Length > 2)
            {
                try
                {
                    string[] de;
                    // The decrypted text must split on ';' into at least five parts: domain,
                    // expiry date, user name, product number and database type. Fewer parts, a
                    // non-numeric product number, or an unparsable date throws into the catch
                    // fallback. The date is checked only when the domain does not match.
                    de = xp.LicxDecrypt(sourcesArray[2]).Split(';');
                    result.Domain = de[0].Trim();
                    result.ExpireDate = de[1].Trim();
                    result.UserName = de[2].Trim();
                    result.ProductNum = int.Parse(de[3].Trim());
                    result.SQLType = de[4].Trim();
                    result.Licensed = false;

                    //Regional authorization judgment
                    string reurl = url.ToLower().Replace("http://", "").Replace("https://", "");
                    string[] createinfo = reurl.Split('/')[0].Split(':')[0].Split('.');
                    string sitedomain = "www";
                    for (int i = 1; i < createinfo.Length; i++)
                        sitedomain = sitedomain + "." + createinfo[i].Trim();
                    // The inner check is reached when the derived domain equals the license
                    // domain, or when the current time is before the license expiry date.
                    if (sitedomain.ToLower() == result.Domain || DateTime.Now < DateTime.Parse(result.ExpireDate))
                    {
                        // The DbType application setting, trimmed and lowercased, must equal the
                        // license's database type ignoring case. Otherwise Licensed stays false
                        // even after the domain or date check passed.
                        if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == result.SQLType.ToLower())
                            result.Licensed = true;
                    }

                }
                catch (Exception)
                {
                    // Any exception while decrypting or parsing discards partial values and resets
                    // every field to the fallback, including ProductNum 150 and SQLType "ACCESS".
                    result.Domain = "";
                    result.ExpireDate = "";
                    result.UserName = "";
                    result.ProductNum = 150;
                    result.SQLType = "ACCESS";
                    result.Licensed = false;
                }
            }
            else
            {
                // Settings with two or fewer parts carries no license part, so the same fallback
                // values as in the catch block are returned.
                result.Domain = "";
                result.ExpireDate = "";
                result.UserName = "";
                result.ProductNum = 150;
                result.SQLType = "ACCESS";
                result.Licensed = false;
            }
            return result;
        }


        /// <summary>
        /// Update authorization code
        /// </summary>
        public void UpdateLicense()
        {
            ConfigDB configdb = new ConfigDB();
            // The path is the application base directory plus the VirtualDir setting plus
            // "licenses.licx". Only the first line of the file is used, and a missing file leaves
            // license empty.
            string path = AppDomain.CurrentDomain.BaseDirectory
                + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "licenses.licx";
            string license = "";
            string strresult = "";
            if (System.IO.File.Exists(path))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(path);
                // ReadLine returns null for an empty file. The concatenation below treats null as
                // an empty part.
                license = sr.ReadLine();
            }
            // Reads Settings straight from the database through a new ConfigDB, not from the
            // cache.
            string setting = configdb.GetConfigDetails(1).Settings;
            string[] sourcesArray = setting.Split('|');
            // Settings must split into at least three parts, or this index throws
            // IndexOutOfRangeException. Index 2 is the part ValidateLicense decrypts.
            sourcesArray[2] = license;
            for (int i = 0; i < sourcesArray.Length; i++)
                strresult = strresult + sourcesArray[i] + "|";
            // Rejoining adds a pipe after every part, then trailing pipes and exposed whitespace
            // are trimmed. For example, "1|c|old||" with license "L" becomes "1|c|L|||" and ends
            // as "1|c|L", so empty trailing parts are dropped.
            while (strresult[strresult.Length - 1] == '|')
                strresult = strresult.Remove(strresult.Length - 1, 1).Trim();
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET Settings = ? WHERE ConfigID=1", myConnection);
            myCommand.Parameters.AddWithValue("@Settings", strresult);
            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection
        }




        public void UpdateCopyright()
        {
            ConfigDB configdb = new ConfigDB();

            string path = AppDomain.CurrentDomain.BaseDirectory
                + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "Admin/copyright.licx";

            string setting = configdb.GetConfigDetails(1).Settings;
            // Reads Settings straight from the database, not from the cache.
            string[] sourcesArray = setting.Split('|');
            string copyright = "";
            string strresult = "";
            if (System.IO.File.Exists(path))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(path);
                copyright = sr.ReadLine();
            }
            // Index 1 is the part GetCopyright decrypts. Settings needs at least two parts or this
            // index throws.
            sourcesArray[1] = copyright;
            for (int i = 0; i < sourcesArray.Length; i++)
                strresult = strresult + sourcesArray[i] + "|";
            // Uses the same trailing-pipe trimming as UpdateLicense.
            while (strresult[strresult.Length - 1] == '|')
                strresult = strresult.Remove(strresult.Length - 1, 1).Trim();
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET Settings = ? WHERE ConfigID=1", myConnection);
            myCommand.Parameters.AddWithValue("@Settings", strresult);
            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection

        }

        /// <summary>
        /// Get the copyright information
        /// </summary>
        /// <returns>Copyright information</returns>
        public string GetCopyright()
        {
            MeltaRoMD5 xp = new MeltaRoMD5();
            string copyinfo = "Powered By 网络商城系统";
            // Reads from the cached configuration, so the value can be as old as the ShopConfig
            // entry.
            string setting = GetSystemConfig().Settings;
            string[] sourcesArray = setting.Split('|');
            // There are three outcomes. A missing or blank second part returns the built-in
            // default text. A part that LicxDecrypt accepts returns the decrypted text. A part it
            // rejects with an exception is returned as stored.
            if (sourcesArray.Length > 1)
                if (sourcesArray[1].Trim() != "")
                {
                    copyinfo = sourcesArray[1].ToString();
                    try
                    {
                        return xp.LicxDecrypt(copyinfo);
                    }
                    catch (Exception)
                    {
                        return copyinfo;
                    }
                }

                else
                    return copyinfo;
            else
                return copyinfo;
        }



        public void UpdateSettings()
        {
            ConfigDB configdb = new ConfigDB();

            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET Settings = '1||||' WHERE ConfigID=1", myConnection);
            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection

        }

        public void UpdateSafeCode(string str)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // The code is bound positionally and null becomes empty. The ShopConfig entry is then
            // removed so GetConfigDetails is read again.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET SCode = ? WHERE ConfigID=1", myConnection);
            myCommand.Parameters.AddWithValue("@SCode", str ?? "");
            myConnection.Open(); //Open connection
            myCommand.ExecuteNonQuery();  //Perform operations
            myConnection.Close(); //Close connection
            System.Web.HttpContext.Current.Cache.Remove("ShopConfig");       //Delete Cache

        }

        /// <summary>
        /// Get the Copyright string
        /// </summary>
        /// <returns>Copyright string</returns>
        public string GetCopyRight()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory
                + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "Admin/copyright.licx";
            string copyright = "";
            if (System.IO.File.Exists(path))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(path);
                copyright = sr.ReadLine();
            }
            return copyright;

        }

        public string GetLicense()
        {

            // Reads licenses.licx, the file UpdateLicense copies into Settings, and returns its
            // first line undecrypted: empty when the file is missing, null when the file is empty.
            string path = AppDomain.CurrentDomain.BaseDirectory
                + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "licenses.licx";
            string copyright = "";
            if (System.IO.File.Exists(path))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(path);
                copyright = sr.ReadLine();
            }
            return copyright;
        }
        /// <summary>
        /// Get Alipay settings
        /// </summary>
        /// <returns>Alipay settings</returns>
        public string GetAlipayType()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT AliPaySettings FROM Config WHERE ConfigID = 1", myConnection);
            myConnection.Open(); //Open database connection
            // Returns the raw "open|image" text that GetConfigDetails splits into AliPayOpen and
            // AliPayButtonImage.
            string strAliPayType = myCommand.ExecuteScalar().ToString();
            myConnection.Close(); //Close connection
            return strAliPayType;
        }

        /// <summary>
        /// Update the watermark text
        /// </summary>
        /// <returns>whether the update succeeded</returns>
        public bool UpdateWatermarkText(string watermarkText)
        {
            // Any exception while creating, opening or executing returns false. true only means
            // the statement ran, even if no row had ConfigID 1. The ShopConfig entry is not
            // removed, so the cached WatermarkText stays until it expires.
            try
            {
                OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
                OleDbCommand myCommand = new OleDbCommand("UPDATE Config SET WatermarkText = ? WHERE ConfigID=1", myConnection);
                myCommand.Parameters.AddWithValue("@WatermarkText", watermarkText ?? "");
                myConnection.Open(); //Open database connection
                myCommand.ExecuteNonQuery();  //Performance operations
                myConnection.Close(); //Close connection
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
