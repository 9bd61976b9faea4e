using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Shipping price formulas per area and shipping method; formulas are in W (weight), P (price), Q (quantity) and C (ceiling)
    /// </summary>
    public class ShippingPriceDB
    {
        /// <summary>
        /// Gets the formula of a shipping method for an area: the area's own, else its parent area's, else the method's default (an empty one counts as none)
        /// </summary>
        public string GetShippingPriceExpression(int shippingAreaID, int shippingID)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // An area row whose formula is empty is skipped here, so the lookup falls through to
            // the parent area and then to the method's default.
            object result = new OleDbCommand("SELECT Expression FROM ShippingPrice WHERE Expression <> '' AND ShippingID = " + shippingID + " AND ShippingAreaID = " + shippingAreaID, myConnection).ExecuteScalar();
            // ExecuteScalar gives null when no row matches and DBNull when the matching column
            // holds a null; both count as "no formula".
            if (result == null || result is DBNull)
                result = new OleDbCommand("SELECT Expression FROM ShippingPrice WHERE Expression <> '' AND ShippingID = " + shippingID
                    + " AND ShippingAreaID IN (SELECT ParentID FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID + ")", myConnection).ExecuteScalar();
            // The last fallback is the method's own Price. When that is also missing,
            // Convert.ToString turns null or DBNull into "".
            if (result == null || result is DBNull)
                result = new OleDbCommand("SELECT Price FROM Shipping WHERE ShippingID = " + shippingID, myConnection).ExecuteScalar();
            myConnection.Close();
            return Convert.ToString(result);
        }

        /// <summary>
        /// Sets the formula of a shipping method for an area
        /// </summary>
        public void UpdateShippingPrice(int shippingAreaID, int shippingID, string expression)
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            string where = " WHERE ShippingAreaID = " + shippingAreaID + " AND ShippingID = " + shippingID;
            OleDbCommand myCommand = new OleDbCommand("SELECT COUNT(*) FROM ShippingPrice" + where, myConnection);
            // Updates the row for this area and method when one exists, otherwise inserts it. The
            // expression is the only parameter in either command.
            if (int.Parse(myCommand.ExecuteScalar().ToString()) > 0)
                myCommand = new OleDbCommand("UPDATE ShippingPrice SET Expression = ?" + where, myConnection);
            else
                myCommand = new OleDbCommand("INSERT INTO ShippingPrice (ShippingAreaID,ShippingID,Expression) VALUES (" + shippingAreaID + "," + shippingID + ",?)", myConnection);
            // OleDb binds parameters by position, not by name, so this single value fills the one
            // ? in whichever command was built.
            myCommand.Parameters.AddWithValue("@Expression", expression);
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Works out a formula for a weight, a goods price and a quantity, by the database; [ ] { } count as brackets,
        /// / divides without truncating, C is the SQL Server Ceiling (the pages refuse it for Access)
        /// </summary>
        /// <returns>the price rounded to cents, "0" for an empty formula</returns>
        public string CountExpression(decimal weight, decimal price, int quantity, string expression)
        {
            // A null expression throws here, so callers must pass a string.
            if (expression.Trim() == "")
                return "0";
            StringBuilder sql = new StringBuilder("SELECT ");
            // Every W, P, Q or C is replaced wherever it appears, in either case, so a formula can
            // hold no other word that contains those letters.
            foreach (char c in expression)
            {
                switch (char.ToUpperInvariant(c))
                {
                    // InvariantCulture keeps the decimal point as '.'. For example, weight 1.5
                    // becomes "(1.5)" even under a culture that writes "1,5", which would read as
                    // two SQL arguments.
                    case 'W': sql.Append("(" + weight.ToString(CultureInfo.InvariantCulture) + ")"); break;
                    case 'P': sql.Append("(" + price.ToString(CultureInfo.InvariantCulture) + ")"); break;
                    case 'Q': sql.Append("(" + quantity + ")"); break;
                    // "C(W)" with weight 1.5 becomes "Ceiling((1.5))". The text appended here is
                    // not scanned again, so its letters are not substituted.
                    case 'C': sql.Append("Ceiling"); break;
                    case '[': case '{': sql.Append('('); break;
                    case ']': case '}': sql.Append(')'); break;
                    // Multiplying by 1.0 first stops integer division: "7/2" becomes "7*1.0/2",
                    // which is 3.5 rather than 3.
                    case '/': sql.Append("*1.0/"); break;
                    default: sql.Append(c); break;
                }
            }
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            myConnection.Open();
            // The built text is a FROM-less "SELECT <expression>", so the database itself
            // evaluates the formula.
            object result = new OleDbCommand(sql.ToString(), myConnection).ExecuteScalar();
            myConnection.Close();
            // A null result gives 0. decimal.Round uses banker's rounding, so 2.345 gives 2.34 and
            // 2.355 gives 2.36.
            return (result is DBNull ? 0 : decimal.Round(Convert.ToDecimal(result), 2)).ToString();
        }
    }
}
