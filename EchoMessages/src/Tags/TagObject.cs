/*
 * A tag made of an ID, a name, a parent ID and a flag for system-generated tags, held in public
 * fields.
 */
using System;

namespace Echo.Messages.Tags
{
    public class TagObject
    {
        public string ID;
        public string Name;
        public string ParentID;
        public bool SystemGenerated;

        public TagObject()
        {
            ID = string.Empty;
            Name = string.Empty;
            ParentID = string.Empty;
            SystemGenerated = false;
        }

        public TagObject(string name, bool systemGenerated = false)
        {
            // Each call makes a new GUID, so two tags built with the same name still get different
            // IDs; the parameterless constructor leaves ID empty instead.
            ID = Guid.NewGuid().ToString();
            Name = name;
            ParentID = string.Empty;
            SystemGenerated = systemGenerated;
        }
    }
}
