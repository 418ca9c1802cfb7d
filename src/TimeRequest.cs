/*
 * Fetches the server time from users/serverTime, and its time field is deserialized into a
 * DateTime.
 */
using System;
using Newtonsoft.Json;

public class TimeRequest : BaseRequest<TimeRequest.TimeData> {
    public TimeRequest(OnResponseDelegate callback)
        : base("users/serverTime", callback) {
    }

    public class TimeData {
        public DateTime time;
    }
}
