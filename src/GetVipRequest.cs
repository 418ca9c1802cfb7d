/*
 * Request for the Users/ipLocationFinder endpoint, plus the serializable response shape whose
 * data.countryCode FindCountry reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IpLocationFinderRequest : BaseRequest<IpLocationFinderResponse>
{
    public IpLocationFinderRequest(OnResponseDelegate callback) : base("Users/ipLocationFinder", callback)
    {
    }
    public IpLocationFinderRequest SetData()
    {
        SetData(new Dictionary<string, string>
        {
            {"",""}
        });
        // Returns the request itself, so SetData can be chained straight into Fire.
        return this;
    }
}
[Serializable]
public class IpLocationFinderResponse
{
    public IpLocation data;
}
[Serializable]
public class IpLocation
{
    public string countryCode;
}
