// Stand-in for Discuz.Forum, the Discuz!NT forum that the shop can be joined to (a host program, not rebuilt).
// WebUtils.UseBBS() answers "0", so the shop runs without the forum. Here the forum is empty: it knows no
// user, logs nobody in and stores nothing; its calls change nothing.
namespace Discuz.Forum
{
    using System;
    using Discuz.Entity;

    /// <summary>The editor's custom buttons</summary>
    public static class Editors
    {
        /// <summary>The custom buttons (none)</summary>
        public static object GetCustomEditButtonListWithInfo()
        {
            return null;
        }
    }

    /// <summary>Forum helpers</summary>
    public static class ForumUtils
    {
        private static readonly Random random = new Random();

        /// <summary>Writes the forum's log-in cookie (no forum: nothing)</summary>
        public static void WriteUserCookie(int uid, int expires, string passwordkey, int templateid, int invisible)
        {
        }

        /// <summary>Clears the forum's log-in cookie (no forum: nothing)</summary>
        public static void ClearUserCookie()
        {
        }

        /// <summary>The stored form of a security question and answer (none)</summary>
        public static string GetUserSecques(int questionid, string answer)
        {
            return "";
        }

        /// <summary>The text with banned words filtered (no banned words)</summary>
        public static string BanWordFilter(string text)
        {
            // Returns the text unchanged; the forum replaces its configured banned words.
            return text;
        }

        /// <summary>A random activation code of the given length</summary>
        public static string CreateAuthStr(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            char[] code = new char[length];
            lock (random)
                for (int i = 0; i < length; i++)
                    code[i] = chars[random.Next(chars.Length)];
            return new string(code);
        }

        /// <summary>Whether the user name is banned (none is)</summary>
        public static bool IsBanUsername(string username, string censoruser)
        {
            return false;
        }

        /// <summary>Whether the text holds a banned word (none is)</summary>
        public static bool InBanWordArray(string text)
        {
            return false;
        }
    }

    /// <summary>The log of failed log-ins</summary>
    public static class LoginLogs
    {
        /// <summary>Forgets the failed log-ins from an address (no forum: nothing)</summary>
        public static void DeleteLoginLog(string ip)
        {
        }
    }

    /// <summary>The forum's visitors</summary>
    public static class OnlineUsers
    {
        /// <summary>The current visitor (a guest)</summary>
        public static OnlineUserInfo UpdateInfo(string passwordkey, int timeout)
        {
            return new OnlineUserInfo();
        }

        /// <summary>Records what a visitor does (no forum: nothing)</summary>
        public static void UpdateAction(int olid, int action, int fid, int timeout)
        {
        }

        /// <summary>Removes a visitor (no forum: nothing)</summary>
        public static void DeleteRows(int olid)
        {
        }
    }

    /// <summary>The forum's credit scores</summary>
    public static class Scoresets
    {
        /// <summary>A credit score (starting at 0)</summary>
        public static UserExtcreditsInfo GetScoreSet(int id)
        {
            return new UserExtcreditsInfo();
        }
    }

    /// <summary>The forum's smilies</summary>
    public static class Smilies
    {
        /// <summary>The smilies (none)</summary>
        public static object GetSmiliesListWithInfo()
        {
            return null;
        }
    }

    /// <summary>The forum's markup</summary>
    public static class UBB
    {
        /// <summary>The post as HTML (the text as it is)</summary>
        public static string UBBToHTML(PostpramsInfo postpramsInfo)
        {
            // Gives Sdetail unchanged, unlike the forum's UBBToHTML, which turns UBB codes and
            // smilies into HTML.
            return postpramsInfo.Sdetail;
        }
    }

    /// <summary>What a visitor does</summary>
    public struct UserAction
    {
        /// <summary>Logging in</summary>
        public struct Login
        {
            public const int ActionID = 1;
        }
    }

    /// <summary>Members' credits</summary>
    public static class UserCredits
    {
        /// <summary>Recounts a member's credits (no forum: nothing)</summary>
        public static void UpdateUserCredits(int uid)
        {
        }

        /// <summary>The member group for a credit count (the default group)</summary>
        public static UserGroupInfo GetCreditsUserGroupID(float credits)
        {
            return new UserGroupInfo();
        }
    }

    /// <summary>Member groups</summary>
    public static class UserGroups
    {
        /// <summary>A member group (the default group)</summary>
        public static UserGroupInfo GetUserGroupInfo(int groupid)
        {
            return new UserGroupInfo();
        }
    }

    /// <summary>Forum members (none)</summary>
    public static class Users
    {
        /// <summary>The member with this name, password and question, or -1 (none)</summary>
        public static int CheckDvBbsPasswordAndSecques(string username, string password, int questionid, string answer)
        {
            return -1;
        }

        /// <summary>The member with this name and password, or -1 (none)</summary>
        public static int CheckDvBbsPassword(string username, string password)
        {
            return -1;
        }

        /// <summary>The member with this name, password and question, or -1 (none)</summary>
        public static int CheckPasswordAndSecques(string username, string password, bool originalpassword, int questionid, string answer)
        {
            return -1;
        }

        /// <summary>The member with this name and password, or -1 (none)</summary>
        public static int CheckPassword(string username, string password, bool originalpassword)
        {
            // Always -1 in this stub; the forum checks the name and password against its members.
            return -1;
        }

        /// <summary>A member in short, or null (none)</summary>
        public static ShortUserInfo GetShortUserInfo(int uid)
        {
            return null;
        }

        /// <summary>Records a member's last visit (no forum: nothing)</summary>
        public static void UpdateUserLastvisit(int uid, string ip)
        {
        }

        /// <summary>Adds to a member's time online (no forum: nothing)</summary>
        public static void UpdateOnlineTime(int uid)
        {
        }

        /// <summary>Whether a member has this name (none has)</summary>
        public static bool Exists(string username)
        {
            return false;
        }

        /// <summary>The member with this e-mail address, or -1 (none)</summary>
        public static int FindUserEmail(string email)
        {
            return -1;
        }

        /// <summary>Adds a member and answers the new ID, or -1 when not added (no forum: never)</summary>
        public static int CreateUser(UserInfo userinfo)
        {
            // Always -1 here and nothing is stored; the forum adds the member and gives the new
            // ID.
            return -1;
        }
    }
}
