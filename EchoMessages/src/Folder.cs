using System;

using Echo.Messages.Enums;

namespace Echo.Messages
{
    public class Folder
    {
        /// <summary>
        /// uniqueID
        /// </summary>
        public string ID;

        /// <summary>
        /// name used to display
        /// </summary>
        public string Name;

        /// <summary>
        /// ABC or other order
        /// </summary>
        public UInt32 Order;

        /// <summary>
        /// Enum type of entity to which this folder applies
        /// </summary>
        public EntityTypeEnum EntityType;

        public Folder()
        {
            // Each call produces a new random ID, so two default folders never share one.
            ID = Guid.NewGuid().ToString();
            Name = String.Empty;
            Order = 0;
            EntityType = EntityTypeEnum.None;
        }

        /// <summary>
        /// Generates a fresh ID; use the four-argument form to keep a known ID.
        /// </summary>
        public Folder(string name, UInt32 order, EntityTypeEnum entityType)
        {
            ID = Guid.NewGuid().ToString();
            Name = name;
            Order = order;
            EntityType = entityType;
        }

        /// <summary>
        /// Keeps the caller's ID as is, with no check for null or duplicates.
        /// </summary>
        public Folder(string id, string name, UInt32 order, EntityTypeEnum entityType)
        {
            ID = id;
            Name = name;
            Order = order;
            EntityType = entityType;
        }
    }
}
