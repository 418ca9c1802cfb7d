/*
 * Same shape as the sibling classes. The Base64 payload is decoded during static initialization,
 * and Data() passes it with the 9-entry order and key 181 to the shared helper each time it is
 * called.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class MyketTangle
    {
        private static byte[] data = System.Convert.FromBase64String("vEnS7cRWCcVyNXFUEMlsAD2I+sN604cbh61DfBGvDM2DW9iPVa+7t3cXzuxI5w+lR+hmPy0iH9SKE+GsC1IztagFFwJFpT9mDwWUGZHvcHqFNCqFuLO8nzP9M0K4tLS0sLW2NDi1hTQ8tzQ0tWb1OTC1fOtXo8yYeRdkT5Pr+ZL5+3yvKfeqmQLMdHUFI3m9tJDekrWI+21BIYCt/re2tLW0");
        private static int[] order = new int[] { 6,4,2,3,6,6,6,7,8 };
        private static int key = 181;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
