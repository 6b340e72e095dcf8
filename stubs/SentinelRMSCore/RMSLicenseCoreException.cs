// Stand-in for the Sentinel RMS SDK .NET wrapper, which can't be had here; it always refuses (see
// RMSDKCore.cs). This is the exception it reports failures with.
using System;

namespace SentinelRMSCore.RMSException
{
    public class RMSLicenseCoreException : Exception
    {
        private readonly int _errorCode;

        internal RMSLicenseCoreException(int errorCode, string errorMessage)
            : base(errorMessage)
        {
            _errorCode = errorCode;
        }

        public int getErrorCode()
        {
            return _errorCode;
        }

        public string getErrorMessage()
        {
            return Message;
        }
    }
}
