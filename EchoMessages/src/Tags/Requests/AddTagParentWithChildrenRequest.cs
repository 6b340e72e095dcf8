/*
 * Asks to add one parent TagObject together with a list of child tags; both public fields hold the
 * caller's references.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class AddTagParentWithChildrenRequest
    {
        public TagObject ParentTag;
        public List<TagObject> ChildTagList;

        public AddTagParentWithChildrenRequest(
            TagObject parentTag,
            List<TagObject> childTagList)
        {
            ParentTag = parentTag;
            ChildTagList = childTagList;
        }
    }
}
