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
    SmtpServer, SmtpMailbox, SmtpPort, ShopStopWords, AliPaySettings, Settings, UKeyCode, uKeyEnabled)
VALUES (1, 'MeltaRo', 'http://127.0.0.1:8080/', 'MeltaRo', 'shop@meltaro.example', 'MeltaRo 网上商城', 'Copyright MeltaRo',
    '127.0.0.1', 'shop@meltaro.example', '2525', '本店暂停营业', '0|', '1||||', '', 0);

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

-- issue 5: cart, orders, order feedback, shipping, payments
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
