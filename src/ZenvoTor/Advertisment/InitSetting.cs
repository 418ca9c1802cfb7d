namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// Where VideoAdController asks for the ads config, and the store and game version it asks for.
    /// </summary>
    public class InitSetting
    {
        public string confURL;
        public string market;
        public string version;
    }
}
