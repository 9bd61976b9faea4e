// Stand-in for Discuz.Config, the settings of the Discuz!NT forum (a host program, not rebuilt).
// Without a forum there are no settings: GetConfig answers the defaults.
namespace Discuz.Config
{
    /// <summary>The forum's general settings</summary>
    public class GeneralConfigInfo
    {
        public int Passwordmode { get; set; }
        public int Secques { get; set; }
        public string Passwordkey { get; set; } = "";
        public int Onlinetimeout { get; set; }
        public int Regadvance { get; set; }
        public int Welcomemsg { get; set; }
        public int Regverify { get; set; }
        public int Attachimgpost { get; set; }
        public int Showattachmentpath { get; set; }
        public int Smiliesmax { get; set; }
        public string Censoruser { get; set; } = "";
    }

    /// <summary>Reads the forum's settings</summary>
    public static class GeneralConfigs
    {
        /// <summary>The general settings (defaults)</summary>
        public static GeneralConfigInfo GetConfig()
        {
            // Fresh defaults on every call; Discuz!NT reads these from its settings file.
            return new GeneralConfigInfo();
        }
    }
}
