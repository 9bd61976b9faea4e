/*
 * Drives the catalogue data classes directly, without the web site, and each test starts from a
 * database rebuilt by the constructor. The helpers call what the admin pages call, and every add
 * or move of a category is followed by ResetAllCategory before any ParentPath, ChildIDs or tree
 * order is read. Tree flattens the sorted category table into one string of dash-indented names,
 * so a single assertion checks both order and depth. Products come from one helper with fixed
 * prices and flags, and the currency checks run against the seeded currencies.
 */
using System;
using System.Data;
using System.Linq;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The rules of the category tree, products, the licence count and currencies, over a fresh database.</summary>
    public class CatalogueTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so these data objects are created again for
        /// each test, and the constructor runs Db.Fresh each time.
        /// </summary>
        private readonly CategoryDB categories = new CategoryDB();
        private readonly ProductDB products = new ProductDB();

        /// <summary>
        /// Runs before every test, so the counts asserted below never include rows added by another
        /// test in this class.
        /// </summary>
        public CatalogueTests() { Db.Fresh(); }

        /// <summary>Adds a category as CategoryAdd.aspx does.</summary>
        private int AddCategory(string name, int parentID)
        {
            // The arguments after the name and parent are fixed defaults. ResetAllCategory is then
            // called on the new ID, and the ParentPath and ChildIDs checks are made after it.
            int id = categories.AddCategory(name, "", parentID, true, 0, 12, false, true, "", "", "", "", DateTime.Now, 0);
            categories.ResetAllCategory(id);
            return id;
        }

        /// <summary>Moves a category under another parent as CategoryAdd.aspx does.</summary>
        private void Move(int id, string name, int parentID)
        {
            // The new parent is passed in the update. As with adding, the reset follows, and the
            // later tree and ChildIDs assertions are read after it.
            categories.UpdateCategory(id, name, "", parentID, true, "", "", 12, 0, 0, 0, 0, false, false, true, "", "", "", "", DateTime.Now, 0);
            categories.ResetAllCategory(id);
        }

        private string Tree(DataTable dt)
        {
            // Each row becomes its Name prefixed with Depth dashes, and the rows are joined by
            // spaces in table order, so A at depth 0 and A1 at depth 1 give "A -A1". The unboxing
            // cast to int requires the Depth column to hold Int32 values.
            return string.Join(" ", dt.Rows.Cast<DataRow>().Select(r => new string('-', (int)r["Depth"]) + r["Name"]));
        }

        private int AddProduct(string name, string categoryIDs, string customFields, bool isDiscount)
        {
            // ProductNo is "NO-" plus the name. Prices, storage and the other flags are constants,
            // and only the categories, custom fields and discount flag vary per call.
            return products.AddProduct(name, categoryIDs, "NO-" + name, "brand", customFields, "short", "piece", 1.5m, 100m, 80m, 5, "nopic.gif", "nopic.gif",
                "<p>text</p>", 10, -1, true, false, false, false, DateTime.Now, 1, false, true, isDiscount, "", "", 1);
        }

        [Fact]
        public void CategoryTreeKeepsOrderAndDepthAndAParentCannotBeItsOwnDescendant()
        {
            // Builds A with children A1 (holding A1x) and A2, plus B at the root. Creation order
            // decides sibling order, so A1 is listed before A2.
            int a = AddCategory("A", 0), b = AddCategory("B", 0), a1 = AddCategory("A1", a), a1x = AddCategory("A1x", a1), a2 = AddCategory("A2", a);
            Assert.Equal("A -A1 --A1x -A2 B", Tree(categories.GetSortCategories(true, false, false, false, false)));
            // ParentPath lists the ancestors from the root marker 0 down to the direct parent, so
            // for A1x it reads 0, then A's ID, then A1's ID.
            Assert.Equal("0," + a + "," + a1, categories.GetCategoryDetails(a1x).ParentPath);

            // the page refuses a new parent found in ChildIDs: the category itself and its descendants, nothing else
            var childIDs = categories.GetCategoryDetails(a1).ChildIDs.Split(',');
            // Both sides are sorted, so the check does not depend on the order in which ChildIDs
            // lists its IDs.
            Assert.Equal(new[] { a1, a1x }.Select(i => i.ToString()).OrderBy(s => s), childIDs.OrderBy(s => s));

            // Moving B under the deepest node, A1x, takes B from depth 0 to depth 3, and A's
            // ChildIDs must then include B as a descendant.
            Move(b, "B", a1x);
            Assert.Equal("A -A1 --A1x ---B -A2", Tree(categories.GetSortCategories(true, false, false, false, false)));
            Assert.Contains(b.ToString(), categories.GetCategoryDetails(a).ChildIDs.Split(','));

            // Moving A2 up swaps it with A1, and A1's whole subtree, including the moved B, still
            // follows A1 in the listing.
            categories.ChangeCatSort(a2, "U");
            Assert.Equal("A -A2 -A1 --A1x ---B", Tree(categories.GetSortCategories(true, false, false, false, false)));
            Assert.Equal("hidden", categories.GetCatArrayVisibility(1, a, "U"));
            Assert.Equal("visible", categories.GetCatArrayVisibility(1, a, "D"));

            // With A1 inactive, this listing drops A1 and everything beneath it, A1x and B
            // included, although only A1's status was changed.
            categories.ChangeActiveStatus(a1, false);
            Assert.Equal("A -A2", Tree(categories.GetSortCategories(false, false, true, true, false)));

            // Deleting A1 also removes A1x and B, since the listing that still includes inactive
            // rows then shows only A and A2. A is reset afterwards, so its tree data match its
            // remaining child.
            categories.DeleteCategory(a1);
            categories.ResetAllCategory(a);
            Assert.Equal("A -A2", Tree(categories.GetSortCategories(true, false, false, false, false)));
            Assert.Equal("hidden", categories.GetCatArrayVisibility(1, a, "D"));
        }

        [Fact]
        public void ProductsAreAddedUpdatedDeletedAndFlagged()
        {
            // Boots sits under Shoes, so a product filed only in Boots is still counted by the
            // Shoes listing.
            int shoes = AddCategory("Shoes", 0), boots = AddCategory("Boots", shoes), hats = AddCategory("Hats", 0);
            // The custom-field string pairs 1 with the value red, and the first CustomFieldValues
            // row reads back red.
            new ProductFieldDB().AddProductField("Colour", "red,blue", false, false);
            int id = AddProduct("Boot", boots.ToString(), "|1|red", true);

            var p = products.GetProductDetails(id);
            Assert.Equal(1, p.Status);
            Assert.True(p.IsForSale);
            Assert.Equal("red", p.CustomFieldValues.Rows[0]["FieldValue"]);
            Assert.Equal(1, products.GetCategoryProductsTable(shoes).Rows.Count);
            Assert.Equal(boots, new CatProductDB().GetFirstProductCategoryID(id));

            // The category list is replaced by Hats and Shoes, so the Boots link is dropped rather
            // than kept. The argument that was -1 at creation is now 3, and it reads back as
            // MiniNum.
            products.UpdateProduct(id, hats + "," + shoes, "Hat", "NO-1", "brand", "|1|blue", "short", "piece", 2m, 100m, 80m, 5, "nopic.gif", "nopic.gif",
                "", 10, 3, true, false, false, false, DateTime.Now, 1, false, true, true, "", "", 1);
            p = products.GetProductDetails(id);
            Assert.Equal("Hat", p.Name);
            Assert.Equal(3, p.MiniNum);
            Assert.Equal("blue", p.CustomFieldValues.Rows[0]["FieldValue"]);
            Assert.True(new CatProductDB().IsCatProductExist(hats, id));
            Assert.False(new CatProductDB().IsCatProductExist(boots, id));

            products.ChangeProductCommend(id, 1);
            products.ChangeProductIsForSale(id, 0);
            products.UpdateProductHits(id, 1);
            // The helper creates the product with storage 10, so a change of -4 leaves 6.
            products.UpdateStorage(id, -4);
            p = products.GetProductDetails(id);
            Assert.True(p.IsCommend);
            Assert.False(p.IsForSale);
            Assert.Equal(6, p.Storage);
            // The search on "Ha" matches the renamed product "Hat".
            Assert.Equal(1, products.SearchProducts("Ha", 0).Tables[0].Rows.Count);
            // GetTopList returns an open reader, which is closed once its first row has been seen.
            var commended = products.GetTopList("0", "Commend", 10);
            Assert.True(commended.Read());
            commended.Close();

            // Status -1 keeps the product readable by ID but removes it from search and from the
            // category-0 listing.
            products.ChangeProductStatus(id, -1);
            Assert.Equal(-1, products.GetProductDetails(id).Status);
            Assert.Equal(0, products.SearchProducts("", 0).Tables[0].Rows.Count);
            Assert.Equal(0, products.GetCategoryProductsTable(0).Rows.Count);
            // An unknown ID gives details with Status -1 rather than throwing.
            Assert.Equal(-1, products.GetProductDetails(999).Status);
        }

        [Fact]
        public void MemberPriceIsKeptWithTheFlagThatLetsGroupsDiscountIt()
        {
            // Neither product is put in a category, and an empty category string is accepted.
            int discounted = AddProduct("Cap", "", "", true), plain = AddProduct("Scarf", "", "", false);
            // UpdatePrice sets the market and member prices together and leaves IsDiscount as it
            // was at creation.
            products.UpdatePrice(discounted, 120m, 90.5m);
            var p = products.GetProductDetails(discounted);
            Assert.Equal(120m, p.MarketPrice);
            Assert.Equal(90.5m, p.MemberPrice);
            Assert.True(p.IsDiscount);
            Assert.False(products.GetProductDetails(plain).IsDiscount);
            // The category-0 listing carries MemberPrice too, and DataTable.Select filters it here
            // by the product's ID.
            Assert.Equal(90.5m, products.GetCategoryProductsTable(0).Select("ProductID = " + discounted)[0]["MemberPrice"]);
        }

        [Fact]
        public void LicenceCapCountsTheProductsNotDeleted()
        {
            int first = AddProduct("One", "", "", true);
            AddProduct("Two", "", "", true);
            // Two products are added, then one is marked -1, and GetProductNum drops from 2 to 1.
            Assert.Equal(2, products.GetProductNum());
            products.ChangeProductStatus(first, -1);
            Assert.Equal(1, products.GetProductNum());
            Assert.Equal(150, new ConfigDB().ValidateLicense("http://www.meltaro.example/").ProductNum);
        }

        [Fact]
        public void TheDefaultCurrencyAndTheLastOneCannotBeDeleted()
        {
            var currencies = new CurrencyDB();
            int cny = currencies.GetCurrencyIDByCode("CNY");
            Assert.Equal("RMB￥", currencies.GetDefaultCurrencySign());
            // CNY is both the default and the only currency, so the delete is refused and the
            // count stays 1.
            currencies.DeleteCurrency(cny);
            Assert.Equal(1, currencies.GetCurrentyNum());

            int usd = currencies.AddCurrency("美元", "USD", "U.S.＄", 0.14m, false);
            Assert.False(currencies.GetCurrencyDetails(usd).IsDefault);
            // SetDefaultCurrency moves the flag: USD gains it and CNY loses it.
            currencies.SetDefaultCurrency(usd);
            Assert.False(currencies.GetCurrencyDetails(cny).IsDefault);
            Assert.Equal("U.S.＄", currencies.GetDefaultCurrencySign());

            // Passing false as the last argument of the update still leaves USD as the default.
            currencies.UpdateCurrency(usd, "美元", "USD", "US$", 0.15m, false);
            Assert.True(currencies.GetCurrencyDetails(usd).IsDefault);
            // USD is the default, so its delete is refused. CNY, no longer the default, can be
            // deleted, which leaves USD as the last currency, and its second delete is refused as
            // well.
            currencies.DeleteCurrency(usd);
            Assert.Equal(2, currencies.GetCurrentyNum());
            currencies.DeleteCurrency(cny);
            Assert.Equal(1, currencies.GetCurrentyNum());
            currencies.DeleteCurrency(usd);
            Assert.Equal("US$", currencies.GetDefaultCurrencySign());
        }
    }
}
