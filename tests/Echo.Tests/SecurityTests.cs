using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Echo.Certificates;
using Echo.Gpf;
using Echo.Utilities;
using Xunit;

namespace Echo.Tests
{
    public class SecurityTests
    {
        private const string PasswordFile = "C:\\echo\\";

        /// <summary>
        /// The CPU id the global password file is keyed with: WMI is not here, so its cache file is the input.
        /// </summary>
        private static void WriteCpuIdCache()
        {
            Directory.CreateDirectory(WelrolorPath.ApplicationDirectory);
            File.WriteAllText(Path.Combine(WelrolorPath.ApplicationDirectory, "echo.data.bin"), "BFEBFBFF000906EA");
        }

        [Fact]
        public void LocalGlobalPasswordGoesToEveryServerWithAToken()
        {
            WriteCpuIdCache();
            Local.CreateGlobalPasswordFile();

            ServerOptions options = Echo.Utilities.ServerOptionsHelper.Helper.GetServerOptions();

            string password = options.RabbitServerPassword;
            Assert.Equal(32, password.Length);
            Assert.Equal(password, options.ConfigurationServerPassword);
            Assert.Equal(password, options.XYSwitchServerPassword);
            Assert.Equal(password, options.OLEDServerPassword);
            Dictionary<string, object> claims = Echo.JWT.Helpers.DecryptToken(options.RabbitServerAuthToken, password);
            Assert.Equal(Echo.DefaultUserConfiguration.Constants.serviceUserGUID.ToString(), claims["ID"].ToString());
            Assert.True(claims.ContainsKey("exp"));
            // Without a server certificate the tokens use a key of this machine's own, of 2048 bits.
            using (var offlineKey = new RSACryptoServiceProvider())
            {
                offlineKey.FromXmlString(File.ReadAllText("terraoffline_privateKey.xml"));
                Assert.Equal(2048, offlineKey.KeySize);
            }
        }

        [Fact]
        public void MissingPasswordFileGivesAnEmptyPassword()
        {
            WriteCpuIdCache();
            File.Delete(Path.Combine(PasswordFile, "echo.data"));

            using (var local = new Local())
            {
                Assert.Equal(string.Empty, local.GetGlobalPassword(new ServerOptions()).Password);
            }
        }

        [Fact]
        public void ArgumentsOverrideTheDefaults()
        {
            WriteCpuIdCache();
            Local.CreateGlobalPasswordFile();
            string usage;

            ServerOptions options = Echo.Utilities.ServerOptionsHelper.Helper.GetServerOptions(new[] { "-p", "7001", "-y", "127.0.0.1" }, out usage);

            Assert.Equal(7001, options.IxtaRioAPIPort);
            Assert.Contains("ixtarioapiport", usage);
            Assert.Null(Echo.Utilities.ServerOptionsHelper.Helper.GetServerOptions(new[] { "--nosuchoption" }, out usage));
            Assert.Contains("rabbitserver", usage);
        }

        [Fact]
        public void StringCipherRoundTrips()
        {
            string secret = StringCipher.Encrypt("global password", "cpu-1");

            Assert.Equal("global password", StringCipher.Decrypt(secret, "cpu-1"));
            Assert.Equal("global password", StringCipher.DecryptBouncyCastle(secret, "cpu-1"));
            Assert.NotEqual(secret, StringCipher.Encrypt("global password", "cpu-1"));
            Assert.ThrowsAny<CryptographicException>(() => StringCipher.Decrypt(secret, "cpu-2"));
        }

        [Fact]
        public void PasswordHashesRepeatOnlyForTheSamePassword()
        {
            string salt = StringCipher.GetRandomSalt();
            string hash = StringCipher.HashPassword("s3cret", salt);

            Assert.StartsWith("$2", hash);
            Assert.Equal(hash, StringCipher.HashPassword("s3cret", hash));
            Assert.NotEqual(hash, StringCipher.HashPassword("other", hash));
        }

        [Fact]
        public void CertificateKeysEncryptAndDecrypt()
        {
            string name = "echo-test-" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.True(CertificateManager.CreateAndInstallCertificate(name, "pfx-pass"));
                Assert.True(CertificateManager.DoesCertificateExist(name));

                string sealedText = PublicPrivateKeyCrypt.EncryptWithKey(CertificateManager.GetPublicKeyAsXmlString(name), "the global password");

                // Mono's certificate store keeps no private keys, so the key comes from the PFX the
                // manager wrote beside it.
                var pfx = new X509Certificate2(Path.Combine("c:\\RabbitCertificates", name), "pfx-pass", X509KeyStorageFlags.Exportable);
                var decrypt = typeof(PublicPrivateKeyCrypt).GetMethod("DecryptWithKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                Assert.StartsWith("aeskey:", sealedText);
                Assert.Equal("the global password", decrypt.Invoke(null, new object[] { pfx.PrivateKey, sealedText }));
                Assert.Equal(string.Empty, PublicPrivateKeyCrypt.EncryptWithKey(string.Empty, "x"));
            }
            finally
            {
                Assert.True(CertificateManager.RemoveAndDestroyCertificate(name, "pfx-pass"));
            }
            Assert.False(CertificateManager.DoesCertificateExist(name));
        }

        [Fact]
        public void GeneratedPfxOpensOnlyWithItsPassword()
        {
            byte[] pfx = PFXGenerator.GeneratePfxBC("echo-pfx", "pfx-pass");

            var certificate = new X509Certificate2(pfx, "pfx-pass", X509KeyStorageFlags.Exportable);
            Assert.Contains("echo-pfx", certificate.Subject);
            Assert.True(certificate.HasPrivateKey);
            Assert.ThrowsAny<CryptographicException>(() => new X509Certificate2(pfx, "wrong"));
        }
    }
}
