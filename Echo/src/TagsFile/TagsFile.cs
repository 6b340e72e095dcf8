using Echo.Messages.Responses;
using Echo.Messages.Tags;
using Echo.Messages.Tags.Responses;
using Echo.Tracing;
using Echo.Utilities;
using Echo.Messages.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Newtonsoft.Json;
using System.IO;
using System.Threading;

namespace Echo.TagsFile
{
    public class TagsFile : IDisposable
    {
        /// <summary>
        /// EntityID to TagList Dictionary and Lock
        /// </summary>
        public Dictionary<string, List<TagObject>> EntityTags;
        private readonly object _entityTagsLock = new object();
        /// <summary>
        /// Dictionary of TagID's to EntityID
        /// </summary>
        public Dictionary<TagObject, List<string>> ReverseEntityTags;
        /// <summary>
        /// List of TagInfo's and Lock
        /// </summary>
        public List<TagObject> TagList;
        private readonly object _tagListLock = new object();

        /// <summary>
        /// ParentTag to ChildrenTags Dictionary
        /// </summary>
        private Dictionary<string, List<TagObject>> _parentToChildren;

        //Variables used to timer write to file to improve thread speed/performance
        private bool _writeEntityTags = false;
        private bool _writeTags = false;
        private System.Timers.Timer _writeTimer;

        /// <summary>
        /// Constructor for Tags loads EntityTags and TagsList from config files.
        /// </summary>
        /// <param name="tracer">To pass into methods to read and deserialize config files</param>
        public TagsFile(ITracer tracer)
        {
            Setup(tracer);

            // Changes are only flagged in memory and flushed by this timer, so up to 30000 ms (30
            // seconds) of edits can exist only in memory until a tick or Dispose writes them.
            _writeTimer = new System.Timers.Timer(30000);//30 seconds
            // Elapsed runs on a thread-pool thread, so the write can overlap a message method that
            // is mutating the same collections.
            _writeTimer.Elapsed += _writeTimer_Elapsed;
            _writeTimer.Start();
        }

        private void Setup(ITracer tracer)
        {
            EntityTags = new Dictionary<string, List<TagObject>>();
            ReverseEntityTags = new Dictionary<TagObject, List<string>>();
            TagList = new List<TagObject>();
            _parentToChildren = new Dictionary<string, List<TagObject>>();

            if (!Directory.Exists(WelrolorPath.ConfigDirectory))
            {
                Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            }
            // EntityTags.txt is read only when Tags.txt exists; without Tags.txt both collections
            // start empty even if an entity file is present.
            if (File.Exists(WelrolorPath.TagsFilePath)) /*Tags.txt*/
            {
                InitializeTags(tracer);
            }
        }

        private void InitializeTags(ITracer tracer)
        {
            // EntityTags must be loaded before BuildReverseEntityTags runs, because the reverse
            // lookup is derived from it.
            EntityTags = GetEntityTagsFromFile(tracer);
            BuildReverseEntityTags();

            TagList = GetTagsFromFile(tracer);
            BuildReverseTags();
        }

        public void ReloadFromDisk(ITracer tracer)
        {
            // Setup replaces all four collections with new instances, so references previously
            // taken from the public fields no longer reflect later changes.
            Setup(tracer);
        }

        private void _writeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PerformWriteToFile(false);
        }

