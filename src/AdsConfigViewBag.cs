/*
 * Plain holder pairing a UserVip value with an AdsConfig; it has no logic of its own.
 */
using ZenvoTor.Advertisment;

public class AdsConfigViewBag
{
    public long UserVip;
    public AdsConfig Config;
}
