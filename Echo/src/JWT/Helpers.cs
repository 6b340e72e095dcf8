/*
 * Creates and reads JWE tokens. A claim dictionary with an "exp" entry is encrypted using RSA-OAEP
 * key wrapping and A256CBC-HS512 content encryption, later decrypted back into a dictionary and
 * checked against the clock. When the file at Echo.Utilities.Helpers.ServerKeyFileFullFileName
 * exists, its certificate, opened with the gp password, supplies the keys. Otherwise both sides
 * fall back to an RSA key pair stored as XML in TERRAOFFLINEKEY and created when first needed.
 * Tokens made on that path can be decrypted only with the same file.
 */
namespace Echo.JWT
{
    using Echo.Utilities;
    using Jose;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    public class Helpers
    {

        /// <summary>
        /// Subtraction ignores DateTime.Kind, so this is Unix time from the UTC clock with its
        /// fraction kept, for example 1700000000.25.
        /// </summary>
        public static double SecondsSinceEpoch
        {
            get
            {
                var t = (DateTime.UtcNow - new DateTime(1970, 1, 1));
                return t.TotalSeconds;
            }
        }

        /// <summary>
        /// Creates the Welrolor encrypted token.
        /// Expiration is set to the current seconds since epoch.
        /// </summary>
        /// <param name="parameters">Token parameters to be encrypted.</param>
        /// <returns>Encrypted token.</returns>
        public static string CreateEncryptedToken(string gp, Dictionary<string, object> parameters)
        {
            return CreateEncryptedToken(SecondsSinceEpoch, gp, parameters);
        }

        /// <summary>
        /// Writes a 2048-bit private key as XML to TERRAOFFLINEKEY only when that file, resolved
        /// against the working directory, does not exist, so an existing offline key is never
        /// replaced. PersistKeyInCsp is cleared in finally so the key container does not stay in
        /// the key store after disposal.
        /// </summary>
        private static void createTempOffLineKeys()
        {
            using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider(2048))
            {
                try
                {
                    if(!File.Exists(TERRAOFFLINEKEY))
                    {
                      Echo.Utilities.FileHandle.WriteFile("", TERRAOFFLINEKEY, RSA.ToXmlString(true));
                     }
                }
                finally
                {
                    RSA.PersistKeyInCsp = false;
                }
            }
        }

