/*
 * Encrypts a string to bytes and decrypts bytes back to a string. It derives a 32-byte key and a
 * 16-byte IV with PBKDF2 (Rfc2898DeriveBytes) from the embedded password bytes and salt, then
 * hands both to StringEncryption. Both methods repeat the same derivation, so each gets identical
 * values.
 */
using System.Security.Cryptography;
using System.Text;

public class Encrypter
{
    private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private static readonly byte[] kPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    public static byte[] Encrypt(string data)
    {
        using (RijndaelManaged rijndaelProvider = new RijndaelManaged())
        {
            // Each byte is widened to one char, so the password string has one char per kPassword
            // byte.
            char[] dataChar = new char[kPassword.Length];
            for(int i = 0; i < dataChar.Length; i++)
                dataChar[i] = (char)kPassword[i];

            string dataString = new string(dataChar);
            Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(dataString, SALT);

            rijndaelProvider.Key = keyGenerator.GetBytes(32);
            // GetBytes continues one derived stream, so the IV is the 16 bytes that follow the
            // key; swapping these two calls changes both values.
            rijndaelProvider.IV = keyGenerator.GetBytes(16);
            return StringEncryption.EncryptStringToBytes(data, rijndaelProvider.Key, rijndaelProvider.IV);
        }
    }

    public static string Decrypt(byte[] data)
    {
        try
        {
            using (RijndaelManaged rijndaelProvider = new RijndaelManaged())
            {
                char[] dataChar = new char[kPassword.Length];
                for(int i = 0; i < dataChar.Length; i++)
                    dataChar[i] = (char)kPassword[i];

                string dataString = new string(dataChar);
                Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(dataString, SALT);

                rijndaelProvider.Key = keyGenerator.GetBytes(32);
                rijndaelProvider.IV = keyGenerator.GetBytes(16);
                return StringEncryption.DecryptStringFromBytes(data, rijndaelProvider.Key, rijndaelProvider.IV);
            }
        }
        catch(System.Exception)
        {
            // Any exception during decryption yields an empty string, so callers cannot tell a
            // failure from empty text.
            return string.Empty;
        }
    }
}
