using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using RSACryptoServiceProviderExtensions;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Linq;

namespace Echo.Certificates
{
    public class CertificateManager
    {
        /// <summary>
        /// Holds the PFX files, each named by its certificate name. The static constructor creates
        /// the folder before any member is used.
        /// </summary>
        const string CERTIFICATE_PATH = @"c:\RabbitCertificates";

        static CertificateManager()
        {
            if (!Directory.Exists(CERTIFICATE_PATH))
            {
                Directory.CreateDirectory(CERTIFICATE_PATH);
            }
        }


        /// <summary>
        /// Matches when the name appears anywhere in the Issuer string, so a name that is a
        /// substring of another issuer also matches. Any exception is reported as false.
        /// </summary>
        public static bool DoesCertificateExist(string certificateName, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            X509Store certStore = null;

            try
            {
                certStore = new X509Store(sn, sl);

                certStore.Open(OpenFlags.ReadOnly);


                X509Certificate2Enumerator certEnumerator = certStore.Certificates.GetEnumerator();
                while (certEnumerator.MoveNext())
                {
                    if (certEnumerator.Current.Issuer.Contains(certificateName))
                        return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                certStore.Close();
            }
        }


        /// <summary>
        /// This function will install the public/private key pairs.
        /// </summary>
        /// <param name="certificateName">a Certificate subject</param>
        /// <param name="password">Password to the certificate</param>
        /// <param name="sn">Name of X509 Certificate Store</param>
        /// <param name="sl">Location of X509 Certificate Store</param>
        /// <returns>a bool value indicating success or failure</returns>
        static bool InstallCertificate(string certificateName, string password, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            // The key storage flag must match the store location. User keys go to a CurrentUser
            // store, machine keys to any other location.
            X509KeyStorageFlags xFlags = X509KeyStorageFlags.MachineKeySet;

            if (sl == StoreLocation.CurrentUser)
            {
                xFlags = X509KeyStorageFlags.UserKeySet;
            }

            //Get the GetPFXFile data
            X509Certificate2 x509 = new X509Certificate2(Path.Combine(CERTIFICATE_PATH, certificateName), password, xFlags | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

            X509Store certStore = new X509Store(sn, sl);

            if (x509.PrivateKey != null)
            {
                RSACryptoServiceProvider rsa = x509.PrivateKey as RSACryptoServiceProvider;
                if (rsa != null)
                {
                    // The private key is kept in the CSP so that later reads from the store can
                    // still decrypt.
                    rsa.PersistKeyInCsp = true;
                }
            }

            //Open for write
            certStore.Open(OpenFlags.ReadWrite);

            //Store it
            certStore.Add(x509);

            certStore.Close();

            return true;
        }

        /// <summary>
        /// This function creates a pfx file from a name and then installs it in the store, all in one function call
        /// </summary>
        /// <param name="certificateName">a Certificate subject.  Also used as filename for the PFX pair</param>
        /// <param name="password">Password to the certificate</param>
        /// <param name="sn">Name of X509 Certificate Store</param>
        /// <param name="sl">Location of X509 Certificate Store</param>
        /// <returns>a bool value indicating success or failure</returns>
        public static bool CreateAndInstallCertificate(string certificateName, string password, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            try
            {
                // If a matching certificate already exists, nothing is generated and the method
                // returns true.
                if (!DoesCertificateExist(certificateName, sn, sl))
                {
                    byte[] bytes = PFXGenerator.GeneratePfxBC(certificateName, password);

                    // An existing file with the same name is overwritten.
                    File.WriteAllBytes(Path.Combine(CERTIFICATE_PATH, certificateName), bytes);

                    //install the cert
                    InstallCertificate(certificateName, password, sn, sl);

                    //The Install act can be changed in the future to verify that it "did" install like above
                    //but for now, I just want to return true, so performing this same check below, and
                    //using it as a requirement for the method to return true
                    return DoesCertificateExist(certificateName, sn, sl);
                }
            }
            catch (Exception ex) { throw ex; }

            return true;
        }

        /// <summary>
        /// Used to get the PublicKey as a string.
        /// </summary>
        /// <param name="subjectName">a Certificate subject</param>
        /// <param name="sn">Name of X509 Certificate Store</param>
        /// <param name="sl">Location of X509 Certificate Store</param>
        public static string GetPublicKeyAsXmlString(string subjectName, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            X509Store certStore = null;

            try
            {
                certStore = new X509Store(sn, sl);

                certStore.Open(OpenFlags.ReadOnly);

                // Only the first match is used. The last argument false means expired or untrusted
                // certificates are also found.
                X509Certificate2Collection xCertificates = certStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);

                if (xCertificates.Count > 0)
                {
                    return xCertificates[0].GetRSAPublicKey().ToXmlStringPARAMS(false);
                }
            }
            catch (Exception ex) { throw ex; }
            finally { certStore.Close(); }

            return string.Empty;
        }

        /// <summary>
        /// This function will return the private key if the os supports it. These are for decryption 
        /// </summary>
        public static AsymmetricAlgorithm GetDecryptionAlgorithm(string subjectName, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            X509Store certStore = null;

            try
            {
                certStore = new X509Store(sn, sl);

                certStore.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection xCertificates = certStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);

                if (xCertificates.Count > 0)
                {
                    // Returns null when no certificate matches the subject name.
                    return xCertificates[0].PrivateKey;
                }
            }
            catch (Exception ex) { throw ex; }
            finally { certStore.Close(); }

            return null;
        }

        public static bool RemoveAndDestroyCertificate(string subjectName, string password, StoreName sn = StoreName.My, StoreLocation sl = StoreLocation.CurrentUser)
        {
            X509Store certStore = null;

            try
            {
                certStore = new X509Store(sn, sl);

                certStore.Open(OpenFlags.ReadWrite);

                X509Certificate2Collection xCertificates = certStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);

                // Every certificate whose subject matches is removed, along with the PFX file. The
                // result is true only if no certificate's issuer still contains the name.
                for (int i = xCertificates.Count - 1; i > -1; i--)
                {
                    certStore.Remove(xCertificates[i]);
                }

                string certificatePath = Path.Combine(CERTIFICATE_PATH, subjectName);
                if (File.Exists(certificatePath))
                {
                    File.Delete(certificatePath);
                }

                return !DoesCertificateExist(subjectName, sn, sl);
            }
            catch (Exception ex) { throw ex; }
            finally { certStore.Close(); }
        }
    }
}
