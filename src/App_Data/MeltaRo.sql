-- MeltaRo shop database (SQLite, reached through the OleDb stand-in in stubs/OleDb).
-- Text columns are NOT NULL DEFAULT '' because the code reads them with GetString; flags are INT 0/1.

CREATE TABLE Config (
    ConfigID INTEGER PRIMARY KEY,
    SiteName TEXT NOT NULL DEFAULT '', SiteUrl TEXT NOT NULL DEFAULT '', CompanyName TEXT NOT NULL DEFAULT '',
    Linkman TEXT NOT NULL DEFAULT '', Phone TEXT NOT NULL DEFAULT '', Mobile TEXT NOT NULL DEFAULT '',
    Email TEXT NOT NULL DEFAULT '', Postalcode TEXT NOT NULL DEFAULT '', Address TEXT NOT NULL DEFAULT '',
    SiteLogo TEXT NOT NULL DEFAULT '', SiteTitle TEXT NOT NULL DEFAULT '', MetaDescription TEXT NOT NULL DEFAULT '',
    MetaKeywords TEXT NOT NULL DEFAULT '', Copyright TEXT NOT NULL DEFAULT '',
    SmtpServer TEXT NOT NULL DEFAULT '', SmtpAccount TEXT NOT NULL DEFAULT '', SmtpPassword TEXT NOT NULL DEFAULT '',
    SmtpMailbox TEXT NOT NULL DEFAULT '', SmtpPort TEXT NOT NULL DEFAULT '', SmtpValidate INT NOT NULL DEFAULT 0,
    SmtpCode TEXT NOT NULL DEFAULT '', DateFormat TEXT NOT NULL DEFAULT '', MarkUnit INT NOT NULL DEFAULT 1,
    ShopStop INT NOT NULL DEFAULT 1, ShopStopWords TEXT NOT NULL DEFAULT '', UseCache INT NOT NULL DEFAULT 0,
    CacheTime INT NOT NULL DEFAULT 60, LinkAllowApply INT NOT NULL DEFAULT 0, LinkLogoWidth INT NOT NULL DEFAULT 88,
    LinkLogoHeight INT NOT NULL DEFAULT 31, UploadType TEXT NOT NULL DEFAULT '', MaxFileSize INT NOT NULL DEFAULT 0,
    ProductPageSize INT NOT NULL DEFAULT 12, BulletinSizeInIndex INT NOT NULL DEFAULT 5,
    NewProductSizeInIndex INT NOT NULL DEFAULT 8, HotProductSizeInIndex INT NOT NULL DEFAULT 8,
    CommendProductSizeInIndex INT NOT NULL DEFAULT 8, DiscountProductSizeInIndex INT NOT NULL DEFAULT 8,
    [Language] TEXT NOT NULL DEFAULT 'zh-cn', TemplateFolder TEXT NOT NULL DEFAULT 'default',
    StatsToolName TEXT NOT NULL DEFAULT '', StatsCode TEXT NOT NULL DEFAULT '', StatsLoginUrl TEXT NOT NULL DEFAULT '',
    DefaultHeadAD TEXT NOT NULL DEFAULT '', StorageAlert INT NOT NULL DEFAULT 1, AliPaySettings TEXT NOT NULL DEFAULT '',
    Settings TEXT NOT NULL DEFAULT '1||||', html TEXT NOT NULL DEFAULT '', SCode TEXT NOT NULL DEFAULT '',
    PhoneMessage TEXT NOT NULL DEFAULT '', uKeyEnabled INT NOT NULL DEFAULT 0, UKeyCode TEXT NOT NULL DEFAULT '',
    WatermarkText TEXT NOT NULL DEFAULT '', MemberShowPrice INT NOT NULL DEFAULT 0,
    OrderNumberRule TEXT NOT NULL DEFAULT '{Area}{Time}{Number}|yymmdd|6'
);

INSERT INTO Config (ConfigID, SiteName, SiteUrl, CompanyName, Email, SiteTitle, Copyright,
    SmtpServer, SmtpMailbox, SmtpPort, ShopStopWords, AliPaySettings, Settings, UKeyCode, uKeyEnabled, SCode)
