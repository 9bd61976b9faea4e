using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text;
using static MeltaRo.Utility.OleDbHelper;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Order details
    /// </summary>
    public class OrderDetails
    {
        /// <summary>
        /// Order ID
        /// </summary>
        public int OrderID;
        /// <summary>
        /// Order number, made from Config.OrderNumberRule
        /// </summary>
        public string OrderNo;
        /// <summary>
        /// Member who ordered, 0 for a guest
        /// </summary>
        public int MemberID;
        /// <summary>
        /// Time of ordering
        /// </summary>
        public DateTime OrderTime;
        /// <summary>
        /// Delivery time wished, as text
        /// </summary>
        public string ShipTime;
        /// <summary>
        /// Buyer name
        /// </summary>
        public string BuyerName;
        /// <summary>
        /// Buyer phone
        /// </summary>
        public string BuyerPhone;
        /// <summary>
        /// Buyer e-mail
        /// </summary>
        public string BuyerEmail;
        /// <summary>
        /// Buyer address
        /// </summary>
        public string BuyerAddress;
        /// <summary>
        /// Buyer postal code
        /// </summary>
        public string BuyerPostalcode;
        /// <summary>
        /// Receiver name
        /// </summary>
        public string ReceiverName;
        /// <summary>
        /// Receiver phone
        /// </summary>
        public string ReceiverPhone;
        /// <summary>
        /// Receiver e-mail
        /// </summary>
        public string ReceiverEmail;
        /// <summary>
        /// Receiver address, "top area,sub area,street"
        /// </summary>
        public string ReceiverAddress;
        /// <summary>
        /// Receiver postal code
        /// </summary>
        public string ReceiverPostalcode;
        /// <summary>
        /// Buyer's remark
        /// </summary>
        public string Remark;
        /// <summary>
        /// Total: shipping, goods and option items
        /// </summary>
        public decimal TotalPrice;
        /// <summary>
        /// Goods total after member discount
        /// </summary>
        public decimal ProductPrice;
        /// <summary>
        /// Extra price of the option items
        /// </summary>
        public decimal CustomItemPrice;
        /// <summary>
        /// Shipping price
        /// </summary>
        public decimal ShipPrice;
        /// <summary>
        /// Part paid from the prepaid balance
        /// </summary>
        public decimal AdvancePayment;
        /// <summary>
        /// Payment method (PaymentID)
        /// </summary>
        public int PaymentType;
        /// <summary>
        /// Shipping method (ShippingID)
        /// </summary>
        public int ShippingType;
        /// <summary>
        /// Score the member earns when the order is finished
        /// </summary>
        public int Score;
        /// <summary>
        /// Whether the shop confirmed the order
        /// </summary>
        public bool IsConfirmed;
        /// <summary>
        /// Pay status: 0 unpaid, 2 paid
        /// </summary>
        public int PayStatus;
        /// <summary>
        /// Shipping status: 0 not shipped, 2 shipped
        /// </summary>
        public int ShippingStatus;
        /// <summary>
        /// Whether the order is finished
        /// </summary>
        public bool IsFinished;
        /// <summary>
        /// Whether the order is cancelled
        /// </summary>
        public bool IsCancelled;
    }

    /// <summary>
    /// Order database operations
    /// </summary>
    public class OrderDB
    {
        private const string OrderColumns = "OrderID,OrderNo,MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,"
            + "ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,ShipPrice,"
            + "AdvancePayment,PaymentType,ShippingType,Score,IsConfirmed,PayStatus,ShippingStatus,IsFinished,IsCancelled,Discount,Weight,Quantity,AreaCode,LastModify";

        /// <summary>
        /// Saves an order, gives it its number from Config.OrderNumberRule, moves the cart's rows into it as order items and empties the cart
        /// </summary>
        /// <returns>the new OrderID</returns>
        public int AddOrder(int memberID, string cartID, DateTime orderTime, string shipTime,
            string buyerName, string buyerPhone, string buyerEmail, string buyerAddress, string buyerPostalcode,
            string receiverName, string receiverPhone, string receiverEmail, string receiverAddress, string receiverPostalcode,
            string remark, decimal totalPrice, decimal productPrice, decimal customItemPrice, string discount, decimal shipPrice,
            decimal advancePayment, int paymentType, int shippingType, int score, decimal weight, int quantity,
            bool isConfirmed, string manageHistory, bool isOutOfStock, bool sendMail, int payStatus, int shippingStatus,
            bool isFinished, int orderType, string areaCode)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("INSERT INTO Orders (MemberID,OrderTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,"
                + "ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,"
                + "AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,IsConfirmed,ManageHistory,IsOutOfStock,SendMail,PayStatus,ShippingStatus,"
                + "IsFinished,OrderType,AreaCode) VALUES (" + memberID + ",?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?," + paymentType + "," + shippingType + "," + score
                + ",?," + quantity + "," + (isConfirmed ? 1 : 0) + ",?," + (isOutOfStock ? 1 : 0) + "," + (sendMail ? 1 : 0) + "," + payStatus + "," + shippingStatus
                + "," + (isFinished ? 1 : 0) + "," + orderType + ",?)", myConnection);
            foreach (object value in new object[] { orderTime, shipTime, buyerName, buyerPhone, buyerEmail, buyerAddress, buyerPostalcode,
                receiverName, receiverPhone, receiverEmail, receiverAddress, receiverPostalcode, remark, totalPrice, productPrice, customItemPrice,
                discount, shipPrice, advancePayment, weight, manageHistory, areaCode })
                myCommand.Parameters.AddWithValue("@Value", value ?? "");
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            int orderID = int.Parse(new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString());

            myCommand = new OleDbCommand("UPDATE Orders SET OrderNo = ? WHERE OrderID = " + orderID, myConnection);
            myCommand.Parameters.AddWithValue("@OrderNo", MakeOrderNo(orderID, orderTime, areaCode ?? ""));
            myCommand.ExecuteNonQuery();

            // the cart rows are read to the end first: SQLite cannot write while a reader is open
            ShoppingCartDB cart = new ShoppingCartDB();
            ArrayList cartRows = new ArrayList();
            OleDbDataReader cartReader = cart.GetItems(cartID);
            while (cartReader.Read())
            {
                object[] row = new object[cartReader.FieldCount];
                cartReader.GetValues(row);
                cartRows.Add(row);
            }
            cartReader.Close();
            decimal percent = decimal.Parse(discount);
            foreach (object[] row in cartRows)
            {
                bool isDiscount = Convert.ToInt32(row[8]) != 0;
                decimal unitPrice = Convert.ToDecimal(row[3]) * (isDiscount ? percent : 100) / 100;
                int itemQuantity = Convert.ToInt32(row[4]);
                myCommand = new OleDbCommand("INSERT INTO OrderProduct (OrderID,ProductID,ProductName,Quantity,UnitPrice,SubPrice,IsDiscount,Items) VALUES ("
                    + orderID + "," + row[1] + ",?," + itemQuantity + ",?,?," + (isDiscount ? 1 : 0) + ",?)", myConnection);
                myCommand.Parameters.AddWithValue("@ProductName", row[2]);
                myCommand.Parameters.AddWithValue("@UnitPrice", unitPrice);
                myCommand.Parameters.AddWithValue("@SubPrice", unitPrice * itemQuantity);
                myCommand.Parameters.AddWithValue("@Items", row[5]);
                myCommand.ExecuteNonQuery();
                if (row[5].ToString() != "")
                {
                    string orderProductID = new OleDbCommand("SELECT @@IDENTITY", myConnection).ExecuteScalar().ToString();
                    new OleDbCommand("INSERT INTO OrderProductItem (OrderProductID,OrderID,ItemID,ItemName,Price) SELECT " + orderProductID + "," + orderID
                        + ",ItemID,ItemName,Price FROM CustomFieldItem WHERE ItemID IN (" + ShoppingCartDB.ItemIDList(row[5].ToString()) + ")", myConnection).ExecuteNonQuery();
                }
            }
            myConnection.Close();
            cart.ClearCart(cartID);
            return orderID;
        }

        /// <summary>
        /// Makes an order number from the rule "pattern|time format|digits": {Area} is the area code, {Time} the order time
        /// in the time format (yy, mm month, dd, hh, nn minutes, ss), {Number} the order ID padded to the digits
        /// </summary>
        private static string MakeOrderNo(int orderID, DateTime orderTime, string areaCode)
        {
            string[] rule = new ConfigDB().GetOrderNumberRule(1).Split('|');
            if (rule.Length < 3)
                rule = new string[] { "{Area}{Time}{Number}", "yymmdd", "6" };
            StringBuilder timeFormat = new StringBuilder();
            foreach (char c in rule[1])
                timeFormat.Append(c == 'm' ? 'M' : c == 'n' ? 'm' : c == 'h' ? 'H' : c);
            return rule[0].Replace("{Area}", areaCode).Replace("{Time}", orderTime.ToString(timeFormat.ToString()))
                .Replace("{Number}", orderID.ToString().PadLeft(int.Parse(rule[2]), '0'));
        }

        /// <summary>
        /// Gets an order's details; an empty one when there is no such order
        /// </summary>
        public OrderDetails GetOrderDetails(int orderID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT " + OrderColumns + " FROM Orders WHERE OrderID = " + orderID, myConnection);
            myConnection.Open();
            OleDbDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            OrderDetails result = new OrderDetails();
            if (myReader.Read())
            {
                result.OrderID = myReader.GetInt32(0);
                result.OrderNo = myReader.GetString(1);
                result.MemberID = myReader.GetInt32(2);
                result.OrderTime = myReader.GetDateTime(3);
                result.ShipTime = myReader.GetString(4);
                result.BuyerName = myReader.GetString(5);
                result.BuyerPhone = myReader.GetString(6);
                result.BuyerEmail = myReader.GetString(7);
                result.BuyerAddress = myReader.GetString(8);
                result.BuyerPostalcode = myReader.GetString(9);
                result.ReceiverName = myReader.GetString(10);
                result.ReceiverPhone = myReader.GetString(11);
                result.ReceiverEmail = myReader.GetString(12);
                result.ReceiverAddress = myReader.GetString(13);
                result.ReceiverPostalcode = myReader.GetString(14);
                result.Remark = myReader.GetString(15);
                result.TotalPrice = myReader.GetDecimal(16);
                result.ProductPrice = myReader.GetDecimal(17);
                result.CustomItemPrice = myReader.GetDecimal(18);
                result.ShipPrice = myReader.GetDecimal(19);
                result.AdvancePayment = myReader.GetDecimal(20);
                result.PaymentType = myReader.GetInt32(21);
                result.ShippingType = myReader.GetInt32(22);
                result.Score = myReader.GetInt32(23);
                result.IsConfirmed = myReader.GetInt32(24) == 1;
                result.PayStatus = myReader.GetInt32(25);
                result.ShippingStatus = myReader.GetInt32(26);
                result.IsFinished = myReader.GetInt32(27) == 1;
                result.IsCancelled = myReader.GetInt32(28) == 1;
            }
            myReader.Close();
            return result;
        }

        /// <summary>
        /// Gets the orders a WHERE clause built by the caller selects ("" for all), newest first
        /// </summary>
        public DataSet SearchOrdersTable(string where)
        {
            OleDbDataAdapter myAdapter = new OleDbDataAdapter("SELECT " + OrderColumns + " FROM Orders" + where + " ORDER BY OrderID DESC",
                new OleDbConnection(ConnectionString.GetConnectionString()));
            DataSet result = new DataSet();
            myAdapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Gets the newest orders
        /// </summary>
        public OleDbDataReader GetNewOrders(int top)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT TOP " + top + " " + OrderColumns + " FROM Orders ORDER BY OrderID DESC", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the items of an order (OrderProductID, OrderID, ProductID, ProductName, Quantity, UnitPrice, SubPrice, IsDiscount, Items)
        /// </summary>
        public OleDbDataReader GetOrderItems(int orderID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT OrderProductID,OrderID,ProductID,ProductName,Quantity,UnitPrice,SubPrice,IsDiscount,Items FROM OrderProduct WHERE OrderID = "
                + orderID + " ORDER BY OrderProductID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the option items of an order item as they were ordered (OrderProductItemID, OrderProductID, OrderID, ItemID, ItemName, Price)
        /// </summary>
        public OleDbDataReader GetOrderProductItems(int orderProductID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT OrderProductItemID,OrderProductID,OrderID,ItemID,ItemName,Price FROM OrderProductItem WHERE OrderProductID = "
                + orderProductID + " ORDER BY OrderProductItemID", myConnection);
            myConnection.Open();
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Gets the best-selling products by quantity ordered (SaleQuantity, ProductID)
        /// </summary>
        public DataSet GetMaxSaleProduct(int top)
        {
            OleDbDataAdapter myAdapter = new OleDbDataAdapter("SELECT TOP " + top + " Sum(Quantity) AS SaleQuantity,ProductID FROM OrderProduct GROUP BY ProductID ORDER BY Sum(Quantity) DESC",
                new OleDbConnection(ConnectionString.GetConnectionString()));
            DataSet result = new DataSet();
            myAdapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Gets the OrderID of an order number, 0 when there is none
        /// </summary>
        public int GetOrderID(string orderNo)
        {
            object result = Scalar("SELECT OrderID FROM Orders WHERE OrderNo = ?", orderNo ?? "");
            return result is DBNull ? 0 : int.Parse(result.ToString());
        }

        /// <summary>
        /// Gets the order number of an order
        /// </summary>
        public string GetOrderNo(int orderID)
        {
            return Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + orderID).ToString();
        }

        /// <summary>
        /// Saves what an administrator set on an order, makes them its manager and adds a line to its history
        /// </summary>
        public void UpdateOrder(int memberID, int orderID, bool isConfirmed, int payStatus, int shippingStatus, bool isFinished, bool isCancelled, string history)
        {
            Execute("UPDATE Orders SET LastModify = " + memberID + ",IsConfirmed = " + (isConfirmed ? 1 : 0) + ",PayStatus = " + payStatus + ",ShippingStatus = " + shippingStatus
                + ",IsFinished = " + (isFinished ? 1 : 0) + ",IsCancelled = " + (isCancelled ? 1 : 0) + ",ManageHistory = ? WHERE OrderID = " + orderID,
                AddHistory(GetOrderManageHistory(orderID), history));
        }

        /// <summary>
        /// Sets the pay status of the order with an order number
        /// </summary>
        public void UpdateOrderPayStatus(string orderNo, int payStatus)
        {
            Execute("UPDATE Orders SET PayStatus = " + payStatus + " WHERE OrderNo = ?", orderNo ?? "");
        }

        /// <summary>
        /// Sets the pay status of an order and adds the remark to its history
        /// </summary>
        public void UpdateOrderPayStatus(int orderID, int payStatus, string remark)
        {
            Execute("UPDATE Orders SET PayStatus = " + payStatus + ",ManageHistory = ? WHERE OrderID = " + orderID, AddHistory(GetOrderManageHistory(orderID), remark));
        }

        /// <summary>
        /// Sets the shipping status of the order with an order number
        /// </summary>
        public void UpdateOrderShippingStatus(string orderNo, int shippingStatus)
        {
            Execute("UPDATE Orders SET ShippingStatus = " + shippingStatus + " WHERE OrderNo = ?", orderNo ?? "");
        }

        /// <summary>
        /// Gets the handling history of an order (HTML)
        /// </summary>
        public string GetOrderManageHistory(int orderID)
        {
            return Scalar("SELECT ManageHistory FROM Orders WHERE OrderID = " + orderID).ToString();
        }

        private static string AddHistory(string history, string line)
        {
            return history + line + (line.EndsWith("<br>") ? "" : "<br>");
        }

        /// <summary>
        /// Gets the MemberID of the administrator managing an order, 0 when none is assigned
        /// </summary>
        public int GetOrderManagerMemberID(int orderID)
        {
            object result = Scalar("SELECT LastModify FROM Orders WHERE OrderID = " + orderID);
            return result is DBNull ? 0 : int.Parse(result.ToString());
        }

        /// <summary>
        /// Assigns an order to an administrator, 0 for none
        /// </summary>
        public void UpdateOrderManager(int orderID, int memberID)
        {
            Execute("UPDATE Orders SET LastModify = " + memberID + " WHERE OrderID = " + orderID);
        }

        /// <summary>
        /// Deletes the items of an order
        /// </summary>
        public void DeleteOrderProduct(int orderID)
        {
            Execute("DELETE FROM OrderProductItem WHERE OrderID = " + orderID);
            Execute("DELETE FROM OrderProduct WHERE OrderID = " + orderID);
        }

        /// <summary>
        /// Deletes the feedback on an order
        /// </summary>
        public void DeleteOrderReviews(int orderID)
        {
            Execute("DELETE FROM OrderReview WHERE OrderID = " + orderID);
        }

        /// <summary>
        /// Deletes an order
        /// </summary>
        public void DeleteOrder(int orderID)
        {
            Execute("DELETE FROM Orders WHERE OrderID = " + orderID);
        }

        /// <summary>
        /// Gets the number of orders of the day the given number of days ago
        /// </summary>
        public int GetOrderCount(int days)
        {
            return int.Parse(Scalar("SELECT COUNT(*) FROM Orders WHERE DateDiff('d', OrderTime, Now()) = " + days).ToString());
        }

        /// <summary>
        /// Gets the sales of the day the given number of days ago
        /// </summary>
        public decimal GetSellTotal(int days)
        {
            return Sum("SELECT Sum(TotalPrice) FROM Orders WHERE DateDiff('d', OrderTime, Now()) = " + days);
        }

        /// <summary>
        /// Gets the sales of all orders made in the given hour of the day (0–23)
        /// </summary>
        public decimal GetTimeSellTotal(int hour)
        {
            return Sum("SELECT Sum(TotalPrice) FROM Orders WHERE Hour(OrderTime) = " + hour);
        }

        /// <summary>
        /// Gets the number of orders of the year the given number of years ago
        /// </summary>
        public int GetYearOrderCount(int years)
        {
            return int.Parse(Scalar("SELECT COUNT(*) FROM Orders WHERE DateDiff('yyyy', OrderTime, Now()) = " + years).ToString());
        }

        /// <summary>
        /// Gets the number of orders of the month the given number of months ago
        /// </summary>
        public int GetMonthOrderCount(int months)
        {
            return int.Parse(Scalar("SELECT COUNT(*) FROM Orders WHERE DateDiff('m', OrderTime, Now()) = " + months).ToString());
        }

        /// <summary>
        /// Gets the sales of the year the given number of years ago
        /// </summary>
        public decimal GetYearSellTotal(int years)
        {
            return Sum("SELECT Sum(TotalPrice) FROM Orders WHERE DateDiff('yyyy', OrderTime, Now()) = " + years);
        }

        /// <summary>
        /// Gets the sales of the month the given number of months ago
        /// </summary>
        public decimal GetMonthSellTotal(int months)
        {
            return Sum("SELECT Sum(TotalPrice) FROM Orders WHERE DateDiff('m', OrderTime, Now()) = " + months);
        }

        private static decimal Sum(string sql)
        {
            object result = Scalar(sql);
            return result is DBNull ? 0 : Convert.ToDecimal(result);
        }
    }
}
