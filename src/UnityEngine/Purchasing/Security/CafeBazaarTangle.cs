/*
 * Same shape as AppleTangle, with a different payload, an 11-entry order and key 185. Data() hands
 * all three to the shared helper on each call. Every order entry is at least its own index, for
 * example entry 2 is 9 and entry 10 is 10.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class CafeBazaarTangle
    {
        private static byte[] data = System.Convert.FromBase64String("1OXC7oT+DwVjThbCuNfdQy3h+8vFYPa2Iqx/wkJa4m8eMip6NGD3mv57fLWBS6g9vra8bV5cTC/Lm3e6fnCniqF08kPRlHqR8okSsRUHD/LIs6T/UGMQ5BidluO4gFS6ynBUuwK5iTgOuzgWuWtNimlSh8xr2MxeiyNXNmrTXoVGPk2/yHfkYuMNegAvnesnI5s+J0CRIPWBltkFNTG4FNfkPr+lhNati1776GbqhXeCm1GZiTh0ibS/sJM/8T9OtLi4uLy5ujhwlf67uri5uA==");
        private static int[] order = new int[] { 2,3,9,5,6,5,6,7,8,9,10 };
        private static int key = 185;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
