namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// How a video ad ended. Completed (the networks' name), WatchedAd and Ok (the callers' names)
    /// are one value: the video was watched to the end.
    /// </summary>
    public enum VideoAdResult
    {
        Completed,
        WatchedAd = Completed,
        Ok = Completed,
        Skipped,
        Unavailable,
        NoInternet,
        Error
    }
}
