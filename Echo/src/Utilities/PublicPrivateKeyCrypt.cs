using System;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Echo.Certificates;

namespace Echo.Utilities
{
    /// <summary>
    /// Hybrid encryption: a random AES key and IV encrypt the text, and RSA encrypts that key and
    /// IV.
    /// </summary>
    public class PublicPrivateKeyCrypt
    {
        /// <summary>
        /// Returns an empty string when the key is not 32 bytes or the IV not 16, rather than
        /// throwing. Invalid Base64 still throws.
        /// </summary>
        private static string EncryptToBase64String(string base64Key, string base64IV, string plainText)
        {
            if (string.IsNullOrEmpty(base64Key))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(base64IV))
            {
                return string.Empty;
            }

            byte[] key = Convert.FromBase64String(base64Key);
            if (key.Length != 32)
            {
                return string.Empty;
            }

            byte[] IV = Convert.FromBase64String(base64IV);
            if (IV.Length != 16)
            {
                return string.Empty;
            }

            RijndaelManaged aes = new RijndaelManaged();
            aes.Key = key;
            aes.IV = IV;
            string encrypted = string.Empty;
            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter writer = new StreamWriter(cryptoStream))
                    {
                        writer.Write(plainText);
                    }
                    // Read the buffer only after the writer is disposed, because disposing flushes
                    // the final padded block into the stream.
                    encrypted = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            return encrypted;
        }

        /// <summary>
        /// Encrypts string plainText with the public key provided in the XML string format
        /// AES 256 CBC mode is used to encrypt the plainText.
        ///     AES requires 32 byte for key
        ///     AES requires 16 byte for IV (initialization vector or salt)
        /// The key and IV are encrypted using RSA (public key provided in XML string)
        /// A string is returned that stores information in three name/value pairs and separated by a semi-colon (;) separator
        /// aeskey:{Base 64 encoded encrypted key};aesIV:{Base64 encoded encrypted IV};encryptedtext:{Base64 encoded encrypted plain text}
        /// </summary>
        /// <param name="plainText">Text to encrypt</param>
        /// <param name="publicKeyAsXmlString">Public key in XML format enclosed between double quotes</param>
        public static string EncryptWithKey(string publicKeyAsXmlString, string plainText)
        {
            if (string.IsNullOrEmpty(publicKeyAsXmlString))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            // A fresh key and IV for each call, so the same text encrypts differently each time.
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();

            byte[] AESKey = new byte[32];
            random.GetBytes(AESKey);
            byte[] AESIV = new byte[16];
            random.GetBytes(AESIV);

            string encryptedText = EncryptToBase64String(Convert.ToBase64String(AESKey), Convert.ToBase64String(AESIV), plainText);

            try
            {
                using (RSACryptoServiceProvider rsaCSP = new RSACryptoServiceProvider())
                {
                    rsaCSP.FromXmlString(publicKeyAsXmlString);
                    // false selects PKCS#1 v1.5 padding; the decrypt paths must use the same
                    // padding.
                    byte[] encryptedAESKey = rsaCSP.Encrypt(AESKey, false);
                    byte[] encryptedAESIV = rsaCSP.Encrypt(AESIV, false);
                    return string.Format("aeskey:{0};aesIV:{1};encryptedtext:{2}", Convert.ToBase64String(encryptedAESKey), Convert.ToBase64String(encryptedAESIV), encryptedText);
                }
            }
            catch (Exception)
            {

            }

            return string.Empty;
        }

        /// <summary>
        /// Parses a string containing two name/value pair separated by a ':"
        /// Returns only the value of the 2nd element
        /// </summary>
        /// <param name="nameValuePair">Name/Value pair in the format key:value</param>
        private static string GetValue(string nameValuePair)
        {
            string[] values = nameValuePair.Split(new char[] { ':' });
            if (values.Length != 2)
            {
                return string.Empty;
            }

            return values[1];
        }

        /// <summary>
        /// Decrypts an AES 256 CBC encrypted base64 encoded string using a base64 encoded key and base64 encoded IV
        /// </summary>
        private static string DecryptToString(string base64Key, string base64IV, string base64EncryptedText)
        {
            // Text that is not Base64 is returned unchanged, so plain values pass through.
            if (string.IsNullOrEmpty(base64EncryptedText))
            {
                return string.Empty;
            }

            byte[] encryptedText = null;
            try
            {
                encryptedText = Convert.FromBase64String(base64EncryptedText);
            }
            catch (Exception)
            {
                // Returns the input itself, not an empty string, unlike the other checks here.
                return base64EncryptedText;
            }

            if (string.IsNullOrEmpty(base64Key))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(base64IV))
            {
                return string.Empty;
            }

            byte[] key = Convert.FromBase64String(base64Key);
            if (key.Length != 32)
            {
                return string.Empty;
            }

            byte[] IV = Convert.FromBase64String(base64IV);
            if (IV.Length != 16)
            {
                return string.Empty;
            }

            RijndaelManaged aes = new RijndaelManaged();
            aes.Key = key;
            aes.IV = IV;
            string decrypted = string.Empty;
            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            using (MemoryStream memoryStream = new MemoryStream(encryptedText))
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader reader = new StreamReader(cryptoStream))
                    {
                        decrypted = reader.ReadToEnd();
                    }
                }
            }
            return decrypted;
        }

        /// <summary>
        /// Using a private key decrypts and AES 256 CBC encrypted text.
        /// The encryptedDataTuple is a string containing three name/value pairs separated by a semi-colon
        ///     aeskey:{Base 64 encoded encrypted AES key};aesIV:{Base 64 encoded encrypted AES IV};encryptedtext:{Base 64 encoded encrypted data}
        /// </summary>
        /// <param name="alg">Private key algorithm to use for decryption</param>
        /// <param name="encryptedDataTuple">A string containing three name/value pairs with the encrypted text separated by a semi-colon</param>
        private static string DecryptWithKey(AsymmetricAlgorithm alg, string encryptedDataTuple)
        {
            if (alg == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(encryptedDataTuple))
            {
                return string.Empty;
            }

            try
            {
                // A tuple whose parts carry no ':' still has three parts, so the check here is
                // only on the count.
                string[] values = encryptedDataTuple.Split(new char[] { ';' });
                if (values.Length != 3)
                {
                    return encryptedDataTuple;
                }

                string value = GetValue(values[0]);
                if (string.IsNullOrEmpty(value))
                {
                    return encryptedDataTuple;
                }
                byte[] encryptedAESKey = Convert.FromBase64String(value);

                value = GetValue(values[1]);
                if (string.IsNullOrEmpty(value))
                {
                    return encryptedDataTuple;
                }
                byte[] encryptedAESIV = Convert.FromBase64String(value);

                string encryptedPlainTest = GetValue(values[2]);
                if (string.IsNullOrEmpty(encryptedPlainTest))
                {
                    return encryptedDataTuple;
                }

                // Only RSACryptoServiceProvider keys are handled here; any other key type falls
                // through and returns the input.
                RSACryptoServiceProvider rsa = alg as RSACryptoServiceProvider;
                if (rsa != null)
                {
                    byte[] AESKey = rsa.Decrypt(encryptedAESKey, false);
                    byte[] AESIV = rsa.Decrypt(encryptedAESIV, false);
                    return DecryptToString(Convert.ToBase64String(AESKey), Convert.ToBase64String(AESIV), encryptedPlainTest);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return encryptedDataTuple;
        }

        /// <summary>
        /// Same as DecryptWithKey but also accepts RSACng, which certificates give on .NET Core.
        /// </summary>
        private static string DecryptWithKeyCore(AsymmetricAlgorithm alg, string encryptedDataTuple)
        {
            if (alg == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(encryptedDataTuple))
            {
                return string.Empty;
            }

            try
            {
                string[] values = encryptedDataTuple.Split(new char[] { ';' });
                if (values.Length != 3)
                {
                    return encryptedDataTuple;
                }

                string value = GetValue(values[0]);
                if (string.IsNullOrEmpty(value))
                {
                    return encryptedDataTuple;
                }
                byte[] encryptedAESKey = Convert.FromBase64String(value);

                value = GetValue(values[1]);
                if (string.IsNullOrEmpty(value))
                {
                    return encryptedDataTuple;
                }
                byte[] encryptedAESIV = Convert.FromBase64String(value);

                string encryptedPlainTest = GetValue(values[2]);
                if (string.IsNullOrEmpty(encryptedPlainTest))
                {
                    return encryptedDataTuple;
                }

                RSACryptoServiceProvider rsa = alg as RSACryptoServiceProvider;
                if (rsa != null)
                {
                    byte[] AESKey = rsa.Decrypt(encryptedAESKey, false);
                    byte[] AESIV = rsa.Decrypt(encryptedAESIV, false);
                    return DecryptToString(Convert.ToBase64String(AESKey), Convert.ToBase64String(AESIV), encryptedPlainTest);
                }
                RSACng rsaCore = alg as RSACng;
                if (rsaCore != null)
                {
                    // Pkcs1 matches the padding selected by false in EncryptWithKey.
                    byte[] AESKey = rsaCore.Decrypt(encryptedAESKey, RSAEncryptionPadding.Pkcs1);
                    byte[] AESIV = rsaCore.Decrypt(encryptedAESIV, RSAEncryptionPadding.Pkcs1);
                    return DecryptToString(Convert.ToBase64String(AESKey), Convert.ToBase64String(AESIV), encryptedPlainTest);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return encryptedDataTuple;
        }

        /// <summary>
        /// Encrypts plainText with the public key derived from the subject name.
        /// Cert stores are optional parameters, default to My/CurrentUser
        /// </summary>
        public static string EncryptWithCertificatePublicKey(string plainText, string subjectName, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            return EncryptWithKey(CertificateManager.GetPublicKeyAsXmlString(subjectName, sn, sl), plainText);
        }

        /// <summary>
        /// Decrypts a value using the certificate private key derived by the subject name provided
        /// Cert stores are optional parameters, default to My/CurrentUser
        /// </summary>
        public static string DencryptWithCertificatePrivateKey(string encryptedDataTuple, string subjectName, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            // Picks the decrypt path from the entry assembly's target framework; a missing
            // attribute or entry assembly takes the non-Core path.
            string frameworkName = Assembly.GetEntryAssembly()?.GetCustomAttribute<TargetFrameworkAttribute>()?.FrameworkName;
            if (string.IsNullOrEmpty(frameworkName) || frameworkName.StartsWith(".NETCoreApp") == false)
            {
                return DecryptWithKey(CertificateManager.GetDecryptionAlgorithm(subjectName, sn, sl), encryptedDataTuple);
            }
            else
            {
                return DecryptWithKeyCore(CertificateManager.GetDecryptionAlgorithm(subjectName, sn, sl), encryptedDataTuple);
            }
        }
    }
}
