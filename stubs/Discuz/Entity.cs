// Stand-in for Discuz.Entity, the record classes of the Discuz!NT forum (a host program, not rebuilt).
// Plain property bags with the members the shop's forum hooks set or read.
namespace Discuz.Entity
{
    /// <summary>A visitor of the forum</summary>
    public class OnlineUserInfo
    {
        public int Olid { get; set; }
        public int Userid { get; set; }
        public int Groupid { get; set; }
    }

    /// <summary>What a post (here a signature) is turned into HTML with</summary>
    public class PostpramsInfo
    {
        public int Usergroupid { get; set; }
        public int Hide { get; set; }
        public int Price { get; set; }
        public int Smileyoff { get; set; }
        public int Bbcodeoff { get; set; }
        public int Parseurloff { get; set; }
        public int Allowhtml { get; set; }
        public int Attachimgpost { get; set; }
        public int Showattachmentpath { get; set; }
        public int Showimages { get; set; }
        public int Smiliesmax { get; set; }
        public string Sdetail { get; set; }
        public object Smiliesinfo { get; set; }
        public object Customeditorbuttoninfo { get; set; }
    }

    /// <summary>Which private messages a member receives (flags)</summary>
    public enum ReceivePMSettingType
    {
    }

    /// <summary>A member in short</summary>
    public class ShortUserInfo
    {
    }

    /// <summary>A member group</summary>
    public class UserGroupInfo
    {
        public int Groupid { get; set; }
        public int Allowcstatus { get; set; }
        public int Allowsigbbcode { get; set; }
        public int Allowsigimgcode { get; set; }
    }

    /// <summary>A credit score of the forum</summary>
    public class UserExtcreditsInfo
    {
        public float Init { get; set; }
    }

    /// <summary>A forum member</summary>
    public class UserInfo
    {
        public string Username { get; set; }
        public string Nickname { get; set; }
        public string Password { get; set; }
        public string Secques { get; set; }
        public int Gender { get; set; }
        public int Adminid { get; set; }
        public int Groupid { get; set; }
        public int Groupexpiry { get; set; }
        public string Extgroupids { get; set; }
        public string Regip { get; set; }
        public string Joindate { get; set; }
        public string Lastip { get; set; }
        public string Lastvisit { get; set; }
        public string Lastactivity { get; set; }
        public string Lastpost { get; set; }
        public int Lastpostid { get; set; }
        public string Lastposttitle { get; set; }
        public int Posts { get; set; }
        public int Digestposts { get; set; }
        public int Oltime { get; set; }
        public int Pageviews { get; set; }
        public int Credits { get; set; }
        public float Extcredits1 { get; set; }
        public float Extcredits2 { get; set; }
        public float Extcredits3 { get; set; }
        public float Extcredits4 { get; set; }
        public float Extcredits5 { get; set; }
        public float Extcredits6 { get; set; }
        public float Extcredits7 { get; set; }
        public float Extcredits8 { get; set; }
        public int Avatarshowid { get; set; }
        public string Email { get; set; }
        public string Bday { get; set; }
        public int Sigstatus { get; set; }
        public int Tpp { get; set; }
        public int Ppp { get; set; }
        public int Templateid { get; set; }
        public int Pmsound { get; set; }
        public int Showemail { get; set; }
        /// <summary>
        /// ReceivePMSettingType has no named values in this stub, so only cast numbers fit here;
        /// the forum's enum names its flags.
        /// </summary>
        public ReceivePMSettingType Newsletter { get; set; }
        public int Invisible { get; set; }
        public int Newpm { get; set; }
        public string Medals { get; set; }
        public int Accessmasks { get; set; }
        public string Website { get; set; }
        public string Icq { get; set; }
        public string Qq { get; set; }
        public string Yahoo { get; set; }
        public string Msn { get; set; }
        public string Skype { get; set; }
        public string Location { get; set; }
        public string Customstatus { get; set; }
        public string Avatar { get; set; }
        public int Avatarwidth { get; set; }
        public int Avatarheight { get; set; }
        public string Bio { get; set; }
        public string Signature { get; set; }
        public string Sightml { get; set; }
        public string Authtime { get; set; }
        public string Authstr { get; set; }
        public int Authflag { get; set; }
    }
}
