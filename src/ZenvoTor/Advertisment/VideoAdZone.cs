namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// The places in the game a video ad is shown for; a network maps the name to its zone id.
    /// </summary>
    public enum VideoAdZone
    {
        freeCoin,
        saveMe
    }
}
