// Stand-in for the PaymentProtocol purchase verifier: checks a market purchase's RSA signature (SHA1withRSA, as
// Android billing signs) against the public key it is given, as XML (<RSAKeyValue>) or base64 X.509.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PaymentProtocol
{
    public static class PaymentSecurity
    {
        public static bool verify(string signedData, string signature, string publicKey)
        {
            if (string.IsNullOrEmpty(signedData) || string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(publicKey))
                return false;
            try
            {
                using (var rsa = RSA.Create())
                {
                    var key = publicKey.Trim();
                    if (key.StartsWith("<"))
                        rsa.FromXmlString(key);
                    else
                        rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(key), out _);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), Convert.FromBase64String(signature),
                        HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
                }
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                return false;
            }
        }
    }
}
