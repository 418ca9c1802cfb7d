using System;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Decoded from Base64 once, during static field initialization. A malformed string would
        /// throw a FormatException there, which surfaces as a TypeInitializationException on first
        /// use of the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("rYuvvbjuv7iotvrLy9fem+nU1M/S3dLY2s/S1NWb+s7P09TJ0s/CiuIcvrLHrPvtqqXPaAwwmID8GG7U6d7X0trV2N6b1NWbz9PSyJvY3snfjpiu8K7ipggvTE0nJXTrAXrj69nX3pvIz9rV39rJ35vP3snWyJvanYufvbjuv7CopvrLy9fem/jeyc+Lqr247r+xqLH6y8vX3pvy1diVir247qa1v62/r5Br0vwvzbJFT9A2y9fem+nU1M+b+PqLpay2i42Lj4nBizm6zYu1vbjuprS6ukS/v7i5utw0sw+bTHAXl5vUyw2Euos3DPh0z9Ld0tjaz96b2cKb2tXCm8vayc+b2tXfm9jeyc/S3dLY2s/S1NWbyzm6u72ykT3zPUzY3766izpJi5G9196b8tXYlYqdi5+9uO6/sKim+sub+PqLObqZi7a9spE98z1Mtrq6utXfm9jU1d/Sz9LU1cib1N2bzsjen1lQagzLZLT+WpxxStbDVlwOrKyIjeGL2Yqwi7K9uO6/vai57uiKqL2LtL247qaourpEv76LuLq6RIuml5vY3snP0t3S2NrP3pvL1NfS2MLCm9rIyM7W3sib2tjY3svP2tXY3szMldrLy9feldjU1pTay8vX3tjam9Tdm8/T3pvP097Vm9rLy9fS2NoMoAYo+Z+pkXy0pg32J+XYc/A7rP7FpPfQ6y36Mn/P2bCrOPo8iDE6pCpgpfzrUL5W5cI/llCNGez37lc7r5Br0vwvzbJFT9A2lfsdTPz2xJE98z1Mtrq6vr67i9mKsIuyvbjuNMg6232g4LKUKQlD//NL24Mlrk62vbKRPfM9TLa6ur6+u7g5urq75y4lwbcf/DDgb62MiHB/tPZ1r9JqjomKj4uIjeGstoiOi4mLgomKj4u0JoZIkPKToXNFdQ4CtWLlp21whs/T1MnSz8KKrYuvvbjuv7iotvrLYo3EejzuYhwiAon5QGNuyiXFGumNIveWwwxWNyBnSMwgSc1pzIv0epX7HUz89sSz5Yukvbjuppi/o4utvru4Obq0u4s5urG5Obq6u18qErIFT8ggVWnftHDC9I9jGYVCw0TQc7OQvbq+vry5uq2l08/Py8iBlJTMlIs6eL2zkL26vr68ubmLOg2hOgikPjg+oCKG/IxJEiD7NZdvCiupYxAYyin86O56FJT6CENAWMt2XRj3MKIyZULw1068EJmLuVOjhUPrsmjE+hMjQmpx3Sef0KprGABfoJF4pA6BFk+0tbspsAqarZXPboe2YNmte9iIzEyBvJftUGG0mrVhAcii9A5yoslO5rVuxOQgSZ64Ae409ua2Sr+9qLnu6Iqoi6q9uO6/saix+svL8mPNJIiv3hrML3KWubi6u7oYObqGndybMYjRTLY5dGVQGJRC6NHg38na2M/S2N6byM/az97W3tXPyJWLy9fem/jeyc/S3dLY2s/S1NWb+s68V8aCODDom2iDfwoEIfSx0ESQR7Plizm6qr247qabvzm6s4s5ur+Lizm/AIs5uBgbuLm6ubm6uYu2vbITZ8WZjnGebmK0bdBvGZ+YqkwaFwqL41fhv4k30wg0pmXeyETc5d4H6xExbmFfR2uyvIwLzs6a");
        /// <summary>
        /// 61 entries, and each one is at least its own index: entry 0 is 12, entry 59 is 59, and
        /// the last is 60. The order arrays of the sibling classes follow the same pattern.
        /// </summary>
        private static int[] order = new int[] { 12,11,52,38,20,42,10,9,30,10,28,21,39,45,34,38,45,43,53,30,29,44,40,36,41,59,59,38,32,44,55,47,53,53,40,42,58,48,47,40,50,42,48,49,48,45,49,58,57,55,52,58,56,55,57,58,58,58,58,59,60 };
        private static int key = 187;

        /// <summary>
        /// Set to true here and read only by Data() before it calls the helper.
        /// </summary>
        public static readonly bool IsPopulated = true;

        /// <summary>
        /// Reads the three static fields only here, so data, order and key are always used
        /// together.
        /// </summary>
        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
