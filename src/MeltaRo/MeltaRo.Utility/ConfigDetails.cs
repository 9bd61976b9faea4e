namespace MeltaRo.Utility
{
    /// <summary>
    /// Configuration details (table Config, row 1)
    /// </summary>
    public class ConfigDetails
    {
        /// <summary>
        /// Configuration ID (always 1)
        /// </summary>
        public int ConfigID;
        /// <summary>
        /// Site name
        /// </summary>
        public string SiteName;
        /// <summary>
        /// Site address
        /// </summary>
        public string SiteUrl;
        /// <summary>
        /// Company name
        /// </summary>
        public string CompanyName;
        /// <summary>
        /// Contact person
        /// </summary>
        public string Linkman;
        /// <summary>
        /// Phone
        /// </summary>
        public string Phone;
        /// <summary>
        /// Mobile phone
        /// </summary>
        public string Mobile;
        /// <summary>
        /// Shop e-mail, receives order mails and stock alerts
        /// </summary>
        public string Email;
        /// <summary>
        /// Zip code
        /// </summary>
        public string Postalcode;
        /// <summary>
        /// Address
        /// </summary>
        public string Address;
        /// <summary>
        /// Site logo (HTML)
        /// </summary>
        public string SiteLogo;
        /// <summary>
        /// Page title
        /// </summary>
        public string SiteTitle;
        /// <summary>
        /// Meta description
        /// </summary>
        public string MetaDescription;
        /// <summary>
        /// Meta keywords
        /// </summary>
        public string MetaKeywords;
        /// <summary>
        /// Copyright (HTML)
        /// </summary>
        public string Copyright;
        /// <summary>
        /// SMTP server address
        /// </summary>
        public string SmtpServer;
        /// <summary>
        /// SMTP account
        /// </summary>
        public string SmtpAccount;
        /// <summary>
        /// SMTP password
        /// </summary>
        public string SmtpPassword;
        /// <summary>
        /// SMTP sender mailbox
        /// </summary>
        public string SmtpMailbox;
        /// <summary>
        /// SMTP port
        /// </summary>
        public string SmtpPort;
        /// <summary>
        /// Whether the SMTP server needs a login
        /// </summary>
        public bool SmtpValidate;
        /// <summary>
        /// SMTP safety code
        /// </summary>
        public string SmtpCode;
        /// <summary>
        /// Date format
        /// </summary>
        public string DateFormat;
        /// <summary>
        /// Score unit
        /// </summary>
        public int MarkUnit;
        /// <summary>
        /// Store open/closed switch
        /// </summary>
        public bool ShopStop;
        /// <summary>
        /// Closed store prompt
        /// </summary>
        public string ShopStopWords;
        /// <summary>
        /// Whether pages are cached
        /// </summary>
        public bool UseCache;
        /// <summary>
        /// Cache time in seconds
        /// </summary>
        public double CacheTime;
        /// <summary>
        /// Whether friendship link applications are allowed
        /// </summary>
        public bool LinkAllowApply;
        /// <summary>
        /// Friendship link logo width
        /// </summary>
        public int LinkLogoWidth;
        /// <summary>
        /// Friendship link logo height
        /// </summary>
        public int LinkLogoHeight;
        /// <summary>
        /// Upload permission
        /// </summary>
        public string UploadType;
        /// <summary>
        /// Max upload size
        /// </summary>
        public int MaxFileSize;
        /// <summary>
        /// Products per page
        /// </summary>
        public int ProductPageSize;
        /// <summary>
        /// Bulletins on the home page
        /// </summary>
        public int BulletinSizeInIndex;
        /// <summary>
        /// New products on the home page
        /// </summary>
        public int NewProductSizeInIndex;
        /// <summary>
        /// Hot products on the home page
        /// </summary>
        public int HotProductSizeInIndex;
        /// <summary>
        /// Recommended products on the home page
        /// </summary>
        public int CommendProductSizeInIndex;
        /// <summary>
        /// Promotional products on the home page
        /// </summary>
        public int DiscountProductSizeInIndex;
        /// <summary>
        /// Language
        /// </summary>
        public string Language;
        /// <summary>
        /// Template folder under Template/
        /// </summary>
        public string TemplateFolder;
        /// <summary>
        /// Statistics tool name
        /// </summary>
        public string StatsToolName;
        /// <summary>
        /// Statistics code
        /// </summary>
        public string StatsCode;
        /// <summary>
        /// Statistics tool login URL
        /// </summary>
        public string StatsLoginUrl;
        /// <summary>
        /// Default header banner ad (HTML)
        /// </summary>
        public string DefaultHeadAD;
        /// <summary>
        /// Inventory alert mode
        /// </summary>
        public int StorageAlert;
        /// <summary>
        /// Whether the Alipay button is shown
        /// </summary>
        public bool AliPayOpen;
        /// <summary>
        /// Alipay button image
        /// </summary>
        public string AliPayButtonImage;
        /// <summary>
        /// Various settings, separated by |
        /// </summary>
        public string Settings;
        /// <summary>
        /// Extension of rewritten addresses, empty for .aspx
        /// </summary>
        public string html = "";
        /// <summary>
        /// Security code of the Com.aspx interface
        /// </summary>
        public string SCode;
        /// <summary>
        /// SMS settings: user|password|mobiles
        /// </summary>
        public string PhoneMessage;
        /// <summary>
        /// Whether the U-KEY check is on
        /// </summary>
        public bool uKeyEnabled;
        /// <summary>
        /// U-KEY code
        /// </summary>
        public string UKeyCode;
        /// <summary>
        /// Watermark text
        /// </summary>
        public string WatermarkText;
        /// <summary>
        /// Whether prices are shown to members only
        /// </summary>
        public bool MemberShowPrice;
        /// <summary>
        /// Write path (appSettings WritePath)
        /// </summary>
        public string Path;
    }

    /// <summary>
    /// Licence details decrypted from the licence code
    /// </summary>
    public class LicxDetails
    {
        /// <summary>
        /// Whether the licence is valid
        /// </summary>
        public bool Licensed;
        /// <summary>
        /// Licensed domain
        /// </summary>
        public string Domain;
        /// <summary>
        /// Expiry date
        /// </summary>
        public string ExpireDate;
        /// <summary>
        /// Licensed user
        /// </summary>
        public string UserName;
        /// <summary>
        /// Maximum number of products
        /// </summary>
        public int ProductNum;
        /// <summary>
        /// Database type
        /// </summary>
        public string SQLType;
    }
}
