/*
 * Holds an int status code, an error flag and an error message. The constructor stores all three
 * without checking that they agree.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs
{
    public class DownloadStatusArgs
    {

        public int Status;
        public bool Error;
        public string ErrorMessage;

        public DownloadStatusArgs(int status, bool error, string errorMessage)
        {
            Status = status;
            Error = error;
            ErrorMessage = errorMessage;
        }

    }
}
