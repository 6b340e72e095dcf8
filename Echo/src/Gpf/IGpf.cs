using System;
using Echo.Utilities;

namespace Echo.Gpf
{
    /// <summary>
    /// Supplies the global password together with an encrypted auth token, both returned in one
    /// object. Dispose the instance when done.
    /// </summary>
    public interface IGpf : IDisposable
    {
        /// <summary>
        /// Get the encrypted global password.
        /// </summary>
        /// <param name="serverOptions"></param>
        /// <returns>The gpf and auth token</returns>
        ServerGlobalPasswordAndEncryptedAuthToken GetGlobalPassword(ServerOptions serverOptions);
    }
}
