/*
 * Folder replies built on Response rather than BaseResponse: each carries a status, an optional
 * request id and an error instead of a success flag. The parameterless constructors start in
 * PROCESSING with no request id and no error, so a handler can create the reply first and fill it
 * in later.
 */
using Echo.Messages.Config;
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class FolderAddResponse : Response
    {
        public Folder Folder;

        /// <summary>
        /// Starts with an empty Folder, so the field is not null right after construction and a
        /// handler can fill it in directly.
        /// </summary>
        public FolderAddResponse() : base(Statuses.PROCESSING, null, null) 
        {
            Folder = new Folder();
        }

        public FolderAddResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            Folder = new Folder();
        }
    }

    public class FolderDeleteResponse : Response
    {
        /// <summary>
        /// Delete and update replies add nothing to Response; the status and the error alone tell
        /// the outcome.
        /// </summary>
        public FolderDeleteResponse() : base(Statuses.PROCESSING, null, null) { }

        public FolderDeleteResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error) { }
    }
    
    public class FolderGetAllResponse : Response
    {
        public List<Folder> FolderList;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FolderGetAllResponse() : base(Statuses.PROCESSING, null, null) 
        {
            // An empty list rather than null, so callers can add folders without a null check.
            FolderList = new List<Folder>();
        }

        /// <summary>
        /// Constructor with params
        /// </summary>
        /// <param name="status"></param>
        /// <param name="request_id"></param>
        /// <param name="error"></param>
        public FolderGetAllResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            FolderList = new List<Folder>();
        }
    }

    public class FolderUpdateResponse : Response
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FolderUpdateResponse() : base(Statuses.PROCESSING, null, null) { }

        /// <summary>
        /// Constructor with params
        /// </summary>
        /// <param name="status"></param>
        /// <param name="request_id"></param>
        /// <param name="error"></param>
        public FolderUpdateResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error) { }
    }
}
