using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Tags.Requests
{
    public class SyncSystemTagsRequest
    {
        /// <summary>
        /// The same EntityTagsList is read differently per SyncType, so callers must fill only the
        /// fields the chosen mode uses.
        /// </summary>
        public enum SyncTypeEnum // Indicates how the objects in the list should be treated during the synchronization
        {
            ADD,       // All tags will be added or updated (if already existed).  The client should provide a complete set of tags
            DELETE,    // Specifies which tags are to be entirely removed from the specified entities. Only the EntityIDList and TagPath are used in this operation. OverrideText is ignored
            UPDATE,    // Updates the override text for pre-existing tags.  Tags that aren't pre-existing are ignored. Only the TagPath and the OverrideText should be specified in this operation
            /// <summary>
            /// NONE is never a meaningful request value; it only comes back in a confirmation.
            /// </summary>
            NONE,      // Only used as a Confirm return value from the web service
            Sync,      // A full synchronization: the list is the complete set of tags
        };

        public List<EntityTagsObject> EntityTagsList;
        public SyncTypeEnum SyncType;
        /// <summary>
        /// One entity type applies to every entry in EntityTagsList.
        /// </summary>
        public EntityTypeEnum EntityType;

        public SyncSystemTagsRequest(List<EntityTagsObject> entityTagsList, SyncTypeEnum syncType, EntityTypeEnum entityType)
        {
            EntityTagsList = entityTagsList;
            SyncType = syncType;
            EntityType = entityType;
        }
    }
}