VALUES (1, 'MeltaRo', 'http://127.0.0.1:8080/', 'MeltaRo', 'shop@meltaro.example', 'MeltaRo 网上商城', 'Copyright MeltaRo',
    '127.0.0.1', 'shop@meltaro.example', '2525', '本店暂停营业', '0|', '1|||1|', '', 0,
    -- security code of the Com.aspx interface (vc=); the administrator makes a new one in SystemConfig
    'd41d8cd98f00b204e9800998ecf8427e');

CREATE TABLE Member (
    MemberID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', [Password] TEXT NOT NULL DEFAULT '', Email TEXT NOT NULL DEFAULT '',
    HideEmail BIT NOT NULL DEFAULT 0, GroupId TEXT NOT NULL DEFAULT '0', Remarks TEXT NOT NULL DEFAULT '',
    AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, QQ TEXT NOT NULL DEFAULT '', ICQ TEXT NOT NULL DEFAULT '',
    MSN TEXT NOT NULL DEFAULT '', Question TEXT NOT NULL DEFAULT '', Answer TEXT NOT NULL DEFAULT '',
    Sex BIT NOT NULL DEFAULT 0, Birthday DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Realname TEXT NOT NULL DEFAULT '',
    LastLog DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, LogTimes INT NOT NULL DEFAULT 0,
    Photo TEXT NOT NULL DEFAULT 'nophoto.gif', Introduction TEXT NOT NULL DEFAULT '', Score INT NOT NULL DEFAULT 0,
    AdvancePayment DECIMAL NOT NULL DEFAULT 0, Status INT NOT NULL DEFAULT 1
);

-- member 1 is the super administrator: admin / admin (password stored as MeltaRoMD5.MD5Encrypt("admin", 16))
INSERT INTO Member (MemberID, [Name], [Password], Email, Realname, LogTimes)
VALUES (1, 'admin', '7a57a5a743894a0e', 'admin@meltaro.example', 'admin', 1);

CREATE TABLE Admin (
    AdminID INTEGER PRIMARY KEY AUTOINCREMENT,
    MemberID INT NOT NULL,
    Flag INT NOT NULL DEFAULT 1,
    Power TEXT NOT NULL DEFAULT ''
);

INSERT INTO Admin (AdminID, MemberID, Flag, Power) VALUES (1, 1, 3,
    'AD,AdvancePayment,Article,ArticleCategory,Bulletin,Cache,Currency,Email,Help,HelpCategory,IP,Link,MemberGroup,MemberManage,OrderManage,OrderNumberRule,OrderReview,Payment,Poll,ProductCategory,ProductField,ProductManage,Publication,SystemConfig,Template');

-- the anonymous buyer, member groups, prepaid balances, favourites, e-mail templates

-- "buy without an account" logs in as anonymous / anonymous (Login.aspx btnBuyNow)
INSERT INTO Member (MemberID, [Name], [Password], Email, Realname)
VALUES (2, 'anonymous', '7d9d00b3d2d8a1e6', 'anonymous@meltaro.example', 'anonymous');

CREATE TABLE MemberGroup (
    GroupID INTEGER PRIMARY KEY AUTOINCREMENT,
    GroupName TEXT NOT NULL DEFAULT '',
    Discount INTEGER NOT NULL DEFAULT 100
);

INSERT INTO MemberGroup (GroupID, GroupName, Discount) VALUES (1, 'VIP会员', '90');

