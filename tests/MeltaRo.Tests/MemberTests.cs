/*
 * Checks the member data layer: password login, name and email uniqueness, moves between groups, a
 * prepaid balance kept beside a ledger of bookings, and favourite counts. xUnit makes a new
 * instance for every test, so the constructor and the members field run again before each one.
 * Tests rely on seed rows, among them member 1 and a member named admin.
 */
using System;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The rules the member jobs rest on: login, uniqueness, groups, prepaid balance, favourites.</summary>
    public class MemberTests
    {
        private readonly MemberDB members = new MemberDB();

        public MemberTests() { Db.Fresh(); }

        /// <summary>
        /// Fills the long AddMember parameter list with fixed values, repeating the name as the
        /// real name, and returns the new member's ID.
        /// </summary>
        private int AddMember(string name, string password, string email)
        {
            return members.AddMember(name, password, email, false, "0", "", DateTime.Now, "", "", "", "q", "a", true, DateTime.Now, name,
                DateTime.Now, 1, "nophoto.gif", "暂无自我介绍", 0, 5, 1);
        }

        [Fact]
        public void LoginChecksThePasswordAndUpdateMemberChangesItOnlyWhenGiven()
        {
            int id = AddMember("zhang", "secret", "z@example.com");
            // MemberLogin gives 0 when the password doesn't match and the member's ID when it
            // does.
            Assert.Equal(0, members.MemberLogin("zhang", "wrong"));
            Assert.Equal(id, members.MemberLogin("zhang", "secret"));
            var m = members.GetMemberDetails(id);
            // LogTimes reads 2 after one wrong and one right login; the helper passes 1 in the
            // slot where UpdateMember takes m.LogTimes.
            Assert.Equal(2, m.LogTimes);
            Assert.Equal(5, m.Score);
            Assert.Equal(0m, m.AdvancePayment);

            // This overload takes no password, so the old one still logs in; only the score
            // changes, to 7.
            members.UpdateMember(id, "zhang", "z@example.com", false, "0", m.Remarks, m.AddDate, "", "", "", "q", "a", m.Sex, m.Birthday,
                m.Realname, m.LastLog, m.LogTimes, m.Photo, m.Introduction, 7, m.AdvancePayment, m.Status);
            Assert.Equal(id, members.MemberLogin("zhang", "secret"));
            // The overload with a password as third argument replaces it: the old one now gets 0
            // and the new one the ID.
            members.UpdateMember(id, "zhang", "newpass", "z@example.com", false, "0", m.Remarks, m.AddDate, "", "", "", "q", "a", m.Sex, m.Birthday,
                m.Realname, m.LastLog, m.LogTimes, m.Photo, m.Introduction, 7, m.AdvancePayment, m.Status);
            Assert.Equal(0, members.MemberLogin("zhang", "secret"));
            Assert.Equal(id, members.MemberLogin("zhang", "newpass"));
            Assert.Equal(7, members.GetMemberDetails(id).Score);
        }

        [Fact]
        public void NameAndEmailAreUniqueExceptForTheMemberItself()
        {
            int id = AddMember("li", "pw", "li@example.com");
            Assert.True(members.MemberNameExist("li"));
            // The second argument leaves that member out, so its own name no longer counts, while
            // a name held by another member, admin, still does.
            Assert.False(members.MemberNameExist("li", id));
            Assert.True(members.MemberNameExist("admin", id));
            Assert.True(members.MemberEmailExist("li@example.com"));
            Assert.False(members.MemberEmailExist("li@example.com", id));
            Assert.False(members.MemberEmailExist("nobody@example.com"));
        }

        [Fact]
        public void MembersMoveBetweenGroupsAndBackWhenTheGroupGoes()
        {
            var groups = new MemberGroupDB();
            // The new group is expected to get ID 2, and an unknown ID such as 99 still yields
            // details with discount 100.
            groups.AddMemberGroup("金卡会员", "80");
            Assert.Equal("80", groups.GetMemberGroupDetails(2).Discount);
            Assert.Equal("100", groups.GetMemberGroupDetails(99).Discount);

            int id = AddMember("wang", "pw", "wang@example.com");
            members.UpdateMemberGroupID(id, "2");
            Assert.Equal("2", members.GetMemberDetails(id).GroupId);
            Assert.Equal(1, groups.GetMemberCount(2));
            Assert.Equal("wang", members.GetMembersByGroupID("2").Tables[0].Rows[0][1]);

            // The one-argument overload, given group 2, runs before the delete; together they
            // leave the member in group 0 and the group with no members.
            members.UpdateMemberGroupID("2");
            groups.DeleteMemberGroup(2);
            Assert.Equal("0", members.GetMemberDetails(id).GroupId);
            Assert.Equal(0, groups.GetMemberCount(2));
        }

        [Fact]
        public void PrepaidBookingsAddUpOnTheBalanceAndCanBeTakenBack()
        {
            var ledger = new AdvancePaymentDB();
            // Every ledger booking is paired with a balance update of the same amount, so 100 −
            // 30.5 leaves 69.5.
            ledger.AddAdvancePayment(1, 100m, "充值", "admin", DateTime.Now);
            members.UpdateMemberAdvancePayment(1, 100m);
            ledger.AddAdvancePayment(1, -30.5m, "订单", "admin", DateTime.Now);
            members.UpdateMemberAdvancePayment(1, -30.5m);
            Assert.Equal(69.5m, members.GetMemberDetails(1).AdvancePayment);

            // The ledger lists the newest booking first, so row 0 is the −30.5 one; member 2 has
            // none.
            var rows = ledger.GetPaymentsTable(1).Rows;
            Assert.Equal(2, rows.Count);
            Assert.Equal(0, ledger.GetPaymentsTable(2).Rows.Count);
            var booking = ledger.GetAdvancePaymentDetails(Convert.ToInt32(rows[0]["AdvancePaymentID"]));
            Assert.Equal(-30.5m, booking.AdvancePayment);
            // Taking a booking back adds its negated amount to the balance, +30.5 back to 100,
            // then deletes the row.
            members.UpdateMemberAdvancePayment(booking.MemberID, -booking.AdvancePayment);
            ledger.DeleteAdvancePayment(Convert.ToInt32(rows[0]["AdvancePaymentID"]));
            Assert.Equal(100m, members.GetMemberDetails(1).AdvancePayment);
            Assert.Single(ledger.GetPaymentsTable().Rows);
        }

        [Fact]
        public void AFavouriteIsCountedPerMemberAndProduct()
        {
            var favorites = new FavoriteDB();
            // GetCount matches member and product together, so another product or another member
            // gives 0.
            favorites.AddFavorite(1, 10, DateTime.Now);
            Assert.Equal(1, favorites.GetCount(1, 10));
            Assert.Equal(0, favorites.GetCount(1, 11));
            Assert.Equal(0, favorites.GetCount(2, 10));
            favorites.DeleteFavoriteByProductID(10);
            Assert.Equal(0, favorites.GetCount(1, 10));
        }
    }
}
