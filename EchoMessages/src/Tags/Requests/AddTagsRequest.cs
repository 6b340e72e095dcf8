/*
 * Asks to add tags that are given only as a list of name strings.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class AddTagsRequest
    {
        public List<string> NameList;

        public AddTagsRequest(List<string> nameList)
        {
            NameList = nameList;
        }
    }
}