        public bool PerformWriteToFile(bool shuttingDown)
        {
            // Passing true writes both files whether or not anything changed, which makes the
            // final save during Dispose unconditional.
            if (_writeEntityTags || shuttingDown)
            {
                // The flag is cleared before writing, so a change flagged by another thread while
                // the file is being written is picked up by the next tick rather than lost.
                _writeEntityTags = false;
                lock (_entityTagsLock)
                {
                    Dictionary<string, List<TagObject>> userDefinedEntityTags = new Dictionary<string, List<TagObject>>();
                    foreach (KeyValuePair<string, List<TagObject>> kvp in EntityTags)
                    {
                        // An entity whose tags are all system generated is left out entirely; one
                        // with a mix is written with only its user-defined tags, so system tags
                        // are never persisted.
                        if (kvp.Value.Where(t => t.SystemGenerated).Count() != kvp.Value.Count)
                        {
                            userDefinedEntityTags.Add(kvp.Key, kvp.Value.Where(t => !t.SystemGenerated).ToList());
                        }
                    }
                    // Only the user-defined subset is written, so after a reload every system tag
                    // has to be supplied again through SyncSystemTags.
                    FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "EntityTags.txt", JsonConvert.SerializeObject(userDefinedEntityTags));
                }
                // On shutdown the reverse lookup is not rebuilt, because the instance is being
                // disposed and nothing will read it again.
                if (!shuttingDown)
                {
                    BuildReverseEntityTags();
                }
            }
            if (_writeTags || shuttingDown)
            {
                _writeTags = false;
                lock (_tagListLock)
                {
                    FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "Tags.txt", JsonConvert.SerializeObject(TagList.Where(t => !t.SystemGenerated)));
                }
                if (!shuttingDown)
                {
                    BuildReverseTags();
                }
            }
            return true;
        }

        /// <summary>
        /// Reads EntityTags.txt and converts Json to Dictionary
        /// </summary>
        /// <param name="tracer">To pass into FileHandle.ReadConfigFile</param>
        /// <returns>Dictionary of EntityTags</returns>
        public Dictionary<string, List<TagObject>> GetEntityTagsFromFile(ITracer tracer)
        {
            return FileHandle.ReadConfigFile<Dictionary<string, List<TagObject>>>(tracer, WelrolorPath.EntityTagsFilePath, new Dictionary<string, List<TagObject>>());
        }

        /// <summary>
        /// Reads Tags.txt and converts Json to List
        /// </summary>
        /// <param name="tracer">To pass into FileHandle.ReadConfigFile</param>
        /// <returns>List of TagInfo</returns>
        public List<TagObject> GetTagsFromFile(ITracer tracer)
        {
            return FileHandle.ReadConfigFile<List<TagObject>>(tracer, WelrolorPath.TagsFilePath, new List<TagObject>());
        }

        /// <summary>
        /// Build ReverseEntityTags when Dictionary is changed in order to know which Entities have each Tag.
        /// </summary>
        private void BuildReverseEntityTags()
        {
            ReverseEntityTags = BuildReverseEntityTags(EntityTags);
        }

        public Dictionary<TagObject, List<string>> BuildReverseEntityTags(Dictionary<string, List<TagObject>> dictionary)
        {
            Dictionary<TagObject, List<string>> tempReverseEntityTags = new Dictionary<TagObject, List<string>>();
            foreach (KeyValuePair<string, List<TagObject>> kvp in dictionary)
            {
                foreach (TagObject tag in kvp.Value)
                {
                    // Tags are matched by ID here rather than by dictionary key, so two TagObject
                    // instances with the same ID land in one entry; the first instance seen
                    // becomes the key.
                    if (tempReverseEntityTags.Keys.Where(k => k.ID == tag.ID).FirstOrDefault() == null)
                    {
                        tempReverseEntityTags.Add(tag, new List<string> { kvp.Key });
                    }
                    else
                    {
                        // This lookup repeats the ID match above to find the existing key, because
                        // the dictionary itself compares keys by TagObject equality, not by ID.
                        tempReverseEntityTags[tempReverseEntityTags.Keys.Where(k => k.ID == tag.ID).First()].Add(kvp.Key);
                    }
                }
            }
            return tempReverseEntityTags;
        }

        /// <summary>
        /// Build ReverseTags as Dictionary when Tag list is changed in order to know children tags.
        /// </summary>
        private void BuildReverseTags()
        {
            _parentToChildren = BuildReverseTags(TagList);
        }

        /// <summary>
        /// Build ReverseTags as Dictionary when Tag list is changed in order to know children tags.
        /// </summary>
        private Dictionary<string, List<TagObject>> BuildReverseTags(List<TagObject> tagList)
        {
            Dictionary<string, List<TagObject>> tempParentToChildren = new Dictionary<string, List<TagObject>>();
            foreach (TagObject tag in tagList)
            {
                if (!String.IsNullOrEmpty(tag.ParentID))
                {
                    if (!tempParentToChildren.ContainsKey(tag.ParentID))
                    {
                        tempParentToChildren.Add(tag.ParentID, new List<TagObject> { tag });
                    }
                    else
                    {
                        if (!tempParentToChildren[tag.ParentID].Contains(tag))
                        {
                            tempParentToChildren[tag.ParentID].Add(tag);
                        }
                    }
                }
            }
            return tempParentToChildren;
        }

        public List<EntityTagsObject> EntityTagsDictionaryToList(Dictionary<string, List<TagObject>> entityTags)
        {
            List<EntityTagsObject> entityTagsList = new List<EntityTagsObject>();
            foreach (KeyValuePair<string, List<TagObject>> kvp in entityTags)
            {
                entityTagsList.Add(new EntityTagsObject(kvp.Key, kvp.Value));
            }
            return entityTagsList;
        }

        private List<TagEntitiesObject> TagEntitiesDictionaryToList(Dictionary<TagObject, List<string>> tagEntities)
        {
            List<TagEntitiesObject> tagEntitiesList = new List<TagEntitiesObject>();
            foreach (KeyValuePair<TagObject, List<string>> kvp in tagEntities)
            {
                tagEntitiesList.Add(new TagEntitiesObject(kvp.Key, kvp.Value));
            }
            return tagEntitiesList;
        }

        /// <summary>
        /// Associates Tags to Entity by appending a Tag to a Entity key
        /// </summary>
        private void AssociateTagsWithEntity(string entityID, List<string> tagIDList, ref bool writeEntityTags)
        {
            if (!EntityTags.ContainsKey(entityID))
            {
                lock (_entityTagsLock)
                {
                    // For a new entity, the tags are taken from TagList by ID, so any ID that
                    // TagList does not contain is silently dropped.
                    EntityTags.Add(entityID, TagList.Where(t => tagIDList.Contains(t.ID)).ToList());
                }
                writeEntityTags = true;
            }
            else
            {
                foreach (var tagID in tagIDList)
                {
                    var tag = GetTag(tagID);
                    // GetTag returns an empty TagObject when the ID is unknown, and that
                    // placeholder is still added to the entity here.
                    if (String.IsNullOrEmpty(tag.ID))
                    {
                        lock (_entityTagsLock)
                        {
                            EntityTags[entityID].Add(tag);
                        }
                        writeEntityTags = true;
                    }
                    else if (EntityTags[entityID].Where(t => t.ID == tag.ID).FirstOrDefault() == null)
                    {
                        lock (_entityTagsLock)
                        {
                            EntityTags[entityID].Add(tag);
                        }
                        writeEntityTags = true;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up by ID first and falls back to a case-insensitive name match; the result has an
        /// empty ID when neither matches, so callers test ID rather than null.
        /// </summary>
        private TagObject CheckTag(TagObject tag)
        {
            TagObject tagInfo = GetTag(tag.ID);
            if (String.IsNullOrEmpty(tagInfo.ID))
            {
                return GetTagByName(tag.Name);
            }
            return tagInfo;
        }

        private TagObject GetTag(string tagID)
        {
            // An empty TagObject is returned instead of null so callers can test its ID without a
            // null check.
            return TagList.Where(t => t.ID == tagID).FirstOrDefault() ?? new TagObject();
        }

        private TagObject GetTagByName(string tagName)
        {
            // Name matching ignores case: "Alpha" and "ALPHA" resolve to the same tag. A missing
            // name matches no tag.
            return TagList.Where(t => t.Name.ToUpper() == tagName?.ToUpper()).FirstOrDefault() ?? new TagObject();
        }

        private List<TagObject> FindOrCreateTags(List<TagObject> tagList, ref bool writeTags)
        {
            List<TagObject> foundTags = new List<TagObject>();
            foreach (TagObject tag in tagList)
            {
                TagObject foundTag = CheckTag(tag);
                //If not found, check for tag by name.
                //If null or empty name or tag already exists by that Name in TagList,
                //then add to response and continue as tag is already being used.
                if (String.IsNullOrEmpty(foundTag.ID))
                {
                    // This second check compares names with case, whereas CheckTag's lookup
                    // ignores case, so it only catches exact-case names that CheckTag somehow
                    // missed; empty names are skipped and not returned.
                    if (String.IsNullOrEmpty(tag.Name) || TagList.Where(t => t.Name == tag.Name).FirstOrDefault() != null)
                    {
                        continue;
                    }
                    // Once set, writeTags stays true; only a user-defined new tag sets it, so
                    // creating system tags alone never triggers a write of Tags.txt.
                    if (!writeTags)
                    {
                        writeTags = !tag.SystemGenerated;
                    }
                    // The new tag is built from the name and flag only; any ID or ParentID on the
                    // incoming object is not kept.
                    foundTag = new TagObject(tag.Name, tag.SystemGenerated);
                    lock (_tagListLock)
                    {
                        TagList.Add(foundTag);
                    }
                }
                foundTags.Add(foundTag);
            }
            return foundTags;
        }

        private List<TagObject> GetAllChildren(string tagID, int numLevels = -1)
        {
            return GetAllChildrenRecursive(tagID, numLevels);
        }

        /// <summary>
        /// numLevels of -1 means no limit. For example, with numLevels 1 only direct children are
        /// returned, and with 2 grandchildren are added as well.
        /// </summary>
        private List<TagObject> GetAllChildrenRecursive(string tagID, int numLevels, int currentLevel = 0)
        {
            List<TagObject> returnValue = new List<TagObject>();
            if (numLevels > currentLevel || numLevels == -1)
            {
                if (_parentToChildren.ContainsKey(tagID))
                {
                    List<TagObject> futureLevel = new List<TagObject>();
                    foreach (var child in _parentToChildren[tagID])
                    {
                        // The result lists each direct child first and then all deeper
                        // descendants, so it is ordered by level only at the first step.
                        returnValue.Add(child);
                        futureLevel.AddRange(GetAllChildrenRecursive(child.ID, numLevels, currentLevel + 1));
                    }
                    returnValue.AddRange(futureLevel);
                }
            }
            return returnValue;
        }

        private List<TagObject> GetParents()
        {
            // A parent is any tag whose ID appears as some tag's ParentID; a ParentID that names
            // no tag in TagList yields nothing.
            List<string> parentIDs = TagList.Where(t => !String.IsNullOrEmpty(t.ParentID)).Select(t => t.ParentID).Distinct().ToList();
            return TagList.Where(t => parentIDs.Contains(t.ID)).ToList();
        }

        private bool RemoveParentFromList(string parentTagID, ref bool writeEntityTags)
        {
            bool tagsUpdated = false;
            lock (_tagListLock)
            {
                // FindAll returns a copy, so clearing ParentID inside the loop does not disturb
                // the enumeration.
                foreach (TagObject tag in TagList.FindAll(t => t.ParentID == parentTagID))
                {
                    tagsUpdated = true;
                    tag.ParentID = String.Empty;
                    if (ReverseEntityTags.Keys.Where(k => k.ID == tag.ID).FirstOrDefault() != null)
                    {
                        foreach (string entityID in ReverseEntityTags[ReverseEntityTags.Keys.Where(k => k.ID == tag.ID).First()])
                        {
                            if (!writeEntityTags)
                            {
                                writeEntityTags = !tag.SystemGenerated;
                            }
                            // The entity's own copy of the tag is cleared as well, because
                            // EntityTags holds TagObject instances that are persisted separately
                            // from TagList.
                            EntityTags[entityID].Where(t => t.ID == tag.ID).First().ParentID = String.Empty;
                        }
                    }
                }
            }
            // The return value is true when at least one child was found under the given parent.
            return tagsUpdated;
        }

        private void RemoveTagsFromEntity(string entityID, List<string> tagIDList)
        {
            //If entity is still being used remove it's tags relationship.
            foreach (var tagID in tagIDList)
            {
                var tag = GetTag(tagID);
                //Make sure Tag is defined and Entity is found before performing action
                if (!String.IsNullOrEmpty(tag.ID) && EntityTags.ContainsKey(entityID))
                {
                    // The index is taken outside the lock, so the entity's list must not be
                    // changed by another thread between this lookup and RemoveAt.
                    int index = EntityTags[entityID].FindIndex(t => t.ID == tagID);
                    if (index > -1)
                    {
                        lock (_entityTagsLock)
                        {
                            //If Entity exists and tagID found remove tag.
                            EntityTags[entityID].RemoveAt(index);
                            // An entity left with no tags is removed, so EntityTags never keeps an
                            // entity with an empty list.
                            if (EntityTags[entityID].Count == 0)
                            {
                                EntityTags.Remove(entityID);
                            }
                        }
                    }
                }
            }
            // The rebuild runs once after all removals, so ReverseEntityTags is stale during the
            // loop.
            BuildReverseEntityTags();
        }

        #region Message Methods

        /// <summary>
        /// Associates entity(s) to tag(s).
        /// </summary>
        /// <param name="entityTagList">List of entities with associated tags.</param>
        /// <param name="entityType">Entity Type to assign to tags.</param>
        /// <returns>AssociateEntitiesWithTagsResponse</returns>
        public AssociateEntitiesWithTagsResponse AssociateEntitiesWithTags(List<EntityTagsObject> entityTagList, EntityTypeEnum entityType)
        {
            AssociateEntitiesWithTagsResponse response = new AssociateEntitiesWithTagsResponse();
            int preAddTagListCount = TagList.Count;
            bool writeEntityTags = false;
            bool writeTags = false;
            //Check if any tags are new
            List<string> tagList = entityTagList.SelectMany(et => et.Tags.Select(t => t.Name)).Distinct().ToList();
            // Names missing before this call are recorded now, because the response later reports
            // the tags created for them.
            List<string> missingTagNameList = tagList.Where(tn => !TagList.Select(t => t.Name).ToList().Contains(tn)).ToList();
            //If entities exist or not, append new tags if they don't exist.
            foreach (EntityTagsObject entityTags in entityTagList)
            {
                List<TagObject> tags = FindOrCreateTags(entityTags.Tags, ref writeTags);
                //Remove all parent tags from end entity assignment.
                tags = tags.Except(GetParents()).ToList();
                if (!EntityTags.Keys.Contains(entityTags.ID))
                {
                    if (tags.Count > 0)
                    {
                        lock (_entityTagsLock)
                        {
                            EntityTags.Add(entityTags.ID, tags);
                        }
                        writeEntityTags = true;
                    }
                }
                else
                {
                    if (tags.Count > 0)
                    {
                        AssociateTagsWithEntity(entityTags.ID, tags.Select(t => t.ID).ToList(), ref writeEntityTags);
                    }
                }
            }
            // The shared flags are only raised here, so a pending write flagged earlier and not yet
            // flushed is kept when this call changes nothing.
            _writeEntityTags |= writeEntityTags;
            _writeTags |= writeTags;
            BuildReverseEntityTags();

            response.Status = Response.Statuses.SUCCESS;
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags.Where(eto => entityTagList.Select(et => et.ID).ToList().Contains(eto.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            response.TagList = TagList.Where(t => missingTagNameList.Contains(t.Name)).ToList();
            // Comparing counts gives true when any tag was created during this call.
            response.TagsAdded = TagList.Count > preAddTagListCount;
            response.EntityType = entityType;
            return response;
        }

        /// <summary>
        /// Deletes entities and all associated tags.
        /// </summary>
        /// <param name="entityIDList">List of entity IDs to delete.</param>
        /// <param name="entityType">Entity Type of Tags to delete.</param>
        /// <returns>DeleteEntitiesTagsResponse</returns>
        public DeleteEntitiesTagsResponse DeleteEntities(List<string> entityIDList, EntityTypeEnum entityType)
        {
            DeleteEntitiesTagsResponse response = new DeleteEntitiesTagsResponse();

            GetEntityTagsResponse getEntitiesByIDsResponse = this.GetEntitiesByIDs(entityIDList);

            // GetEntitiesByIDs always reports success, so this branch is not reached with the
            // shown code.
            if (getEntitiesByIDsResponse.Status != Response.Statuses.SUCCESS)
            {
                response.Status = getEntitiesByIDsResponse.Status;
                response.Error = getEntitiesByIDsResponse.Error;
                return response;
            }

            foreach (EntityTagsObject entityTags in getEntitiesByIDsResponse.EntityTagsList)
            {
                // RemoveTags also deletes tags that are left with no entity and no children, so
                // deleting entities can shrink TagList.
                RemoveTagsResponse removeTagsResponse = this.RemoveTags(entityTags.ID, entityTags.Tags.ToList(), entityType);

                if (removeTagsResponse.Status != Response.Statuses.SUCCESS)
                {
                    response.Status = removeTagsResponse.Status;
                    response.Error = removeTagsResponse.Error;
                    return response;
                }
            }
            BuildReverseEntityTags();

            response.Status = Response.Statuses.SUCCESS;
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagEntitiesList = TagEntitiesDictionaryToList(ReverseEntityTags);
            response.TagList = TagList;
            response.EntityType = entityType;
            return response;
        }

        /// <summary>
        /// Gets all entities and all associated tags.
        /// </summary>
        /// <returns>GetAllResponse</returns>
        public GetAllResponse GetAll()
        {
            var response = new GetAllResponse { Status = (Response.Statuses.SUCCESS) };
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            return response;
        }

        /// <summary>
        /// Find sub-set of Entities and all associated tags based on EntityIDs.
        /// </summary>
        /// <param name="entityIDList">List of IDs of Entities to filter Entities by.</param>
        /// <returns>GetEntityTagsResponse</returns>
        public GetEntityTagsResponse GetEntitiesByIDs(List<string> entityIDList)
        {
            GetEntityTagsResponse response = new GetEntityTagsResponse();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags.Where(kvp => entityIDList.Contains(kvp.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            response.TagEntitiesList = TagEntitiesDictionaryToList(BuildReverseEntityTags(EntityTags.Where(kvp => entityIDList.Contains(kvp.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value)));
            response.TagList = TagList.Where(t => response.TagEntitiesList.Select(te => te.Tag.ID).ToList().Contains(t.ID)).ToList();
            return response;
        }

        /// <summary>
        /// Find sub-set of Entities and all associated tags based on tags to filter by.
        /// </summary>
        /// <param name="tagList">List of Tags to filter Entities by.</param>
        /// <returns>GetEntitiesByTagsResponse</returns>
        public GetEntitiesByTagsResponse GetEntitiesByTags(List<TagObject> tagList)
        {
            GetEntitiesByTagsResponse response = new GetEntitiesByTagsResponse();

            // An empty tag list is rejected, because the AND filter below needs at least one tag
            // to start from.
            if (tagList.Count == 0)
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "At least one Tag must be supplied.");
                return response;
            }
            List<string> tagInfoIDList = new List<string>();
            foreach (var tag in tagList)
            {
                TagObject tagInfo = CheckTag(tag);
                if (!String.IsNullOrEmpty(tagInfo.ID))
                {
                    tagInfoIDList.Add(tagInfo.ID);
                }
            }

            // Tags that do not resolve are dropped rather than failing the query, so an unknown
            // tag does not empty the result.
            List<KeyValuePair<TagObject, List<string>>> reverseEntitiesByTags = ReverseEntityTags.Where(kvp => tagInfoIDList.Contains(kvp.Key.ID)).ToList();

            List<string> entityList = new List<string>();
            // The entity set starts from the first matching tag and is narrowed by each further
            // tag, so the result holds only entities that carry every tag found.
            KeyValuePair<TagObject, List<string>> reverseEntityTag = reverseEntitiesByTags.FirstOrDefault();
            // A default KeyValuePair has a null key, which means no supplied tag is on any entity.
            // A found tag that is on no entity has no entry, and then no entity carries every tag.
            if (reverseEntityTag.Key != null && reverseEntitiesByTags.Count == tagInfoIDList.Distinct().Count())
            {
                entityList.AddRange(reverseEntityTag.Value);
            }
            foreach (var reverseEntityTags in reverseEntitiesByTags)
            {
                // The loop walks a copy because entities are removed from entityList while it is
                // being checked.
                List<string> entityListCopy = new List<string>();
                entityListCopy.AddRange(entityList);
                foreach (string entityID in entityListCopy)
                {
                    if (!reverseEntityTags.Value.Contains(entityID))
                    {
                        entityList.Remove(entityID);
                        if (entityList.Count == 0)
                        {
                            break;
                        }
                    }
                }

                if (entityList.Count == 0)
                {
                    break;
                }
            }
            response.Status = (Response.Statuses.SUCCESS);
            Dictionary<string, List<TagObject>> entityTagList = new Dictionary<string, List<TagObject>>();
            foreach (var entityID in entityList)
            {
                var selectedEntityTag = EntityTags.Where(kvp => kvp.Key == entityID).First();
                entityTagList.Add(selectedEntityTag.Key, selectedEntityTag.Value);
            }
            response.EntityTagsList = EntityTagsDictionaryToList(entityTagList);
            response.TagEntitiesList = TagEntitiesDictionaryToList(ReverseEntityTags.Where(kvp => tagInfoIDList.Contains(kvp.Key.ID)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            return response;
        }

        /// <summary>
        /// Find sub-set of Entities and all associated tags based on Entity ID(s) and tag(s) to filter by.
        /// </summary>
        /// <param name="entityIDList">List of IDs of Entities to filter Entities by.</param>
        /// <param name="tagList">List of Tags to filter Entities by.</param>
        /// <returns>GetByEntitiesAndTagsResponse</returns>
        public GetByEntitiesAndTagsResponse GetByEntitiesAndTags(List<string> entityIDList, List<TagObject> tagList)
        {
            GetByEntitiesAndTagsResponse response = new GetByEntitiesAndTagsResponse();

            if (entityIDList.Count == 0)
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "At least one Entity ID must be supplied.");
                return response;
            }
            if (tagList.Count == 0)
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "At least one Tag must be supplied.");
                return response;
            }

            Dictionary<TagObject, List<string>> filteredTagEntities = new Dictionary<TagObject, List<string>>();
            List<string> tagInfoIDList = new List<string>();
            foreach (var tag in tagList)
            {
                TagObject tagInfo = CheckTag(tag);
                if (!String.IsNullOrEmpty(tagInfo.ID))
                {
                    tagInfoIDList.Add(tagInfo.ID);
                }
            }
            foreach (KeyValuePair<TagObject, List<string>> kvp in ReverseEntityTags)
            {
                if (tagInfoIDList.Contains(kvp.Key.ID))
                {
                    // Only tags carried by at least one of the requested entities appear in the
                    // response.
                    List<string> filteredEntityList = entityIDList.Intersect(kvp.Value).ToList();
                    if (filteredEntityList.Count > 0)
                    {
                        filteredTagEntities.Add(kvp.Key, filteredEntityList);
                    }
                }
            }

            response.Status = (Response.Statuses.SUCCESS);
            response.TagEntitiesList = TagEntitiesDictionaryToList(filteredTagEntities);
            return response;
        }

        /// <summary>
        /// Find sub-set of Entities and all associated tags based on tag hierarchy.
        /// </summary>
        /// <param name="tag">Tag to get hierarchy from.</param>
        /// <param name="numLevels">Number of levels to 'travel' down the hierarchy. -1 default will not stop at any level.</param>
        /// <returns>GetEntitiesByTagHierarchyResponse</returns>
        public GetEntitiesByTagHierarchyResponse GetEntitiesByTagHierarchy(TagObject tag, int numLevels)
        {
            GetEntitiesByTagHierarchyResponse response = new GetEntitiesByTagHierarchyResponse();

            TagObject tempTag = CheckTag(tag);
            if (String.IsNullOrEmpty(tempTag.ID))
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.RESOURCE_NOT_FOUND, String.Format("Tag {0} was not found.", (!String.IsNullOrEmpty(tag.ID) ? tag.ID : tag.Name)));
                return response;
            }
            // The entity set is the union of entities tagged with this tag or any descendant
            // within numLevels.
            List<TagObject> lowerLevelTags = GetAllChildren(tempTag.ID, numLevels);
            List<string> entityList = new List<string>();
            var parentKVP = ReverseEntityTags.Where(kvp => kvp.Key.ID == tempTag.ID).FirstOrDefault();
            // Comparing with a default KeyValuePair tests whether any entry matched, since
            // FirstOrDefault on pairs never returns null.
            if (!parentKVP.Equals(new KeyValuePair<TagObject, List<string>>()))
            {
                entityList.AddRange(parentKVP.Value);
            }
            foreach (var childTag in lowerLevelTags)
            {
                var childKVP = ReverseEntityTags.Where(kvp => kvp.Key.ID == childTag.ID).FirstOrDefault();
                //Checking the smaller list of childEntities against smaller list of Entities, to build large list of entities.
                if (!childKVP.Equals(new KeyValuePair<TagObject, List<string>>()))
                {
                    entityList.AddRange(childKVP.Value);
                    entityList = entityList.Distinct().ToList();
                }
            }
            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags.Where(kvp => entityList.Contains(kvp.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

            return response;
        }

        /// <summary>
        /// Removes Tags from an existing Entity.
        /// </summary>
        /// <param name="entityID">The ID of an existing Entity</param>
        /// <param name="tagList">The list of Tags to remove from the supplied Entity.</param>
        /// <param name="entityType">Entity Type of Tags to remove.</param>
        /// <returns>RemoveTagsResponse</returns>
        public RemoveTagsResponse RemoveTags(string entityID, List<TagObject> tagList, EntityTypeEnum entityType)
        {
            RemoveTagsResponse response = new RemoveTagsResponse();

            //If entity ID doesn't exist, error because this method is assuming entity exists.
            if (!EntityTags.ContainsKey(entityID))
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.RESOURCE_NOT_FOUND, String.Format("Entity {0} was not found.", entityID));
                return response;
            }

            List<TagObject> foundTagsList = new List<TagObject>();
            foreach (TagObject tag in tagList)
            {
                TagObject foundTag = CheckTag(tag);
                if (!String.IsNullOrEmpty(foundTag.ID))
                {
                    foundTagsList.Add(foundTag);
                }
            }

            RemoveTagsFromEntity(entityID, foundTagsList.Select(t => t.ID).ToList());

            //Remove Unused Tags
            var unusedTags = foundTagsList.Where(vt => !ReverseEntityTags.Keys.Any(k => k.ID == vt.ID)).Where(vt => !_parentToChildren.Select(p => p.Key).Contains(vt.ID)).ToList();
            //Passing true for systemRequest in order to delete any system generated tags with no remaining entity associations.
            if (unusedTags.Count() > 0)
            {
                // Passing true lets system-generated tags be deleted as well as user-defined ones.
                var deleteTagsResponse = this.DeleteTags(unusedTags, true);

                if (deleteTagsResponse.Status != Response.Statuses.SUCCESS)
                {
                    response.Status = deleteTagsResponse.Status;
                    response.Error = deleteTagsResponse.Error;
                    return response;
                }
            }

            // The entity file is flagged when the removed tags include a user-defined one.
            _writeEntityTags |= tagList.Where(t => !t.SystemGenerated).Count() > 0;

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            response.EntityType = entityType;
            return response;
        }

        /// <summary>
        /// Adds new tags to TagList if tag name doesn't already exist.
        /// </summary>
        /// <param name="tagNameList">List of Tag Names to add to TagList</param>
        /// <returns>AddTagsResponse</returns>
        public AddTagsResponse AddTags(List<string> tagNameList)
        {
            AddTagsResponse response = new AddTagsResponse();
            bool writeTags = false;
            //Only add tags that don't already exist.
            foreach (string tagName in tagNameList)
            {
                // Names are compared without case, so adding "alpha" when "Alpha" exists does
                // nothing.
                if (TagList.Where(t => t.Name.ToUpper() == tagName.ToUpper()).FirstOrDefault() == null)
                {
                    lock (_tagListLock)
                    {                        
                        TagList.Add(new TagObject(tagName, false));
                    }
                    writeTags = true;
                }
            }
            _writeTags |= writeTags;
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            // The response matches names with case, so a name skipped because it already existed
            // in another case is not returned.
            response.TagList = TagList.Where(t => tagNameList.Contains(t.Name)).ToList();
            return response;
        }

        /// <summary>
        /// Adds new Parent Tag to TagList and any child tags supplied that dont already exist.
        /// </summary>
        /// <param name="parentTag">Parent Tag to add to TagList</param>
        /// <param name="childTagList">List of Child Tags to add to TagList</param>
        /// <returns>AddTagParentWithChildrenResponse</returns>
        public AddTagParentWithChildrenResponse AddTagParentWithChildren(TagObject parentTag, List<TagObject> childTagList)
        {
            AddTagParentWithChildrenResponse response = new AddTagParentWithChildrenResponse();
            bool writeEntityTags = false;
            bool writeTags = false;
            bool tagsAdded = false;
            //Check if Parent is new
            TagObject tempParentTag = CheckTag(parentTag);
            if (String.IsNullOrEmpty(tempParentTag.ID))
            {
                //If not found, Check for name
                if (!String.IsNullOrEmpty(parentTag.Name) && TagList.Where(t => t.Name.ToUpper() == parentTag.Name.ToUpper()).FirstOrDefault() == null)
                {
                    //if name not null and not already used, create new ID for Parent Tag
                    if (tempParentTag.SystemGenerated)
                    {
                        response.Status = (Response.Statuses.ERROR);
                        response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "System generated Tags cannot be parents");
                        return response;
                    }
                    writeTags = true;
                    tempParentTag = new TagObject(parentTag.Name, false);
                    lock (_tagListLock)
                    {
                        TagList.Add(tempParentTag);
                    }
                    // tagsAdded is passed into FindOrCreateTags, where it stays true, so the child
                    // creation never changes it on this path.
                    tagsAdded = true;
                    //add/find child tags.
                    List<TagObject> tempChildTagList = FindOrCreateTags(childTagList, ref tagsAdded);
                    //Assign Parent value to child tags
                    foreach (TagObject childTag in tempChildTagList)
                    {
                        // System-generated children keep their current parent; only user-defined
                        // tags are attached under the new parent, and never the parent itself.
                        if (!childTag.SystemGenerated && childTag.ID != tempParentTag.ID)
                        {
                            TagList.Where(t => t.ID == childTag.ID).First().ParentID = tempParentTag.ID;
                            //After Assigning the ParentID to a Tag, set Parent ID in ReverseEntityTags for faster lookup times in other methods.
                            if (ReverseEntityTags.Keys.Where(k => k.ID == childTag.ID).FirstOrDefault() != null)
                            {
                                writeEntityTags = true;
                                foreach (string entityID in ReverseEntityTags[ReverseEntityTags.Keys.Where(k => k.ID == childTag.ID).First()])
                                {
                                    lock (_entityTagsLock)
                                    {
                                        // The entity's own copy of the tag gets the ParentID too,
                                        // because EntityTags and TagList hold separate persisted
                                        // instances.
                                        EntityTags[entityID].Where(t => t.ID == childTag.ID).First().ParentID = tempParentTag.ID;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    response.Status = (Response.Statuses.ERROR);
                    response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "Parent Tag not found and no Name supplied to create a new Tag.  Child Tags not parsed due to no parent to associated with.");
                    return response;
                }
            }
            else
            {
                // With an existing parent, tags are attached whatever their SystemGenerated value,
                // unlike the new-parent path above.
                List<TagObject> tempChildTagList = FindOrCreateTags(childTagList, ref tagsAdded);
                foreach (TagObject childTag in tempChildTagList)
                {
                    // The parent itself or one of its ancestors would close a loop in the hierarchy.
                    if (childTag.ID == tempParentTag.ID || GetAllChildren(childTag.ID).Any(t => t.ID == tempParentTag.ID))
                    {
                        continue;
                    }
                    writeTags = true;
                    TagList.Where(t => t.ID == childTag.ID).First().ParentID = tempParentTag.ID;
                    //After Assigning the ParentID to a Tag, set Parent ID in EntityTags for faster lookup times in other methods.
                    if (ReverseEntityTags.Keys.Where(k => k.ID == childTag.ID).FirstOrDefault() != null)
                    {
                        writeEntityTags = true;
                        foreach (string entityID in ReverseEntityTags[ReverseEntityTags.Keys.Where(k => k.ID == childTag.ID).First()])
                        {
                            lock (_entityTagsLock)
                            {
                                EntityTags[entityID].Where(t => t.ID == childTag.ID).First().ParentID = tempParentTag.ID;
                            }
                        }                            
                    }
                }
            }
            _writeEntityTags |= writeEntityTags;
            _writeTags |= writeTags;
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            response.TagsAdded = tagsAdded;
            return response;
        }

        /// <summary>
        /// Gets tags and all down-stream tags.
        /// </summary>
        /// <param name="tag">Tag to get hierarchy from.</param>
        /// <returns>GetTagHierarchyResponse</returns>
        public GetTagHierarchyResponse GetTagHierarchy(TagObject tag)
        {
            GetTagHierarchyResponse response = new GetTagHierarchyResponse();

            TagObject tempTag = CheckTag(tag);
            if (String.IsNullOrEmpty(tempTag.ID))
            {
                //Get all top level tags(TagInfo with no parent) and all children.
                foreach (TagObject topLevelTag in TagList.FindAll(t => String.IsNullOrEmpty(t.ParentID)))
                {
                    response.TagList.Add(topLevelTag); //Add parent tag.
                    response.TagList.AddRange(GetAllChildren(topLevelTag.ID));
                }
            }
            else
            {
                response.TagList.Add(tempTag); //Add parent tag.
                response.TagList.AddRange(GetAllChildren(tempTag.ID));
            }

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            return response;
        }

        /// <summary>
        /// Updates an existing Tag name.
        /// </summary>
        /// <param name="tag">Tag containing ID to be updated</param>
        /// <param name="newTagName">New Tag Name to replace old name.</param>
        /// <returns>UpdateTagResponse</returns>
        public UpdateTagResponse UpdateTag(TagObject tag, string newTagName)
        {
            UpdateTagResponse response = new UpdateTagResponse();

            TagObject tempTag = CheckTag(tag);
            if (String.IsNullOrEmpty(tempTag.ID))
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.RESOURCE_NOT_FOUND, String.Format("Tag {0} was not found.", (!String.IsNullOrEmpty(tag.ID) ? tag.ID : tag.Name)));
                return response;
            }
            // The name check ignores case and includes the tag itself, so renaming a tag only in
            // case is rejected.
            if (TagList.Where(t => t.Name.ToUpper() == newTagName.ToUpper()).FirstOrDefault() != null)
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, String.Format("The Name '{0}' is already being used by another Tag.", newTagName));
                return response;
            }
            if (tempTag.SystemGenerated )
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, "System generated Tags cannot be changed.");
                return response;
            }
            bool writeEntityTags = false;
            // The rename is applied to TagList and to each entity's copy, since the two are
            // serialized to separate files.
            TagList.Where(t => t.ID == tempTag.ID).First().Name = newTagName;
            var reverseEntityTags = ReverseEntityTags.Where(kvp => kvp.Key.ID == tempTag.ID).FirstOrDefault();
            if (!reverseEntityTags.Equals(new KeyValuePair<TagObject, List<string>>()))
            {
                writeEntityTags = true;
                reverseEntityTags = ReverseEntityTags.Where(kvp => kvp.Key.ID == tempTag.ID).First();
                foreach (var entityID in reverseEntityTags.Value)
                {
                    lock (_entityTagsLock)
                    {
                        EntityTags[entityID].Find(t => t.ID == tempTag.ID).Name = newTagName;
                    }
                }
            }
            _writeEntityTags |= writeEntityTags;
            _writeTags = true;
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            return response;
        }

        /// <summary>
        /// Orphans any child tags from existing parent tags.
        /// </summary>
        /// <param name="tagList">The Tag(s) of child tags for child tags to be ophaned from.</param>
        /// <returns>OrphanChildTagsResponse</returns>
        public OrphanChildTagsResponse OrphanChildTags(List<TagObject> tagList)
        {
            OrphanChildTagsResponse response = new OrphanChildTagsResponse();
            bool writeEntityTags = false;
            bool writeTags = false;
            foreach (TagObject tag in tagList)
            {
                TagObject tempTag = CheckTag(tag);
                if (!String.IsNullOrEmpty(tempTag.ID))
                {
                    writeTags = true;
                    lock (_tagListLock)
                    {
                        // Only this tag is detached from its parent; its own children stay
                        // attached to it.
                        TagList.Where(t => t.ID == tempTag.ID).First().ParentID = String.Empty;
                    }
                    var reverseEntityTags = ReverseEntityTags.Where(kvp => kvp.Key.ID == tempTag.ID).FirstOrDefault();
                    if (!reverseEntityTags.Equals(new KeyValuePair<TagObject, List<string>>()))
                    {
                        writeEntityTags = true;
                        reverseEntityTags = ReverseEntityTags.Where(kvp => kvp.Key.ID == tempTag.ID).First();
                        foreach (var entityID in reverseEntityTags.Value)
                        {
                            lock (_entityTagsLock)
                            {
                                EntityTags[entityID].Find(t => t.ID == tempTag.ID).ParentID = String.Empty;
                            }
                        }
                    }
                }
            }
            _writeEntityTags |= writeEntityTags;
            _writeTags |= writeTags;
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            return response;
        }

        /// <summary>
        /// Removes an existing Parent Tag and orphans any child tags.
        /// </summary>
        /// <param name="parentTag">Parent Tag object containing ID to be removed.</param>
        /// <returns>RemoveParentResponse</returns>
        public RemoveParentResponse RemoveParent(TagObject parentTag)
        {
            RemoveParentResponse response = new RemoveParentResponse();

            TagObject tempParentTag = CheckTag(parentTag);
            if (String.IsNullOrEmpty(tempParentTag.ID))
            {
                response.Status = (Response.Statuses.ERROR);
                response.Error = new ResponseError(ResponseError.Errors.RESOURCE_NOT_FOUND, String.Format("Tag {0} not found.", (!String.IsNullOrEmpty(parentTag.ID) ? parentTag.ID : parentTag.Name)));
                return response;
            }
            bool writeEntityTags = false;
            // Parent and child links are stored only on the children, so a tag with no children
            // leaves nothing to change and no write is flagged.
            if (TagList.Count(t => t.ParentID == tempParentTag.ID) > 0)
            {
                RemoveParentFromList(tempParentTag.ID, ref writeEntityTags);
                _writeEntityTags |= writeEntityTags;
                _writeTags = true;
            }
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            return response;
        }

        /// <summary>
        /// Manages Creating, Updating, and Deleting system generated tags
        /// </summary>
        /// <param name="entityTagsList">The EntityTagsList that represents the current state of an object on Target.23</param>
        /// <param name="entityType">The EntityType of the Tag.</param>
        public SyncSystemTagsResponse SyncSystemTags(List<EntityTagsObject> entityTagsList, EntityTypeEnum entityType)
        {
            SyncSystemTagsResponse response = new SyncSystemTagsResponse();

            foreach (EntityTagsObject entityTags in entityTagsList)
            {
                // Every incoming tag whose name does not belong to a user-defined tag is deleted
                // first, so each sync replaces system tags instead of adding to them.
                var deleteTagsResponse = this.DeleteTags(entityTags.Tags.Where(t => !TagList.Where(lt => !lt.SystemGenerated).Select(lt => lt.Name).Contains(t.Name)).ToList(), true);

                if (deleteTagsResponse.Status != Response.Statuses.SUCCESS)
                {
                    response.Status = deleteTagsResponse.Status;
                    response.Error = deleteTagsResponse.Error;
                    return response;
                }
            }

            // Associating after the delete recreates the current system tags, so they come back
            // with new IDs.
            var associateTagsResponse = this.AssociateEntitiesWithTags(entityTagsList, entityType);

            if (associateTagsResponse.Status != Response.Statuses.SUCCESS)
            {
                response.Status = associateTagsResponse.Status;
                response.Error = associateTagsResponse.Error;
                return response;
            }
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagEntitiesList = TagEntitiesDictionaryToList(ReverseEntityTags);
            response.TagList = TagList;
            response.EntityType = entityType;
            return response;
        }

        /// <summary>
        /// Removes any system generated tags from loggedOffEntities
        /// </summary>
        /// <param name="entityIDList">The IDs of entities for which to remove SystemGenerated tags</param>
        /// <param name="entityType">The EntityType of the Entities.</param>
        public DeleteSystemTagsResponse DeleteSystemTags(List<string> entityIDList, EntityTypeEnum entityType)
        {
            DeleteSystemTagsResponse response = new DeleteSystemTagsResponse();

            //Find all system generated tags on all logged off entityIDs
            List<RemoveTagsResponse> removeResponseList = new List<RemoveTagsResponse>();
            foreach (string entityID in entityIDList)
            {
                // Only this entity's system-generated tags are passed, so user-defined tags stay.
                removeResponseList.Add(this.RemoveTags(entityID, EntityTags.Where(et => et.Key == entityID).SelectMany(et => et.Value).Where(t => t.SystemGenerated).ToList(), entityType));
            }
            //for each entityID with system tags remove those system tags
            response.Status = (Response.Statuses.SUCCESS);
            // Every entity is processed even after a failure; only the first failure is reported.
            if (removeResponseList.FirstOrDefault(r => !r.IsSuccess) != null)
            {
                RemoveTagsResponse removeResponse = removeResponseList.First(r => !r.IsSuccess);
                response.Status = removeResponse.Status;
                response.Error = removeResponse.Error;
            }

            BuildReverseEntityTags();
            BuildReverseTags();

            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            response.EntityType = entityType;
            return response;
        }

        /// <summary>
        /// Deletes list of tags and associations to Entities.
        /// </summary>
        /// <param name="tagList">The Tag(s) to delete.</param>
        /// <param name="systemRequest">Will be Set to false by default in MessageProcessHandler, but must be default false for checking internally.</param>
        public DeleteTagsResponse DeleteTags(List<TagObject> tagList, bool systemRequest)
        {
            DeleteTagsResponse response = new DeleteTagsResponse();

            if (tagList.Count != 0)
            {
                bool writeEntityTags = false;
                bool writeTags = false;
                bool tagsUpdated = false;
                // When the request covers every tag in TagList, both collections are cleared at
                // once rather than tag by tag, and system tags go with them whatever systemRequest
                // says.
                if (tagList.Intersect(TagList).Count() == TagList.Count)
                {
                    //if same, clear TagList and EntityTags and set Write to True for instruction to write to file.
                    writeEntityTags = true;
                    writeTags = true;
                    lock (_entityTagsLock)
                    {
                        EntityTags = new Dictionary<string, List<TagObject>>();
                    }
                    lock (_tagListLock)
                    {
                        TagList = new List<TagObject>();
                    }
                }
                else
                {
                    //if not, delete tag(s)
                    List<string> entityIDList = new List<string>();
                    List<string> tagIDList = new List<string>();
                    bool systemInfluencedDelete = false;
                    foreach (TagObject tag in tagList)
                    {
                        TagObject tempTag = CheckTag(tag);
                        // Once any non-system tag is in the request, this stays true and decides
                        // whether the deletion is written to file.
                        systemInfluencedDelete = systemInfluencedDelete ? systemInfluencedDelete : !tempTag.SystemGenerated;
                        if (!String.IsNullOrEmpty(tempTag.ID))
                        {
                            // System-generated tags are deleted only on a system request;
                            // otherwise they are skipped without an error.
                            if (!tempTag.SystemGenerated || (tempTag.SystemGenerated & systemRequest))//If the tag is systemGenerated delete only if request is system type, else dont check.
                            {
                                tagIDList.Add(tempTag.ID);
                            }
                        }
                    }
                    foreach (var tagID in tagIDList)
                    {
                        var parentEntityTags = ReverseEntityTags.Where(kvp => kvp.Key.ID == tagID).FirstOrDefault();
                        if (!parentEntityTags.Equals(new KeyValuePair<TagObject, List<string>>()))
                        {
                            writeEntityTags = systemInfluencedDelete;
                            entityIDList.AddRange(parentEntityTags.Value);
                            entityIDList = entityIDList.Distinct().ToList();
                        }
                    }
                    foreach (string entityID in entityIDList)
                    {
                        // Every collected entity is asked to drop all requested tags; tags it does
                        // not carry are skipped.
                        RemoveTagsFromEntity(entityID, tagIDList);
                    }
                    foreach (string tagID in tagIDList)
                    {
                        writeTags = systemInfluencedDelete;
                        // Children of each deleted tag become top-level tags before the tag itself
                        // is removed, so no ParentID is left pointing at a missing tag.
                        tagsUpdated = RemoveParentFromList(tagID, ref writeEntityTags);
                        lock (_tagListLock)
                        {
                            TagList.Remove(TagList.First(t => t.ID == tagID));
                        }
                    }
                    // Removing a tag from an entity also counts as an update when the entity file
                    // is to be written.
                    tagsUpdated = tagsUpdated ? tagsUpdated : writeEntityTags;
                }
                _writeEntityTags |= writeEntityTags;
                _writeTags |= writeTags;
                response.TagsUpdated = tagsUpdated;
            }
            BuildReverseEntityTags();
            BuildReverseTags();

            response.Status = (Response.Statuses.SUCCESS);
            response.EntityTagsList = EntityTagsDictionaryToList(EntityTags);
            response.TagList = TagList;
            return response;
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The timer is stopped before the final write so a tick cannot run alongside it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_writeTimer != null)
                    {
                        _writeTimer.Stop();
                        _writeTimer.Dispose();                        
                        _writeTimer = null;
                    }
                    // The final write runs in every case, so the files are written even when
                    // nothing changed.
                    PerformWriteToFile(true);
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
