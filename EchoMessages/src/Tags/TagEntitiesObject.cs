/*
 * The reverse of EntityTagsObject: one TagObject with the IDs of the entities that carry it, with
 * the list kept by reference.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags
{
    public class TagEntitiesObject
    {
        public TagObject Tag;
        public List<string> EntityIDList;

        public TagEntitiesObject(TagObject tag, List<string> entityIDList)
        {
            Tag = tag;
            EntityIDList = entityIDList;
        }
    }
}
