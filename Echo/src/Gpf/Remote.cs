/*
 * Gets the global password from another machine. It creates a temporary certificate in the current
 * user's store, sends that certificate's public key in a GetGlobalPasswordRequest, and decrypts
 * the returned password with the certificate's private key. A full answer is cached for the life
 * of the instance, and Dispose deletes the certificate and disposes the requestor.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Echo.Certificates;
using Echo.KeyExchange.Requestor;
using Echo.Messages.KeyExchange.Requests;
using Echo.Messages.KeyExchange.Responses;
using Echo.Utilities;

namespace Echo.Gpf
{
    public class Remote : IGpf, IDisposable
    {
        private IRequestor requestor;
        private bool _certExist;
        private ServerGlobalPasswordAndEncryptedAuthToken _authToken;
        private bool disposedValue;
        /// <summary>
        /// A fresh random name and password for each instance, so each instance gets its own
        /// certificate.
        /// </summary>
        private string _certificateName = Guid.NewGuid().ToString();
        private string _password = Guid.NewGuid().ToString();

        public Remote(IRequestor requestor)
        {
            this.requestor = requestor;
        }

        public ServerGlobalPasswordAndEncryptedAuthToken GetGlobalPassword(ServerOptions serverOptions)
        {
            if (!_certExist)
            {
                if (!CertificateManager.DoesCertificateExist(_certificateName, StoreName.My, StoreLocation.CurrentUser)
                    && !CertificateManager.CreateAndInstallCertificate(_certificateName, _password, StoreName.My, StoreLocation.CurrentUser))
                {
                    // On failure an empty result with both properties null is returned and nothing
                    // is cached, so a later call tries again.
                    return new ServerGlobalPasswordAndEncryptedAuthToken();
                }
                _certExist = true;
            }

            if (_authToken == null)
            {
                GetGlobalPasswordResponse response = requestor.GetGlobalPasswordSync(new GetGlobalPasswordRequest(
                    CertificateManager.GetPublicKeyAsXmlString(_certificateName, StoreName.My, StoreLocation.CurrentUser)));
                // A null response or result is not cached either, so the next call sends the
                // request again.
                if (response == null)
                {
                    return new ServerGlobalPasswordAndEncryptedAuthToken();
                }
                if (response.ResponseResult == null)
                {
                    return new ServerGlobalPasswordAndEncryptedAuthToken();
                }

                // Only a full answer is cached; later calls return this same object without
                // another request.
                _authToken = new ServerGlobalPasswordAndEncryptedAuthToken
                {
                    Password = PublicPrivateKeyCrypt.DencryptWithCertificatePrivateKey(response.ResponseResult.Base64EncodedEncryptedGlobalPassword, _certificateName, StoreName.My, StoreLocation.CurrentUser),
                    EncryptedAuthToken = response.ResponseResult.EncryptedAuthToken
                };
            }

            return _authToken;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Runs on every explicit Dispose, even if GetGlobalPassword was never called.
                    CertificateManager.RemoveAndDestroyCertificate(_certificateName, _password, StoreName.My, StoreLocation.CurrentUser);
                    if (requestor != null)
                    {
                        requestor.Dispose();
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
