/*
 * Holds a Base64-decoded payload, an order sequence and key 146, reachable only through Data().
 * Data() runs the shared helper over all three on each call.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("Lpzf/qza70iwEpqXMnrqKlfoBDCxgNT8R+IfADqFuaTEBH/NcPfY1Qy9ocuIv5u2sR6BGkDw2rdBn1MdfeKzIvWzOiYmW4LZQAsLM0yYYpPmXlU7GGkhFfOoNBun9lSKRLwpYaIQk7Cin5SbuBTaFGWfk5OTl5KRO/rvj86dLru4y7SaPG+ryzBI+ksYr5pGBptCXy6nahDlXt0fPtnHMu4sgQEEEcU3tRxqXWOMDikcoRtZEJOdkqIQk5iQEJOTkl0pffzjXqgEmRgmnh0OTkk+t1mgYdqP/6o10QOKgDw4sG5UCLTBggQ6ZKF7yMYGtecLCWLgGlNnmRMhW8PUeAHZJFNI/WXIJBVDzCodn7VwrLCA1dFdawsmUbQjmU6YxZCRk5KT");
        /// <summary>
        /// 15 entries, each no smaller than its own index: entry 2 is 2, and the last, entry 14, is
        /// 14.
        /// </summary>
        private static int[] order = new int[] { 8,9,2,7,7,8,10,13,13,9,10,12,12,13,14 };
        private static int key = 146;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
