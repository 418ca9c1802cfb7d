/*
 * Encrypt draws a fresh random salt and nonce on every call, derives a 32-byte key from the
 * password with PBKDF2-SHA256 over 10000 rounds, and seals the data with AES-GCM. Decrypt reads
 * the salt back to derive the same key. The output is laid out as salt (16 bytes), nonce (12), tag
 * (16), then ciphertext the same length as the plaintext.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Symmetric encryption of the save file. The key is derived from the password, and the data is
/// authenticated, so decrypting with another password throws a CryptographicException.
/// </summary>
public static class SecurityHelper
{
    const int SaltSize = 16;
    const int NonceSize = 12;
    const int TagSize = 16;
    const int Iterations = 10000;

    public static byte[] Encrypt(byte[] data, string password)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
        byte[] nonce = RandomNumberGenerator.GetBytes(NonceSize);
        // For 100 bytes of data the output is 16 + 12 + 16 + 100 = 144 bytes, with the tag at
        // offset 28 and the ciphertext from 44.
        byte[] output = new byte[SaltSize + NonceSize + TagSize + data.Length];
        using (AesGcm aes = new AesGcm(DeriveKey(password, salt), TagSize))
        {
            aes.Encrypt(nonce, data, output.AsSpan(SaltSize + NonceSize + TagSize), output.AsSpan(SaltSize + NonceSize, TagSize));
        }
        salt.CopyTo(output, 0);
        nonce.CopyTo(output, SaltSize);
        return output;
    }

    public static byte[] Decrypt(byte[] data, string password)
    {
        // Input shorter than the 44-byte header cannot hold a salt, nonce and tag. Exactly 44
        // bytes decrypts to an empty array.
        if (data.Length < SaltSize + NonceSize + TagSize)
            throw new CryptographicException("Encrypted data is too short.");
        byte[] salt = data.AsSpan(0, SaltSize).ToArray();
        byte[] output = new byte[data.Length - SaltSize - NonceSize - TagSize];
        using (AesGcm aes = new AesGcm(DeriveKey(password, salt), TagSize))
        {
            // AES-GCM checks the tag before any output is returned, so a wrong password or a
            // single changed byte makes this throw.
            aes.Decrypt(data.AsSpan(SaltSize, NonceSize), data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize), output);
        }
        return output;
    }

    static byte[] DeriveKey(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256, 32);
    }
}
