// Stand-in for Unity IAP's Obfuscator (UnityEngine.Purchasing.Security): decodes nothing, by design (see DEVELOPERS.md).
// DeObfuscate hands back a copy of the bytes as given, so the store keys stay hidden.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return data == null ? null : (byte[])data.Clone();
        }
    }
}
