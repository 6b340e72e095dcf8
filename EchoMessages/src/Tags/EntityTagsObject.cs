/*
 * Ties an entity ID to its TagObject list. The parameterless constructor gives an empty ID and a
 * new empty list, while the other keeps the caller's list, so later changes to that list show
 * here.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags
{
    public class EntityTagsObject
    {
        public string ID;
        public List<TagObject> Tags;

        public EntityTagsObject()
        {
            ID = string.Empty;
            Tags = new List<TagObject>();
        }

        public EntityTagsObject(string id, List<TagObject> tags)
        {
            ID = id;
            Tags = tags;
        }
    }
}
