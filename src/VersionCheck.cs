/// <summary>
/// The build's version details: the market this build is published on.
/// </summary>
public static class VersionCheck
{
    public static string marketName = "bazaar";
}
