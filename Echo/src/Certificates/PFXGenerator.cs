/*
 * Builds a self-signed RSA certificate in memory with Bouncy Castle and returns it, together with
 * its private key, as password-protected PKCS#12 bytes. A 2048-bit key pair is generated, the
 * subject and issuer are both "CN=" plus the given name, and the certificate is signed with that
 * pair's own private key. Nothing is written to disk here; the caller decides where the bytes go.
 */
using Org.BouncyCastle.Asn1.X509;
using System;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using System.IO;

namespace Echo.Certificates

{
    public class PFXGenerator
    {
        /// <summary>
        /// This function creates a PFX file
        /// </summary>
        /// <param name="certificateName">a Certificate subject</param>
        /// <param name="password">Password to the certificate</param>
        public static byte[] GeneratePfxBC(string certificateName, string password)
        {
            try
            {
                // This random source is used for the serial number and for the PKCS#12 save, while
                // the key generator gets its own separate instance.
                SecureRandom random = new SecureRandom(new CryptoApiRandomGenerator());

                var rsaKeyPairGenerator = new RsaKeyPairGenerator();
                rsaKeyPairGenerator.Init(new KeyGenerationParameters(new SecureRandom(new CryptoApiRandomGenerator()), 2048));
                var subjectKeyPair = rsaKeyPairGenerator.GenerateKeyPair();

                var certificateGenerator = new X509V3CertificateGenerator();

                var subjectName = new X509Name("CN=" + certificateName);

                // A random 120-bit probable prime serves as the serial number, so it is always
                // positive and nonzero.
                var serialNumber = BigInteger.ProbablePrime(120, random);
                certificateGenerator.SetSerialNumber(serialNumber);
                certificateGenerator.SetSubjectDN(subjectName);
                certificateGenerator.SetIssuerDN(subjectName);
                // The validity window runs from seven days before the current clock time to one
                // hundred years after it.
                certificateGenerator.SetNotAfter(DateTime.Now.AddYears(100));
                certificateGenerator.SetNotBefore(DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0)));
                KeyUsage keyUsage = new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment);
                certificateGenerator.AddExtension(X509Extensions.KeyUsage, false, keyUsage.ToAsn1Object());
                ExtendedKeyUsage extKeyUsage = new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth);
                // The extended key usage is marked critical and allows server authentication only.
                // The key usage is limited to digital signature and key encipherment.
                certificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true, extKeyUsage.ToAsn1Object());

                // selfsign certificate
                certificateGenerator.SetSignatureAlgorithm("sha1WithRSA");
                certificateGenerator.SetPublicKey(subjectKeyPair.Public);
                Org.BouncyCastle.X509.X509Certificate certificate = certificateGenerator.Generate(subjectKeyPair.Private);

                Pkcs12Store store = new Pkcs12Store();
                // The subject DN string, for example "CN=name", is the alias for both the
                // certificate entry and the key entry, and this shared alias ties the key to its
                // certificate inside the store.
                string friendlyName = certificate.SubjectDN.ToString();
                X509CertificateEntry certificateEntry = new X509CertificateEntry(certificate);
                store.SetCertificateEntry(friendlyName, certificateEntry);
                // The key entry carries a chain of just this one certificate, since there is no
                // separate issuer.
                store.SetKeyEntry(friendlyName, new AsymmetricKeyEntry(subjectKeyPair.Private), new X509CertificateEntry[] { certificateEntry });
                byte[] bytes;
                using (var ms = new MemoryStream())
                {
                    // The password's characters protect the saved file; a null password throws at
                    // ToCharArray before anything is saved.
                    store.Save(ms, password.ToCharArray(), random);
                    bytes = ms.ToArray();
                }
                return bytes;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
