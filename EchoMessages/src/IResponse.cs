/*
 * A read-only success flag and error text that every implementer must expose.
 */
using System;

namespace Echo.Messages
{
    public interface IResponse
    {
        Boolean IsSuccess { get; }
        String ErrorMessage { get; }
    }
}
