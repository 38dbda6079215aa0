using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace MobileQuickBox
{
    /// <summary>
    /// Other_ and _Other must share the passphrase, IV, block size and the "$$$" token, or text
    /// encrypted by one cannot be read by the other.
    /// </summary>
    public static class Other
    {
        //Encryption
        public static string Other_(string strTxt)
        {
            // The key is the SHA-256 hash of this phrase. Changing it here but not in _Other makes
            // earlier output unreadable.
            string passPhrase = "PASSPHRASE_PLACEHOLDER";  // can be any string
            byte[] passPhraseBytes = { };

            // initialisation vector, 32 bytes for a 256-bit block
            byte[] saltValueBytes = new byte[32];
            try
            {
                passPhraseBytes = System.Text.Encoding.UTF8.GetBytes(passPhrase);
                // then create new RijndaelManaged crypto object
                // we make RijndaelManaged inside try block
                // so if exception is thrown,
                // it will be caught by catch block
                var symmetricKey =
                    new RijndaelManaged();
                // Block size is set before the IV because the IV length must match the block: a
                // 32-byte IV is rejected while the block is still 128 bits.
                symmetricKey.BlockSize = 256;
                symmetricKey.IV = saltValueBytes;
                // SHA-256 yields 32 bytes, which fits the 256-bit key size set here.
                symmetricKey.KeySize = 256;
                // RijndaelManaged object is our crypto algorithm

                // now, CBC as default cipher mode
                // now set the key length
                // we will use 256-bit key

                symmetricKey.Key = new SHA256Managed().ComputeHash(passPhraseBytes);
                byte[] passwordBytes =
                    Encoding.UTF8.GetBytes(strTxt);

                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, symmetricKey.CreateEncryptor(), CryptoStreamMode.Write);


                cs.Write(passwordBytes, 0, passwordBytes.Length);
                // FlushFinalBlock writes the padded last block; without it ms would lack the final
                // block.
                cs.FlushFinalBlock();

                // encrypt plain password
                // and put result in cipherText array

                // convert our cipher text into base64 string to use in url
                strTxt = HttpUtility.HtmlEncode(Convert.ToBase64String(ms.ToArray()).Replace("+", "$$$"));
            }
            catch (Exception excep)
            {
                // if any exception is thrown, its message is returned
                strTxt = excep.Message;
            }
            // On success this holds base64 with '+' turned into "$$$" and then HTML-encoded. On
            // any exception it holds the exception message instead.
            return strTxt; // will return the encrypted Text
        }

        //Decryption
        public static string _Other(string strTxt)
        {
            // Must equal the phrase in Other_.
            var passPhrase = "PASSPHRASE_PLACEHOLDER";        // can be any string
            byte[] passPhraseBytes = { };

            // initialisation vector, 32 bytes for a 256-bit block
            byte[] saltValueBytes = new byte[32];
            // Steps run in reverse of Other_: "$$$" back to '+', HTML-decode, then base64-decode.
            // Any failure, including null input or bad base64, returns string.Empty.
            try
            {
                // restore '+' and html decode
                strTxt = HttpUtility.HtmlDecode(strTxt.Replace("$$$", "+"));

                passPhraseBytes = Encoding.UTF8.GetBytes(passPhrase);

                // then create new RijndaelManaged crypto object
                // we make RijndaelManaged inside try block
                // so if exception is thrown,
                // it will be caught by catch block
                var symmetricKey =
                    new RijndaelManaged();
                symmetricKey.BlockSize = 256;
                symmetricKey.IV = saltValueBytes;
                symmetricKey.KeySize = 256;
                // RijndaelManaged object is our crypto algorithm

                // now, CBC as default cipher mode
                // now set the key length
                // we will use 256-bit key

                symmetricKey.Key = new SHA256Managed().ComputeHash(passPhraseBytes);
                byte[] passwordBytes =
                    Convert.FromBase64String(strTxt);

                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, symmetricKey.CreateDecryptor(), CryptoStreamMode.Write);

                cs.Write(passwordBytes, 0, passwordBytes.Length);
                // Padding is removed here, so a wrong key or damaged data throws
                // CryptographicException, which is caught below.
                cs.FlushFinalBlock();
                // decrypt cipher text
                // and put result in the memory stream

                // convert the decrypted bytes into a UTF-8 string
                var encoding = Encoding.UTF8;
                // Round trip example: _Other(Other_("abc")) returns "abc".
                strTxt = encoding.GetString(ms.ToArray());
            }
            catch (Exception excep)
            {
                // if any exception is thrown, nothing was decrypted: an empty string is returned
                strTxt = string.Empty;
            }
            return strTxt; // will return the decrypted Text
        }
    }
}
