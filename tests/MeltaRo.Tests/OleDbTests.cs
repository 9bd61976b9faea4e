/*
 * Checks how Access-style SQL behaves through the OleDb classes of the assembly aliased as
 * meltaro, not the framework's own: positional ? parameters, TOP, @@IDENTITY, DateDiff and Now(),
 * then the seed configuration and licence check read through them.
 */
extern alias meltaro;
using System;
using meltaro::System.Data.OleDb;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The Access SQL that the OleDb stand-in adapts to SQLite, and the seed configuration read through it.</summary>
    public class OleDbTests
    {
        public OleDbTests() { Db.Fresh(); }

        private static void Run(string sql, params object[] values)
        {
            using (var connection = new OleDbConnection(ConnectionString.GetConnectionString()))
            {
                connection.Open();
                var command = new OleDbCommand(sql, connection);
                foreach (var v in values) command.Parameters.AddWithValue("@x", v);
                command.ExecuteNonQuery();
            }
        }

        private static object Scalar(string sql)
        {
            using (var connection = new OleDbConnection(ConnectionString.GetConnectionString()))
            {
                connection.Open();
                return new OleDbCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void QuestionMarksBindInOrderButNotInsideQuotes()
        {
            // The ? inside the quoted 'who?' is literal text, so the two values go to Name and
            // Email in order.
            Run("INSERT INTO Member ([Name], Remarks, Email) VALUES (?, 'who?', ?)", "zhang", "z@example.com");
            Assert.Equal("who?|z@example.com", Scalar("SELECT Remarks || '|' || Email FROM Member WHERE [Name] = 'zhang'"));
        }

        [Fact]
        public void TopLimitsTheRowsAndIdentityGivesTheNewKey()
        {
            // One connection throughout, since @@IDENTITY is read on the connection that did the
            // insert; it must equal the largest MemberID.
            using (var connection = new OleDbConnection(ConnectionString.GetConnectionString()))
            {
                connection.Open();
                new OleDbCommand("INSERT INTO Member ([Name]) VALUES ('li')", connection).ExecuteNonQuery();
                Assert.Equal(new OleDbCommand("SELECT MAX(MemberID) FROM Member", connection).ExecuteScalar().ToString(),
                    new OleDbCommand("SELECT @@IDENTITY", connection).ExecuteScalar().ToString());
                new OleDbCommand("INSERT INTO Member ([Name]) VALUES ('wang')", connection).ExecuteNonQuery();
                // Member 1 from the seed plus li and wang make three rows, so the false third Read
                // shows TOP cut the result to two.
                var reader = new OleDbCommand("SELECT TOP 2 [Name] FROM Member ORDER BY MemberID DESC", connection).ExecuteReader();
                Assert.True(reader.Read()); Assert.Equal("wang", reader.GetString(0));
                Assert.True(reader.Read()); Assert.Equal("li", reader.GetString(0));
                Assert.False(reader.Read());
                reader.Close();
            }
        }

        [Fact]
        public void DateDiffCountsDayBoundariesAndNowIsToday()
        {
            Run("UPDATE Member SET AddDate = ? WHERE MemberID = 1", new DateTime(2008, 1, 1, 23, 0, 0));
            // From 23:00 to 01:00 the next day is two hours, yet one day boundary is crossed,
            // giving 1; 'm' back into the previous month gives −1.
            Assert.Equal("1", Scalar("SELECT DateDiff('d', AddDate, '2008-1-2 01:00') FROM Member WHERE MemberID = 1").ToString());
            Assert.Equal("-1", Scalar("SELECT DateDiff('m', AddDate, '2007-12-31') FROM Member WHERE MemberID = 1").ToString());
            // Now() against today's date written as yyyy-M-d crosses no day boundary.
            Assert.Equal("0", Scalar("SELECT DateDiff('d', Now(), '" + DateTime.Now.ToString("yyyy-M-d") + "')").ToString());
        }

        [Fact]
        public void SeedConfigurationReadsAndTheShopStaysUnlicensed()
        {
            var config = new ConfigDB().GetConfigDetails(1);
            Assert.Equal("1|||1|", config.Settings);
            Assert.Equal("", config.UKeyCode);
            Assert.False(config.uKeyEnabled);
            Assert.True(config.ProductPageSize > 0);

            // ValidateLicense reports this site unlicensed, with a product limit of 150.
            var licence = new ConfigDB().ValidateLicense("http://www.meltaro.example/");
            Assert.False(licence.Licensed);
            Assert.Equal(150, licence.ProductNum);
        }
    }
}
