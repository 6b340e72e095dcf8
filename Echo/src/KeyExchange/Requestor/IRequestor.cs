using System;
using System.Threading.Tasks;
using Echo.Messages;
using Echo.Messages.KeyExchange.Requests;
using Echo.Messages.KeyExchange.Responses;

namespace Echo.KeyExchange.Requestor
{
    /// <summary>
    /// Provides the ability to request the global password and authentication token from the key exchange
    /// service.
    /// </summary>
    public interface IRequestor : IDisposable
    {
        /// <summary>
        /// Get the global password asychronously.
        /// </summary>
        /// <param name="request">The request object to send.</param>
        /// <returns>The response object.</returns>
        Task<GetGlobalPasswordResponse> GetGlobalPassword(GetGlobalPasswordRequest request);

        /// <summary>
        /// Get the global password synchronously.
        /// </summary>
        /// <param name="request">The request object to send.</param>
        /// <returns>The response object.</returns>
        GetGlobalPasswordResponse GetGlobalPasswordSync(GetGlobalPasswordRequest request);
    }
}