CREATE TABLE AdvancePayment (
    AdvancePaymentID INTEGER PRIMARY KEY AUTOINCREMENT,
    MemberID INT NOT NULL,
    AdvancePayment DECIMAL NOT NULL DEFAULT 0,
    Remark TEXT NOT NULL DEFAULT '',
    Operator TEXT NOT NULL DEFAULT '',
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE Favorite (
    FavoriteID INTEGER PRIMARY KEY AUTOINCREMENT,
    MemberID INT NOT NULL,
    ProductID INT NOT NULL,
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE Email (
    EmailID INTEGER PRIMARY KEY AUTOINCREMENT,
    EmailType INT NOT NULL,
    Content TEXT NOT NULL DEFAULT ''
);

INSERT INTO Email (EmailType, Content) VALUES
    (1, '<p>[Name]，您好！</p><p>欢迎您在本店注册。您的用户名：[Name]，密码：[Password]，注册时间：[AddTime]。</p>'),
    (2, '<p>您好！</p><p>您的新密码是：[Password]，请登录后及时修改。</p>'),
    (3, '<p>您好！</p><p>您的订单 [OrderNumber] 已收到，需付款：[Pay]。</p>[Order]'),
    (4, '<p>库存警告：商品 [ProductName]（编号 [ProductID]）的库存只剩 [Storage]。</p>'),
    (5, '<p>您的留言：[Review]</p><p>商家回复：[Reply]</p>');

-- catalogue (categories, products, product fields, option fields, reviews), currencies, templates
CREATE TABLE Category (
    CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', CustomField TEXT NOT NULL DEFAULT '', ParentID INT NOT NULL DEFAULT 0,
    Depth INT NOT NULL DEFAULT 0, ParentPath TEXT NOT NULL DEFAULT '0', ChildIDs TEXT NOT NULL DEFAULT '',
    Sort INT NOT NULL DEFAULT 1, IsActive BIT NOT NULL DEFAULT 1, IsShow BIT NOT NULL DEFAULT 1,
    InBar BIT NOT NULL DEFAULT 0, InNav BIT NOT NULL DEFAULT 1, ProductPageSize INT NOT NULL DEFAULT 12,
    Url TEXT NOT NULL DEFAULT '', Logo TEXT NOT NULL DEFAULT '', ProductAd TEXT NOT NULL DEFAULT '',
    HeadAd TEXT NOT NULL DEFAULT '', UpdateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Status: 1 shown, 0 hidden, -1 deleted; IsForSale is compared as a number, the other flags are read as booleans
CREATE TABLE Product (
    ProductID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', ProductNo TEXT NOT NULL DEFAULT '', Brand TEXT NOT NULL DEFAULT '',
    ShortDesc TEXT NOT NULL DEFAULT '', Unit TEXT NOT NULL DEFAULT '', Weight DECIMAL NOT NULL DEFAULT 0,
    MarketPrice DECIMAL NOT NULL DEFAULT 0, MemberPrice DECIMAL NOT NULL DEFAULT 0, Score INT NOT NULL DEFAULT 0,
    ThumbnailImg TEXT NOT NULL DEFAULT 'nopic.gif', ProductImg TEXT NOT NULL DEFAULT 'nopic.gif',
    Description TEXT NOT NULL DEFAULT '', Storage INT NOT NULL DEFAULT 0, MiniNum INT NOT NULL DEFAULT -1,
    IsForSale INT NOT NULL DEFAULT 1, IsCommend BIT NOT NULL DEFAULT 0, IsHot BIT NOT NULL DEFAULT 0,
    IsSpecialOffer BIT NOT NULL DEFAULT 0, AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Status INT NOT NULL DEFAULT 1, IsVirtual BIT NOT NULL DEFAULT 0, CanReview BIT NOT NULL DEFAULT 1,
    IsDiscount BIT NOT NULL DEFAULT 1, RelatedProductIDs TEXT NOT NULL DEFAULT '', RelatedImgs TEXT NOT NULL DEFAULT '',
    [Min] INT NOT NULL DEFAULT 1, Sort INT NOT NULL DEFAULT 0, Hits INT NOT NULL DEFAULT 0
);

CREATE TABLE CatProduct (
    CatProductID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryID INT NOT NULL, ProductID INT NOT NULL
);

CREATE TABLE ProductField (
    ProductFieldID INTEGER PRIMARY KEY AUTOINCREMENT,
    FieldName TEXT NOT NULL DEFAULT '', FieldValues TEXT NOT NULL DEFAULT '',
    IsAdvSearch BIT NOT NULL DEFAULT 0, IsMultiple BIT NOT NULL DEFAULT 0
);

CREATE TABLE ProductFieldValue (
    ProductFieldValueID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductID INT NOT NULL, FieldID INT NOT NULL, FieldValue TEXT NOT NULL DEFAULT ''
);

-- option fields with extra prices; ProductID is the product's ID as text, or the cart ID while the product is not saved
CREATE TABLE ProductCustomField (
    CustomFieldID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductID TEXT NOT NULL DEFAULT '', FieldName TEXT NOT NULL DEFAULT '', IsMultiple BIT NOT NULL DEFAULT 0,
    IsCountable BIT NOT NULL DEFAULT 0, Status INT NOT NULL DEFAULT 1, ShopProductID INT NOT NULL DEFAULT 0
);

CREATE TABLE CustomFieldItem (
    ItemID INTEGER PRIMARY KEY AUTOINCREMENT,
    ShopProductID INT NOT NULL DEFAULT 0, ProductID TEXT NOT NULL DEFAULT '', FieldID INT NOT NULL,
    ItemName TEXT NOT NULL DEFAULT '', Price DECIMAL NOT NULL DEFAULT 0, IsSelected BIT NOT NULL DEFAULT 0
);

-- product reviews; ProductID 0 = guestbook entry
CREATE TABLE Review (
    ReviewID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductID INT NOT NULL DEFAULT 0, MemberID INT NOT NULL DEFAULT 0, Email TEXT NOT NULL DEFAULT '',
    Body TEXT NOT NULL DEFAULT '', Reply TEXT NOT NULL DEFAULT '', Score INT NOT NULL DEFAULT 0,
    Status INT NOT NULL DEFAULT 1, AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE Currency (
    CurrencyID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', Code TEXT NOT NULL DEFAULT '', Sign TEXT NOT NULL DEFAULT '',
    Rate DECIMAL NOT NULL DEFAULT 1, IsDefault BIT NOT NULL DEFAULT 0
);

INSERT INTO Currency (CurrencyID, [Name], Code, Sign, Rate, IsDefault) VALUES (1, '人民币', 'CNY', 'RMB￥', 1, 1);

CREATE TABLE Template (
    TemplateID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', Folder TEXT NOT NULL DEFAULT '', Status INT NOT NULL DEFAULT 1
);

-- the seed Config row's TemplateFolder; its settings are in src/Template/default/settings.xml
INSERT INTO Template (TemplateID, [Name], Folder, Status) VALUES (1, '默认模板', 'default', 1);

-- articles (bulletins, newsletters, articles, help), news, links, polls, company information,
-- software downloads, blocked IPs
CREATE TABLE ArticleCategory (
    ArticleCategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryName TEXT NOT NULL DEFAULT '', [Type] INT NOT NULL DEFAULT 3, Url TEXT NOT NULL DEFAULT '',
    NewWindow INT NOT NULL DEFAULT 0, Readme TEXT NOT NULL DEFAULT '', CategoryAD TEXT NOT NULL DEFAULT '',
    Number INT NOT NULL DEFAULT 0, Sort INT NOT NULL DEFAULT 0, InNav INT NOT NULL DEFAULT 1, UpdateTime DATETIME
);

-- types: 1 bulletins, 2 newsletters, 3 articles, 4 help; BulletinAdd and PublicationAdd file under IDs 1 and 2
INSERT INTO ArticleCategory (ArticleCategoryID, CategoryName, [Type], Sort) VALUES (1, '公告', 1, 1);
INSERT INTO ArticleCategory (ArticleCategoryID, CategoryName, [Type], Sort) VALUES (2, '会刊', 2, 1);

CREATE TABLE Article (
    ArticleID INTEGER PRIMARY KEY AUTOINCREMENT,
    ArticleCategoryID INT NOT NULL DEFAULT 0, Title TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '',
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE NewsCategory (
    CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryName TEXT NOT NULL DEFAULT '', ParentID INT NOT NULL DEFAULT 0, RootID INT NOT NULL DEFAULT 0,
    Depth INT NOT NULL DEFAULT 0, Sort INT NOT NULL DEFAULT 0, IsActive INT NOT NULL DEFAULT 1, Readme TEXT NOT NULL DEFAULT ''
);

CREATE TABLE News (
    ArticleID INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '', CategoryID INT NOT NULL DEFAULT 0,
    ClassID INT NOT NULL DEFAULT 0, CategoryName TEXT NOT NULL DEFAULT '', images TEXT NOT NULL DEFAULT '',
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Writer TEXT NOT NULL DEFAULT '', ArticleFrom TEXT NOT NULL DEFAULT '',
    Stars INT NOT NULL DEFAULT 1, [Keys] TEXT NOT NULL DEFAULT '', IsPassed INT NOT NULL DEFAULT 1, IsDeleted INT NOT NULL DEFAULT 0,
    IsTop INT NOT NULL DEFAULT 0, IsShow INT NOT NULL DEFAULT 1, Editor TEXT NOT NULL DEFAULT '', IsBest INT NOT NULL DEFAULT 0,
    AllowComment INT NOT NULL DEFAULT 1, Hits INT NOT NULL DEFAULT 0, isFormatRed INT NOT NULL DEFAULT 0
);

CREATE TABLE Link (
    LinkID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', Url TEXT NOT NULL DEFAULT '', Remark TEXT NOT NULL DEFAULT '', Logo TEXT NOT NULL DEFAULT '',
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Sort INT NOT NULL DEFAULT 0, InNav INT NOT NULL DEFAULT 1,
    Home INT NOT NULL DEFAULT 0, Passed INT NOT NULL DEFAULT 1
);

-- Items: the options separated by a carriage return; Votes: one count per option, comma-separated
CREATE TABLE Poll (
    PollID INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT NOT NULL DEFAULT '', Items TEXT NOT NULL DEFAULT '', Votes TEXT NOT NULL DEFAULT '',
    Multiple INT NOT NULL DEFAULT 0, inIndex INT NOT NULL DEFAULT 0
);

CREATE TABLE CompanyInfoCat (
    CompanyInfoCatID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryName TEXT NOT NULL DEFAULT '', IsShow INT NOT NULL DEFAULT 1, Sort INT NOT NULL DEFAULT 1
);

CREATE TABLE CompanyInfo (
    CompanyInfoID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyInfoCatID INT NOT NULL DEFAULT 0, InfoTitle TEXT NOT NULL DEFAULT '', InfoContent TEXT NOT NULL DEFAULT '',
    IsShow INT NOT NULL DEFAULT 1, Sort INT NOT NULL DEFAULT 1
);

CREATE TABLE SoftCategory (
    CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryName TEXT NOT NULL DEFAULT '', ParentID INT NOT NULL DEFAULT 0, RootID INT NOT NULL DEFAULT 0,
    Depth INT NOT NULL DEFAULT 0, Sort INT NOT NULL DEFAULT 0, IsActive INT NOT NULL DEFAULT 1, Readme TEXT NOT NULL DEFAULT ''
);

CREATE TABLE SoftInfo (
    SoftID INTEGER PRIMARY KEY AUTOINCREMENT,
    SoftName TEXT NOT NULL DEFAULT '', SoftVer TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '',
    Images TEXT NOT NULL DEFAULT '', Logo TEXT NOT NULL DEFAULT '', SoftFrom TEXT NOT NULL DEFAULT '',
    LicenceType TEXT NOT NULL DEFAULT '', Lang TEXT NOT NULL DEFAULT '', SoftType TEXT NOT NULL DEFAULT '',
    SoftSize INT NOT NULL DEFAULT 0, [System] TEXT NOT NULL DEFAULT '', Rank INT NOT NULL DEFAULT 3,
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Hits INT NOT NULL DEFAULT 0,
    DayHitTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, DayHits INT NOT NULL DEFAULT 0,
    WeekHitTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, WeekHits INT NOT NULL DEFAULT 0,
    MonthHitTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, MonthHits INT NOT NULL DEFAULT 0,
    Editor TEXT NOT NULL DEFAULT '', IsPassed INT NOT NULL DEFAULT 1, IsCommend INT NOT NULL DEFAULT 0,
    Points INT NOT NULL DEFAULT 0, ReviewCount INT NOT NULL DEFAULT 0, IsTop INT NOT NULL DEFAULT 0,
    ErrorCount INT NOT NULL DEFAULT 0, CategoryID INT NOT NULL DEFAULT 0, CategoryName TEXT NOT NULL DEFAULT '',
    RegURL TEXT NOT NULL DEFAULT '', AuthorEmail TEXT NOT NULL DEFAULT '', Status INT NOT NULL DEFAULT 1
);

-- read positionally by SoftwareLinks: 0 LinkID, 1 LinkName, 2 Address, 5 SoftID
CREATE TABLE SoftLink (
    LinkID INTEGER PRIMARY KEY AUTOINCREMENT,
    LinkName TEXT NOT NULL DEFAULT '', Address TEXT NOT NULL DEFAULT '', Hits INT NOT NULL DEFAULT 0,
    AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, SoftID INT NOT NULL DEFAULT 0, Status INT NOT NULL DEFAULT 1,
    Sort INT NOT NULL DEFAULT 0
);

CREATE TABLE SoftDownConfig (
    SoftDownConfigID INTEGER PRIMARY KEY,
    SiteName TEXT NOT NULL DEFAULT '', LicenceType TEXT NOT NULL DEFAULT '', SoftwareLanguage TEXT NOT NULL DEFAULT '',
    SoftwareType TEXT NOT NULL DEFAULT '', [System] TEXT NOT NULL DEFAULT '', DefaultSystem TEXT NOT NULL DEFAULT ''
);

INSERT INTO SoftDownConfig (SoftDownConfigID, SiteName, LicenceType, SoftwareLanguage, SoftwareType, [System], DefaultSystem)
VALUES (1, '软件下载', '免费版,共享版,试用版,商业版', '简体中文,繁体中文,英文,多国语言', '国产软件,国外软件,汉化补丁',
    'Win9X,WinNT,Win2000,WinXP,Win2003,Vista,Linux,Unix', 'Win2000,WinXP,Win2003');

CREATE TABLE FiltrateIP (
    FiltrateIPID INTEGER PRIMARY KEY AUTOINCREMENT,
    IP TEXT NOT NULL DEFAULT ''
);

-- cart, orders, order feedback, shipping, payments
-- cart rows: Items are the chosen option item IDs (CustomFieldItem), comma-separated
CREATE TABLE ShoppingCart (
    RecordID INTEGER PRIMARY KEY AUTOINCREMENT,
    CartID TEXT NOT NULL DEFAULT '', Quantity INT NOT NULL DEFAULT 1, ProductID INT NOT NULL DEFAULT 0,
    Items TEXT NOT NULL DEFAULT '', DateCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- PayStatus and ShippingStatus: 0 no, 2 yes; LastModify: MemberID of the managing administrator, 0 none
CREATE TABLE Orders (
    OrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderNo TEXT NOT NULL DEFAULT '', MemberID INT NOT NULL DEFAULT 0, OrderTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ShipTime TEXT NOT NULL DEFAULT '', BuyerName TEXT NOT NULL DEFAULT '', BuyerPhone TEXT NOT NULL DEFAULT '',
    BuyerEmail TEXT NOT NULL DEFAULT '', BuyerAddress TEXT NOT NULL DEFAULT '', BuyerPostalcode TEXT NOT NULL DEFAULT '',
    ReceiverName TEXT NOT NULL DEFAULT '', ReceiverPhone TEXT NOT NULL DEFAULT '', ReceiverEmail TEXT NOT NULL DEFAULT '',
    ReceiverAddress TEXT NOT NULL DEFAULT '', ReceiverPostalcode TEXT NOT NULL DEFAULT '', Remark TEXT NOT NULL DEFAULT '',
    TotalPrice DECIMAL NOT NULL DEFAULT 0, ProductPrice DECIMAL NOT NULL DEFAULT 0, CustomItemPrice DECIMAL NOT NULL DEFAULT 0,
    Discount TEXT NOT NULL DEFAULT '100', ShipPrice DECIMAL NOT NULL DEFAULT 0, AdvancePayment DECIMAL NOT NULL DEFAULT 0,
    PaymentType INT NOT NULL DEFAULT 0, ShippingType INT NOT NULL DEFAULT 0, Score INT NOT NULL DEFAULT 0,
    Weight DECIMAL NOT NULL DEFAULT 0, Quantity INT NOT NULL DEFAULT 0, IsConfirmed INT NOT NULL DEFAULT 0,
    ManageHistory TEXT NOT NULL DEFAULT '', IsOutOfStock INT NOT NULL DEFAULT 0, SendMail INT NOT NULL DEFAULT 0,
    PayStatus INT NOT NULL DEFAULT 0, ShippingStatus INT NOT NULL DEFAULT 0, IsFinished INT NOT NULL DEFAULT 0,
    IsCancelled INT NOT NULL DEFAULT 0, OrderType INT NOT NULL DEFAULT 0, AreaCode TEXT NOT NULL DEFAULT '',
    LastModify INT NOT NULL DEFAULT 0
);

CREATE TABLE OrderProduct (
    OrderProductID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID INT NOT NULL, ProductID INT NOT NULL DEFAULT 0, ProductName TEXT NOT NULL DEFAULT '',
    Quantity INT NOT NULL DEFAULT 1, UnitPrice DECIMAL NOT NULL DEFAULT 0, SubPrice DECIMAL NOT NULL DEFAULT 0,
    IsDiscount INT NOT NULL DEFAULT 0, Items TEXT NOT NULL DEFAULT ''
);

-- the option items of an order item, copied from CustomFieldItem when the order is placed
CREATE TABLE OrderProductItem (
    OrderProductItemID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderProductID INT NOT NULL, OrderID INT NOT NULL, ItemID INT NOT NULL DEFAULT 0,
    ItemName TEXT NOT NULL DEFAULT '', Price DECIMAL NOT NULL DEFAULT 0
);

-- order feedback: Type 1 asks for a delivery time, other types are remarks or cancel reasons
CREATE TABLE OrderReview (
    OrderReviewID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID INT NOT NULL DEFAULT 0, Content TEXT NOT NULL DEFAULT '', Reply TEXT NOT NULL DEFAULT '',
    [Type] INT NOT NULL DEFAULT 0, AddTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, IP TEXT NOT NULL DEFAULT ''
);

-- Price: the default formula in W (weight), P (goods price), Q (quantity) and C (ceiling, SQL Server only)
CREATE TABLE Shipping (
    ShippingID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', Price TEXT NOT NULL DEFAULT '0', Description TEXT NOT NULL DEFAULT ''
);

-- two levels: ParentID 0 = top area; Code is the {Area} of order numbers
CREATE TABLE ShippingArea (
    ShippingAreaID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', Code TEXT NOT NULL DEFAULT '', ParentID INT NOT NULL DEFAULT 0,
    Description TEXT NOT NULL DEFAULT ''
);

-- the formula of a shipping method for one area, in place of the method's default
CREATE TABLE ShippingPrice (
    ShippingPriceID INTEGER PRIMARY KEY AUTOINCREMENT,
    ShippingAreaID INT NOT NULL, ShippingID INT NOT NULL, Expression TEXT NOT NULL DEFAULT ''
);

-- UserID: "account-or-email|partnerID"; Status 1 = offered to shoppers
CREATE TABLE Payment (
    PaymentID INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL DEFAULT '', InterfaceID INT NOT NULL DEFAULT 1, UserID TEXT NOT NULL DEFAULT '|',
    PrivateKey TEXT NOT NULL DEFAULT '', SupportCoins TEXT NOT NULL DEFAULT 'CNY', Description TEXT NOT NULL DEFAULT '',
    Status INT NOT NULL DEFAULT 0
);

INSERT INTO ShippingArea (ShippingAreaID, [Name], Code, ParentID, Description) VALUES (1, '北京', '010', 0, '');
INSERT INTO ShippingArea (ShippingAreaID, [Name], Code, ParentID, Description) VALUES (2, '朝阳区', '010', 1, '');

INSERT INTO Shipping (ShippingID, [Name], Price, Description) VALUES (1, '快递', '10+W*2', '3 天内送达');

-- one method a gateway; only offline payment is offered until the shop enters its merchant accounts
INSERT INTO Payment (PaymentID, [Name], InterfaceID, Description, Status) VALUES
    (1, '网下支付', 1, '银行汇款或货到付款', 1),
    (2, '支付宝支付', 2, '', 0),
    (3, '网银在线支付', 3, '', 0),
    (4, 'Paypal支付', 4, '', 0),
    (5, '贝宝支付', 5, '', 0),
    (6, '网银在线国际卡支付', 6, '', 0),
    (7, '快钱支付', 7, '', 0),
    (8, 'YeePay易宝支付', 8, '', 0),
    (9, 'IPS易捷支付', 9, '', 0),
    (10, '腾讯财付通即时到帐支付', 10, '', 0),
    (11, '支付宝鲜花支付', 11, '', 0),
    (12, '腾讯财付通中介担保支付', 12, '', 0);

-- adverts and the live-chat code
-- read positionally (SELECT *): 0 ADID, 2 Content; types: 1 static, 2 side, 3 custom (size and position), 8 live-chat code
CREATE TABLE AD (
    ADID INTEGER PRIMARY KEY,
    [Name] TEXT NOT NULL DEFAULT '', Content TEXT NOT NULL DEFAULT '', ADWidth INT NOT NULL DEFAULT 0,
    ADHight INT NOT NULL DEFAULT 0, ADTop INT NOT NULL DEFAULT 0, ADLeft INT NOT NULL DEFAULT 0,
    IsOpen INT NOT NULL DEFAULT 0, AdType INT NOT NULL DEFAULT 1
);

INSERT INTO AD (ADID, [Name], Content, IsOpen, AdType) VALUES (1, '首页横幅广告', '', 0, 1);
INSERT INTO AD (ADID, [Name], Content, IsOpen, AdType) VALUES (2, '页尾广告', '', 0, 1);
