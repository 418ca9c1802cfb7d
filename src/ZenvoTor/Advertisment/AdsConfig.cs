using System;

namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// The server's ads config: the ad networks with their priority (1 first) and whether each is
    /// on ("1") for the store.
    /// </summary>
    [Serializable]
    public class AdsConfig
    {
        public Network[] ads;

        [Serializable]
        public class Network
        {
            public string name;
            public int priority;
            public string enable;
        }
    }
}