        /// <summary>
        /// Creates the Welrolor encrypted token.
        /// </summary>
        /// <param name="secondsSinceEpoch">Expiration seconds since epoch.</param>
        /// <param name="parameters">Token parameters to be encrypted.</param>
        /// <returns>Encrypted token.</returns>
        public static string CreateEncryptedToken(double secondsSinceEpoch, string gp, Dictionary<string, object> parameters)
        {
            // exp is truncated to whole seconds, so 1700000000.9 becomes 1700000000. Because Add
            // is used, a parameters entry named "exp" throws ArgumentException instead of
            // overriding the claim.
            Dictionary<string, object> payload = new Dictionary<string, object>
            {
                { "exp", (long)secondsSinceEpoch },
            };

            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    payload.Add(item.Key, item.Value);
                }
            }

            if (File.Exists(Echo.Utilities.Helpers.ServerKeyFileFullFileName))
            {
                // PublicKey
                RSACryptoServiceProvider publicKeyRsa = new X509Certificate2(Echo.Utilities.Helpers.ServerKeyFileFullFileName, gp).PublicKey.Key as RSACryptoServiceProvider;
                // The as cast gives null when the certificate's public key is not CSP-backed. Its
                // public parameters are then exported and imported into a CSP provider, so Encode
                // always receives an RSACryptoServiceProvider.
                if (publicKeyRsa == null)
                {
                    RSA rsa = new X509Certificate2(Echo.Utilities.Helpers.ServerKeyFileFullFileName, gp).GetRSAPublicKey();

                    var parameters1 = rsa.ExportParameters(false);

                    publicKeyRsa = new RSACryptoServiceProvider(rsa.KeySize, new CspParameters()
                    {
                        ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider",
                        // PROV_RSA_AES
                        ProviderType = 0x18
                    });
                    publicKeyRsa.ImportParameters(parameters1);
                }

                return Jose.JWT.Encode(payload, publicKeyRsa, JweAlgorithm.RSA_OAEP, JweEncryption.A256CBC_HS512);
            }
            else
            {
                // The stored XML holds a private key, but OAEP encryption uses only its public
                // half, so the offline path of DecryptToken can decode the result with the same
                // file.
                createTempOffLineKeys();

                var tkn=string.Empty;

                using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
                {
                    try
                    {
                        RSA.FromXmlString(System.IO.File.ReadAllText(TERRAOFFLINEKEY));
                        tkn = Jose.JWT.Encode(payload, RSA, JweAlgorithm.RSA_OAEP, JweEncryption.A256CBC_HS512);
                    }
                    finally
                    {
                        RSA.PersistKeyInCsp = false;
                    }
                }
                return tkn;
            }
        }

        /// <summary>
        /// Returns null when the server key file is missing, and also when the certificate's
        /// private key is not an RSACryptoServiceProvider. MachineKeySet puts the imported key in
        /// the machine key store.
        /// </summary>
        public static RSACryptoServiceProvider GetPrivateKey(string gp)
        {        
            if (File.Exists(Echo.Utilities.Helpers.ServerKeyFileFullFileName))
            {
                return new X509Certificate2(Echo.Utilities.Helpers.ServerKeyFileFullFileName, gp, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet).PrivateKey as RSACryptoServiceProvider;
            }
            else
            {
                return null;
            }
        }
        private const string TERRAOFFLINEKEY = "terraoffline_privateKey.xml";

        /// <summary>
        /// The branch depends on whether the server key file exists, not on privateKey. With the
        /// file present, any decode or JSON failure returns null. Without it, privateKey is ignored
        /// and failures in the offline decode reach the caller.
        /// </summary>
        public static Dictionary<string, object> DecryptToken(RSACryptoServiceProvider privateKey, string encryptedToken)
        {
            if (File.Exists(Echo.Utilities.Helpers.ServerKeyFileFullFileName))
            {
                try
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(Jose.JWT.Decode(encryptedToken, privateKey));
                }
                catch (Exception)
                {
                }

                return null;
            }

            createTempOffLineKeys();

            Dictionary<string, object> t = new Dictionary<string, object>();
            using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                try
                {
                    RSA.FromXmlString(File.ReadAllText(TERRAOFFLINEKEY));
                    t = JsonConvert.DeserializeObject<Dictionary<string, object>>(Jose.JWT.Decode(encryptedToken, RSA));
                }
                finally
                {
                    RSA.PersistKeyInCsp = false;
                }
            }

            return t;
        }

        /// <summary>
        /// Works like the other DecryptToken, but the private key comes from the certificate opened
        /// with gp. On that path a wrong password is caught and returns null.
        /// </summary>
        public static Dictionary<string, object> DecryptToken(string encryptedToken, string gp)
        {
            if (File.Exists(Echo.Utilities.Helpers.ServerKeyFileFullFileName))
            {
                try
                {
                    RSACryptoServiceProvider privateKeyRsa = new X509Certificate2(Echo.Utilities.Helpers.ServerKeyFileFullFileName, gp, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet).PrivateKey as RSACryptoServiceProvider;

                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(Jose.JWT.Decode(encryptedToken, privateKeyRsa));
                }
                catch (Exception)
                {
                }

                return null;
            }

            createTempOffLineKeys();

            Dictionary<string, object> t = new Dictionary<string, object>();
            using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                try
                {
                    RSA.FromXmlString(File.ReadAllText(TERRAOFFLINEKEY));
                    t = JsonConvert.DeserializeObject<Dictionary<string, object>>(Jose.JWT.Decode(encryptedToken, RSA));
                }
                finally
                {
                    RSA.PersistKeyInCsp = false;
                }
            }
  
                return t;
        }

        /// <summary>
        /// Returns true only when d has an "exp" that unboxes as long and is earlier than now. For
        /// example, with now at 1000.5, exp 1000 gives true and exp 1001 gives false. Json.NET
        /// reads integer claims as long, so decrypted tokens pass the cast; an exp boxed as int,
        /// double or string throws InvalidCastException, and the catch returns false.
        /// </summary>
        public static bool IsValidToken(Dictionary<string, object> d)
        {
            try
            {
                if (d == null)
                {
                    return false;
                }

                if (!d.ContainsKey("exp"))
                {
                    return false;
                }

                if (!((long)d["exp"] < Helpers.SecondsSinceEpoch))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
