/*
 * Asks users/adsAgency for the ads of a store name and maps the reply into entries with a name,
 * priority and enable flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class ManageAdsRequest : BaseRequest<ManageAdsRequest.Data> {
    public ManageAdsRequest(OnResponseDelegate callback)
        : base("users/adsAgency", callback) {
    }

    public ManageAdsRequest SetData(string MarketName) {
        Dictionary<string, object> fields = new Dictionary<string, object>();
        fields.Add("storename", MarketName);
        base.SetData(fields);
        return this;
    }

    public class Data {
		public AdData[] ads;
    }

	public class AdData
	{
		public String name;
		public int priority;
		public string enable;
        public bool Enabled {
            get {
                // Only "1" or "true", in any case and trimmed of whitespace, count as enabled;
                // "0", "yes", null or empty give false.
                return !String.IsNullOrEmpty(enable) && (enable.Trim().Equals("1", StringComparison.OrdinalIgnoreCase) || enable.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
            }
        }
	}
}
