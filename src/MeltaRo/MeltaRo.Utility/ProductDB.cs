using System;
using System.Data;
using System.Data.OleDb;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Product details
    /// </summary>
    public class ProductDetails
    {
        /// <summary>
        /// Product ID
        /// </summary>
        public int ProductID;
        /// <summary>
        /// Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Product number
        /// </summary>
        public string ProductNo;
        /// <summary>
        /// Brand
        /// </summary>
        public string Brand;
        /// <summary>
        /// Short description
        /// </summary>
        public string ShortDesc;
        /// <summary>
        /// Unit
        /// </summary>
        public string Unit;
        /// <summary>
        /// Unit weight
        /// </summary>
        public decimal Weight;
        /// <summary>
        /// Market price
        /// </summary>
        public decimal MarketPrice;
        /// <summary>
        /// Member price (members of a group pay it times the group's discount when IsDiscount)
        /// </summary>
        public decimal MemberPrice;
        /// <summary>
        /// Score given for buying it
        /// </summary>
        public int Score;
        /// <summary>
        /// Thumbnail file in Upload/
        /// </summary>
        public string ThumbnailImg;
        /// <summary>
        /// Picture file in Upload/
        /// </summary>
        public string ProductImg;
        /// <summary>
        /// Description (HTML)
        /// </summary>
        public string Description;
        /// <summary>
        /// Stock
        /// </summary>
        public int Storage;
        /// <summary>
        /// Stock alert level, -1 for no alert
        /// </summary>
        public int MiniNum;
        /// <summary>
        /// Whether it is for sale
        /// </summary>
        public bool IsForSale;
        /// <summary>
        /// Recommended
        /// </summary>
        public bool IsCommend;
        /// <summary>
        /// Hot
        /// </summary>
        public bool IsHot;
        /// <summary>
        /// Special offer
        /// </summary>
        public bool IsSpecialOffer;
        /// <summary>
        /// Status: 1 shown, 0 hidden, -1 deleted (also for a product that does not exist)
        /// </summary>
        public int Status;
        /// <summary>
        /// Virtual product
        /// </summary>
        public bool IsVirtual;
        /// <summary>
        /// Whether it can be reviewed
        /// </summary>
        public bool CanReview;
        /// <summary>
        /// Whether member groups get their discount on it
        /// </summary>
        public bool IsDiscount;
        /// <summary>
        /// Related product IDs, separated by ','
        /// </summary>
        public string RelatedProductIDs;
        /// <summary>
        /// Related picture files in Upload/relatedImgs/, separated by ','
        /// </summary>
        public string RelatedImgs;
        /// <summary>
        /// Minimum quantity to buy
        /// </summary>
        public int Min;
        /// <summary>
        /// Values of the category fields: FieldID, FieldName, FieldValue
        /// </summary>
        public DataTable CustomFieldValues;
    }

    /// <summary>
    /// Product database operations
    /// </summary>
    public class ProductDB
    {
        /// <summary>
        /// All list queries share these columns, so every list gives the same set in the same
        /// order.
        /// </summary>
        private const string ListColumns = "ProductID,[Name],ProductNo,Brand,ShortDesc,Unit,MarketPrice,MemberPrice,ThumbnailImg,ProductImg,Storage,Score,Sort,Hits,AddTime,Status,IsForSale,IsCommend,IsHot,IsSpecialOffer,IsVirtual,IsDiscount";
        /// <summary>
        /// Readers of these columns go by position: ItemName is at 4 and Price at 5.
        /// </summary>
        private const string ItemColumns = "ItemID,ShopProductID,ProductID,FieldID,ItemName,Price,IsSelected";

        /// <summary>The whole numbers of a ','-separated list, "0" when there are none (no record has ID 0).</summary>
        private static string IDList(string ids)
        {
            // Only pieces that parse as int are kept, so the text put into SQL holds nothing but
            // signed whole numbers. Repeats are kept. Example: " 3, x,7,," gives "3,7", and "+5"
            // gives "5".
            string result = "";
            foreach (string s in (ids ?? "").Split(','))
            {
                int id;
                if (int.TryParse(s.Trim(), out id))
                    result += (result == "" ? "" : ",") + id;
            }
            // "0" keeps "IN (...)" valid SQL when the list is empty, because "IN ()" would not
            // parse.
            return result == "" ? "0" : result;
        }

        /// <summary>The condition for products in a category or its sub-categories (0 = every category).</summary>
        private static string InCategory(int categoryID)
        {
            if (categoryID == 0)
                return "";
            string ids = new CategoryDB().GetCategoryDetails(categoryID).ChildIDs;
            // The result starts with " AND", so it must follow a WHERE that already has a
            // condition and come before any ORDER BY. When ChildIDs is null or empty, only the
            // category itself is searched.
            return " AND ProductID IN (SELECT ProductID FROM CatProduct WHERE CategoryID IN (" + IDList(ids == null || ids == "" ? categoryID.ToString() : ids) + "))";
        }

        /// <summary>The condition and order for a list tag: New, Commend, Hot or SpecialOffer.</summary>
        private static string Tagged(string tag)
        {
            // Each result holds both the extra condition and the ORDER BY, so it must be appended
            // last. The match is case-sensitive, and any other text gets the default order with no
            // filter. Every order ends with the unique ProductID, so equal Sort or AddTime values
            // still give a fixed order and TOP returns no extra tied rows.
            switch (tag)
            {
                case "New": return " ORDER BY AddTime DESC, ProductID DESC";
                case "Commend": return " AND IsCommend = 1 ORDER BY Sort, ProductID DESC";
                case "Hot": return " AND IsHot = 1 ORDER BY Sort, ProductID DESC";
                case "SpecialOffer": return " AND IsSpecialOffer = 1 ORDER BY Sort, ProductID DESC";
                default: return " ORDER BY Sort, ProductID DESC";
            }
        }

        /// <summary>
        /// Searches the products that are not deleted by name or number, in a category and its sub-categories (0 = all)
        /// </summary>
        public DataSet SearchProducts(string keyword, int categoryID)
        {
            DataSet result = new DataSet();
            // The keyword is bound twice, once for each "?". An empty keyword gives "%%", which
            // matches every row whose Name or ProductNo is not NULL. % and _ in the keyword act as
            // wildcards.
            result.Tables.Add(Table("SELECT " + ListColumns + " FROM Product WHERE Status <> -1 AND ([Name] LIKE ? OR ProductNo LIKE ?)" + InCategory(categoryID)
                + " ORDER BY Sort, ProductID DESC", "%" + keyword + "%", "%" + keyword + "%"));
            return result;
        }

        /// <summary>
        /// Gets the shown products for the lists: name, number, brand, a category (and its sub-categories; "0" = all), a tag (New, Commend, Hot, SpecialOffer or "") and how many ("" = all)
        /// </summary>
        public DataSet GetProducts(string keyword, string productNo, string brand, string categoryID, string tag, string top)
        {
            DataSet result = new DataSet();
            // top "" leaves TOP out. Otherwise top and categoryID go through int.Parse, which
            // throws FormatException on anything but a whole number. A NULL Name, ProductNo or
            // Brand never matches LIKE, even with empty search text.
            result.Tables.Add(Table("SELECT " + (top == "" ? "" : "TOP " + int.Parse(top) + " ") + ListColumns + " FROM Product WHERE Status = 1 AND [Name] LIKE ? AND ProductNo LIKE ? AND Brand LIKE ?"
                + InCategory(int.Parse(categoryID)) + Tagged(tag), "%" + keyword + "%", "%" + productNo + "%", "%" + brand + "%"));
            return result;
        }

        /// <summary>
        /// Gets the first shown products of a list tag (New, Commend, Hot, SpecialOffer; "" = all) in a category ("0" = all)
        /// </summary>
        public OleDbDataReader GetTopList(string categoryID, string tag, int top)
        {
            // The reader is returned open, and the caller must close it.
            return Reader("SELECT TOP " + top + " " + ListColumns + " FROM Product WHERE Status = 1" + InCategory(int.Parse(categoryID)) + Tagged(tag));
        }

        /// <summary>
        /// Gets the shown products of a category and its sub-categories (0 = all)
        /// </summary>
        public DataTable GetCategoryProductsTable(int categoryID)
        {
            return Table("SELECT " + ListColumns + " FROM Product WHERE Status = 1" + InCategory(categoryID) + " ORDER BY Sort, ProductID DESC");
        }

        /// <summary>
        /// Gets the products (not deleted) whose IDs are in a ','-separated list
        /// </summary>
        public DataTable GetRelatedProducts(string productIDs)
        {
            return Table("SELECT " + ListColumns + " FROM Product WHERE Status <> -1 AND ProductID IN (" + IDList(productIDs) + ") ORDER BY Sort, ProductID DESC");
        }

        /// <summary>
        /// Gets the products (not deleted) whose IDs are in a ','-separated list
        /// </summary>
        public DataSet GetProductByProductIDs(string productIDs)
        {
            DataSet result = new DataSet();
            result.Tables.Add(GetRelatedProducts(productIDs));
            return result;
        }

        /// <summary>
        /// Gets a product's details; a product that does not exist comes back with Status -1
        /// </summary>
        public ProductDetails GetProductDetails(int productID)
        {
            // The typed getters below read by position, so this column order must match indexes 0
            // to 25. Each of these columns must be non-NULL, because GetString, GetInt32 and the
            // others throw on DBNull.
            OleDbDataReader myReader = Reader("SELECT ProductID,[Name],ProductNo,Brand,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,Storage,MiniNum,"
                + "IsForSale,IsCommend,IsHot,IsSpecialOffer,Status,IsVirtual,CanReview,IsDiscount,RelatedProductIDs,RelatedImgs,[Min] FROM Product WHERE ProductID = " + productID);
            ProductDetails result = new ProductDetails();
            // Status is set to -1 before reading, so a product that is not found reads as deleted.
            // Its other fields stay null or 0.
            result.Status = -1;
            if (myReader.Read())
            {
                result.ProductID = myReader.GetInt32(0);
                result.Name = myReader.GetString(1);
                result.ProductNo = myReader.GetString(2);
                result.Brand = myReader.GetString(3);
                result.ShortDesc = myReader.GetString(4);
                result.Unit = myReader.GetString(5);
                result.Weight = myReader.GetDecimal(6);
                result.MarketPrice = myReader.GetDecimal(7);
                result.MemberPrice = myReader.GetDecimal(8);
                result.Score = myReader.GetInt32(9);
                result.ThumbnailImg = myReader.GetString(10);
                result.ProductImg = myReader.GetString(11);
                result.Description = myReader.GetString(12);
                result.Storage = myReader.GetInt32(13);
                result.MiniNum = myReader.GetInt32(14);
                result.IsForSale = myReader.GetValue(15).ToString() == "1";
                result.IsCommend = myReader.GetBoolean(16);
                result.IsHot = myReader.GetBoolean(17);
                result.IsSpecialOffer = myReader.GetBoolean(18);
                result.Status = myReader.GetInt32(19);
                result.IsVirtual = myReader.GetBoolean(20);
                result.CanReview = myReader.GetBoolean(21);
                result.IsDiscount = myReader.GetBoolean(22);
                result.RelatedProductIDs = myReader.GetString(23);
                result.RelatedImgs = myReader.GetString(24);
                result.Min = myReader.GetInt32(25);
            }
            // The reader is closed before the next query. The field values are loaded even for a
            // missing product and then come back as an empty table.
            myReader.Close();
            // Ordering by ProductFieldValueID keeps the order in which SaveCategoriesAndFields
            // inserted the values.
            result.CustomFieldValues = Table("SELECT ProductFieldValue.FieldID,ProductField.FieldName,ProductFieldValue.FieldValue FROM ProductFieldValue INNER JOIN ProductField"
                + " ON ProductFieldValue.FieldID = ProductField.ProductFieldID WHERE ProductFieldValue.ProductID = " + productID + " ORDER BY ProductFieldValue.ProductFieldValueID");
            return result;
        }

        /// <summary>
        /// Gets a product's name
        /// </summary>
        public string GetProductName(int productID)
        {
            OleDbDataReader myReader = Reader("SELECT [Name] FROM Product WHERE ProductID = " + productID);
            // A product that does not exist gives "".
            string name = myReader.Read() ? myReader.GetString(0) : "";
            myReader.Close();
            return name;
        }

        /// <summary>
        /// Names of the first 10 shown products that start with the text, separated by '|'
        /// </summary>
        public string GetProductNameByAjax(string prefix)
        {
            // The prefix is bound as a parameter with "%" after it, so only names starting with it
            // match. An empty prefix gives the first 10 names in order. Example result:
            // "Apple|Apricot".
            OleDbDataReader myReader = Reader("SELECT TOP 10 [Name] FROM Product WHERE Status = 1 AND [Name] LIKE ? ORDER BY [Name]", prefix + "%");
            string names = "";
            while (myReader.Read())
                names += (names == "" ? "" : "|") + myReader.GetString(0);
            myReader.Close();
            return names;
        }

        /// <summary>
        /// Counts the products that are not deleted (for the free version's product limit)
        /// </summary>
        public int GetProductNum()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM Product WHERE Status <> -1", myConnection);
            myConnection.Open();
            // Count(*) returns a row even on an empty table, so this gives 0 rather than null.
            int count = int.Parse(myCommand.ExecuteScalar().ToString());
            myConnection.Close();
            return count;
        }

        /// <summary>
        /// Adds a product with its categories ("1,5,7") and category field values ("|fieldID|value|fieldID|value")
        /// </summary>
        /// <returns>the new ProductID</returns>
        public int AddProduct(string name, string categoryIDs, string productNo, string brand, string customFields, string shortDesc, string unit,
            decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, int storage, int miniNum,
            bool isForSale, bool isCommend, bool isHot, bool isSpecialOffer, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount,
            string relatedProductIDs, string relatedImgs, int min)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // OleDb binds "?" parameters by position, not by name, so the AddWithValue calls below
            // must follow the order of the "?" marks in this text. The @ names are ignored. Score,
            // storage, miniNum, status and min are ints, so concatenating them only writes digits.
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Product ([Name],ProductNo,Brand,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,"
                + "Storage,MiniNum,IsForSale,IsCommend,IsHot,IsSpecialOffer,AddTime,Status,IsVirtual,CanReview,IsDiscount,RelatedProductIDs,RelatedImgs,[Min]) VALUES (?,?,?,?,?,?,?,?,"
                + score + ",?,?,?," + storage + "," + miniNum + "," + Flags(isForSale, isCommend, isHot, isSpecialOffer) + ",?," + status + "," + Flags(isVirtual, canReview, isDiscount)
                + ",?,?," + min + ")", myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@ProductNo", productNo);
            myCommand.Parameters.AddWithValue("@Brand", brand);
            myCommand.Parameters.AddWithValue("@ShortDesc", shortDesc);
            myCommand.Parameters.AddWithValue("@Unit", unit);
            myCommand.Parameters.AddWithValue("@Weight", weight);
            myCommand.Parameters.AddWithValue("@MarketPrice", marketPrice);
            myCommand.Parameters.AddWithValue("@MemberPrice", memberPrice);
            myCommand.Parameters.AddWithValue("@ThumbnailImg", thumbnailImg);
            myCommand.Parameters.AddWithValue("@ProductImg", productImg);
            myCommand.Parameters.AddWithValue("@Description", description);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            // relatedProductIDs and relatedImgs must not be null, because Trim is called on them.
            myCommand.Parameters.AddWithValue("@RelatedProductIDs", relatedProductIDs.Trim());
            myCommand.Parameters.AddWithValue("@RelatedImgs", relatedImgs.Trim());
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // SELECT @@IDENTITY gives the last identity made on this connection, so it must run on
            // the same open connection right after the insert and before any other insert.
            // SaveCategoriesAndFields comes after it.
            int productID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            SaveCategoriesAndFields(myConnection, productID, categoryIDs, customFields);
            myConnection.Close();
            return productID;
        }

        /// <summary>
        /// Updates a product with its categories ("1,5,7") and category field values ("|fieldID|value|fieldID|value")
        /// </summary>
        public void UpdateProduct(int productID, string categoryIDs, string name, string productNo, string brand, string customFields, string shortDesc, string unit,
            decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, int storage, int miniNum,
            bool isForSale, bool isCommend, bool isHot, bool isSpecialOffer, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount,
            string relatedProductIDs, string relatedImgs, int min)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // As in AddProduct, the AddWithValue calls below must follow the order of the "?"
            // marks. AddTime is overwritten with the value passed in.
            OleDbCommand myCommand = new OleDbCommand("UPDATE Product SET [Name] = ?,ProductNo = ?,Brand = ?,ShortDesc = ?,Unit = ?,Weight = ?,MarketPrice = ?,MemberPrice = ?,Score = " + score
                + ",ThumbnailImg = ?,ProductImg = ?,Description = ?,Storage = " + storage + ",MiniNum = " + miniNum + ",IsForSale = " + (isForSale ? "1" : "0")
                + ",IsCommend = " + (isCommend ? "1" : "0") + ",IsHot = " + (isHot ? "1" : "0") + ",IsSpecialOffer = " + (isSpecialOffer ? "1" : "0") + ",AddTime = ?,Status = " + status
                + ",IsVirtual = " + (isVirtual ? "1" : "0") + ",CanReview = " + (canReview ? "1" : "0") + ",IsDiscount = " + (isDiscount ? "1" : "0")
                + ",RelatedProductIDs = ?,RelatedImgs = ?,[Min] = " + min + " WHERE ProductID = " + productID, myConnection);
            myCommand.Parameters.AddWithValue("@Name", name);
            myCommand.Parameters.AddWithValue("@ProductNo", productNo);
            myCommand.Parameters.AddWithValue("@Brand", brand);
            myCommand.Parameters.AddWithValue("@ShortDesc", shortDesc);
            myCommand.Parameters.AddWithValue("@Unit", unit);
            myCommand.Parameters.AddWithValue("@Weight", weight);
            myCommand.Parameters.AddWithValue("@MarketPrice", marketPrice);
            myCommand.Parameters.AddWithValue("@MemberPrice", memberPrice);
            myCommand.Parameters.AddWithValue("@ThumbnailImg", thumbnailImg);
            myCommand.Parameters.AddWithValue("@ProductImg", productImg);
            myCommand.Parameters.AddWithValue("@Description", description);
            myCommand.Parameters.AddWithValue("@AddTime", addTime);
            myCommand.Parameters.AddWithValue("@RelatedProductIDs", relatedProductIDs.Trim());
            myCommand.Parameters.AddWithValue("@RelatedImgs", relatedImgs.Trim());
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The old category links and field values are removed before the new ones are written,
            // so the lists replace rather than add. An empty categoryIDs leaves the product in no
            // category.
            new OleDbCommand("DELETE FROM CatProduct WHERE ProductID = " + productID, myConnection).ExecuteNonQuery();
            new OleDbCommand("DELETE FROM ProductFieldValue WHERE ProductID = " + productID, myConnection).ExecuteNonQuery();
            SaveCategoriesAndFields(myConnection, productID, categoryIDs, customFields);
            myConnection.Close();
        }

        /// <summary>
        /// Joins the flags as 1 or 0 with ',' to fill consecutive columns of an INSERT. Example:
        /// (true, false, true, false) gives "1,0,1,0". No flags give "".
        /// </summary>
        private static string Flags(params bool[] flags)
        {
            string result = "";
            foreach (bool flag in flags)
                result += (result == "" ? "" : ",") + (flag ? "1" : "0");
            return result;
        }

        private static void SaveCategoriesAndFields(OleDbConnection myConnection, int productID, string categoryIDs, string customFields)
        {
            // IDList gives "0" when no number is found, so the check below skips it and no link to
            // category 0 is made. A repeated ID is inserted twice.
            foreach (string categoryID in IDList(categoryIDs).Split(','))
                if (categoryID != "0")
                    new OleDbCommand("INSERT INTO CatProduct (CategoryID,ProductID) VALUES (" + categoryID + "," + productID + ")", myConnection).ExecuteNonQuery();
            // The format starts with '|', so parts[0] is empty, and pairs start at 1 and step by
            // 2. An ID with no value after it is ignored, and so is a pair whose ID is not a
            // number. Example: "|3|Red|8|XL" gives parts "", "3", "Red", "8", "XL" and saves (3,
            // Red) and (8, XL). A null customFields throws here.
            string[] parts = customFields.Split('|');
            for (int i = 1; i + 1 < parts.Length; i += 2)
            {
                int fieldID;
                if (!int.TryParse(parts[i], out fieldID))
                    continue;
                OleDbCommand myCommand = new OleDbCommand("INSERT INTO ProductFieldValue (ProductID,FieldID,FieldValue) VALUES (" + productID + "," + fieldID + ",?)", myConnection);
                myCommand.Parameters.AddWithValue("@FieldValue", parts[i + 1]);
                myCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the related picture files (',' list)
        /// </summary>
        public void UpdateRelatedImgs(int productID, string relatedImgs)
        {
            Execute("UPDATE Product SET RelatedImgs = ? WHERE ProductID = " + productID, relatedImgs);
        }

        /// <summary>
        /// Updates the market and member prices
        /// </summary>
        public void UpdatePrice(int productID, decimal marketPrice, decimal memberPrice)
        {
            Execute("UPDATE Product SET MarketPrice = ?,MemberPrice = ? WHERE ProductID = " + productID, marketPrice, memberPrice);
        }

        /// <summary>
        /// Updates the place in the lists (lower first)
        /// </summary>
        public void UpdateSort(int productID, int sort)
        {
            Execute("UPDATE Product SET Sort = " + sort + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Adds to the hit count
        /// </summary>
        public void UpdateProductHits(int productID, int hits)
        {
            // The count is added in SQL, so two calls at once both count instead of one
            // overwriting the other.
            Execute("UPDATE Product SET Hits = Hits + " + hits + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Adds to the stock (a negative quantity takes from it)
        /// </summary>
        public void UpdateStorage(int productID, int quantity)
        {
            // The change is applied to the stored value in SQL, so calls at once add up. Nothing
            // here keeps Storage from going below 0.
            Execute("UPDATE Product SET Storage = Storage + " + quantity + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets the status: 1 shown, 0 hidden, -1 deleted
        /// </summary>
        public void ChangeProductStatus(int productID, int status)
        {
            // -1 keeps the row. The queries and the count that use Status <> -1 then leave it out.
            Execute("UPDATE Product SET Status = " + status + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets whether it is for sale (1/0)
        /// </summary>
        public void ChangeProductIsForSale(int productID, int isForSale)
        {
            Execute("UPDATE Product SET IsForSale = " + isForSale + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets whether it is recommended (1/0)
        /// </summary>
        public void ChangeProductCommend(int productID, int isCommend)
        {
            Execute("UPDATE Product SET IsCommend = " + isCommend + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets whether it is a special offer (1/0)
        /// </summary>
        public void ChangeProductSpecial(int productID, int isSpecialOffer)
        {
            Execute("UPDATE Product SET IsSpecialOffer = " + isSpecialOffer + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets whether it is hot (1/0)
        /// </summary>
        public void ChangeProductHot(int productID, int isHot)
        {
            Execute("UPDATE Product SET IsHot = " + isHot + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Sets whether it is virtual (1/0)
        /// </summary>
        public void ChangeProductVirtual(int productID, int isVirtual)
        {
            Execute("UPDATE Product SET IsVirtual = " + isVirtual + " WHERE ProductID = " + productID);
        }

        /// <summary>
        /// Gets the option fields of a product, or of the cart ID an unsaved product keeps them under (CustomFieldID, ProductID, FieldName, IsMultiple, IsCountable, Status, ShopProductID)
        /// </summary>
        public OleDbDataReader GetProductCustomFields(string productID)
        {
            // productID is text because fields of an unsaved product are kept under a cart ID. It
            // is bound as a parameter. The reader is returned open for the caller to close.
            return Reader("SELECT CustomFieldID,ProductID,FieldName,IsMultiple,IsCountable,Status,ShopProductID FROM ProductCustomField WHERE ProductID = ? ORDER BY CustomFieldID", productID);
        }

        /// <summary>
        /// Adds an option field; returns its CustomFieldID
        /// </summary>
        public int AddProductCustomField(string productID, string fieldName, bool isMultiple, bool isCountable, int status, int shopProductID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO ProductCustomField (ProductID,FieldName,IsMultiple,IsCountable,Status,ShopProductID) VALUES (?,?,"
                + Flags(isMultiple, isCountable) + "," + status + "," + shopProductID + ")", myConnection);
            myCommand.Parameters.AddWithValue("@ProductID", productID);
            myCommand.Parameters.AddWithValue("@FieldName", fieldName);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // As in AddProduct, @@IDENTITY must run on the same connection right after the insert.
            int fieldID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());
            myConnection.Close();
            return fieldID;
        }

        /// <summary>
        /// Adds an option field with its first item
        /// </summary>
        public void AddProductCustomField(string productID, string fieldName, bool isMultiple, bool isCountable, int status, int shopProductID, string itemName, decimal price, bool isSelected)
        {
            // The field is inserted first so that its new CustomFieldID can be given to the item.
            AddCustomFieldItem(shopProductID, productID, AddProductCustomField(productID, fieldName, isMultiple, isCountable, status, shopProductID), itemName, price, isSelected);
        }

        /// <summary>
        /// Renames an option field and sets its switches
        /// </summary>
        public void UpdateProductCustomField(int customFieldID, string fieldName, bool isMultiple, bool isCountable)
        {
            Execute("UPDATE ProductCustomField SET FieldName = ?,IsMultiple = " + (isMultiple ? "1" : "0") + ",IsCountable = " + (isCountable ? "1" : "0")
                + " WHERE CustomFieldID = " + customFieldID, fieldName);
        }

        /// <summary>
        /// Deletes an option field with its items
        /// </summary>
        public void DeleteProductCustomField(int customFieldID)
        {
            // Items are deleted before their field, so none are left pointing at a field that is
            // gone.
            Execute("DELETE FROM CustomFieldItem WHERE FieldID = " + customFieldID);
            Execute("DELETE FROM ProductCustomField WHERE CustomFieldID = " + customFieldID);
        }

        /// <summary>
        /// Whether several items of the option field can be chosen
        /// </summary>
        public bool IsFieldMultiple(int customFieldID)
        {
            OleDbDataReader myReader = Reader("SELECT IsMultiple FROM ProductCustomField WHERE CustomFieldID = " + customFieldID);
            // A field that does not exist reads as not multiple.
            bool result = myReader.Read() && myReader.GetBoolean(0);
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Adds an item (with its extra price) to an option field
        /// </summary>
        public void AddCustomFieldItem(int shopProductID, string productID, int customFieldID, string itemName, decimal price, bool isSelected)
        {
            Execute("INSERT INTO CustomFieldItem (ShopProductID,ProductID,FieldID,ItemName,Price,IsSelected) VALUES (" + shopProductID + ",?," + customFieldID + ",?,?,"
                + (isSelected ? "1" : "0") + ")", productID, itemName, price);
        }

        /// <summary>
        /// Deletes an item of an option field
        /// </summary>
        public void DeleteCustomFieldItem(int itemID)
        {
            Execute("DELETE FROM CustomFieldItem WHERE ItemID = " + itemID);
        }

        /// <summary>
        /// Gets the items of an option field
        /// </summary>
        public DataTable GetFieldItems(int customFieldID)
        {
            return Table("SELECT " + ItemColumns + " FROM CustomFieldItem WHERE FieldID = " + customFieldID + " ORDER BY ItemID");
        }

        /// <summary>
        /// Gets the items whose IDs are in a ','-separated list (item name at 4, extra price at 5)
        /// </summary>
        public OleDbDataReader GetProductFieldItems(string itemIDs)
        {
            // IDList turns an empty or non-numeric list into "0", which returns no rows. The
            // reader is returned open.
            return Reader("SELECT " + ItemColumns + " FROM CustomFieldItem WHERE ItemID IN (" + IDList(itemIDs) + ") ORDER BY ItemID");
        }

        /// <summary>
        /// Gets every item name and price used so far, once each
        /// </summary>
        public DataTable GetExistFieldItems()
        {
            return Table("SELECT DISTINCT ItemName,Price FROM CustomFieldItem ORDER BY ItemName,Price");
        }

        /// <summary>
        /// Deletes the option fields and items kept under a cart ID for a product not yet saved
        /// </summary>
        public void ClearTempCustomField(string shoppingCartID)
        {
            // Items are deleted before their fields, as in DeleteProductCustomField.
            Execute("DELETE FROM CustomFieldItem WHERE ProductID = ?", shoppingCartID);
            Execute("DELETE FROM ProductCustomField WHERE ProductID = ?", shoppingCartID);
        }

        /// <summary>
        /// Gives a newly added product the option fields and items kept for it under this session's cart ID
        /// </summary>
        public void AddProductFields(int productID)
        {
            // The cart ID must be the one the fields were created under. With a different one,
            // nothing is moved.
            string shoppingCartID = new ShoppingCartDB().GetShoppingCartId();
            // ProductID is compared as text here, so the new ID is written in the same text form
            // as the cart ID.
            Execute("UPDATE CustomFieldItem SET ProductID = ? WHERE ProductID = ?", productID.ToString(), shoppingCartID);
            Execute("UPDATE ProductCustomField SET ProductID = ? WHERE ProductID = ?", productID.ToString(), shoppingCartID);
        }
    }
}
