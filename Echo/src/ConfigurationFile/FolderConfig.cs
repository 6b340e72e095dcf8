/*
 * Keeps the folders for every entity type in a list, loads them from a JSON config file, and
 * writes them back either immediately or through a save loop that runs every 30 seconds. The
 * constructor loads the file, creating one with the Layout and Transmitter default folders if none
 * exists, then resolves an active object and starts the loop. The loop keeps rescheduling itself
 * until Dispose sets the exit flag. Each entity type has a fixed default folder ID; these folders
 * cannot be deleted and are created on demand, raising DefaultFolderCreated. Add, delete and
 * update keep a per-type Order: new folders go at the end, and deletion closes the gap.
 */
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.ThreadWrapper;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Echo.ConfigurationFile
{
    public class FolderConfig : IDisposable
    {
        #region Private struct / class

        private class DefaultFolderID
        {
            public string FolderID;
            public EntityTypeEnum EntityType;

            public DefaultFolderID(string folderID, EntityTypeEnum entityType)
            {
                FolderID = folderID;
                EntityType = entityType;
            }
        }

        #endregion Private struct / class

        #region Exception class

        public class InvalidNameException : Exception
        {
            public InvalidNameException(string message)
                : base(message)
            {
            }

            public InvalidNameException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }

        public class InvalidRequestException : Exception
        {
            public InvalidRequestException(string message)
                : base(message)
            {
            }

            public InvalidRequestException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }

        #endregion Exception class

        private const string DEFAULT_FOLDER_NAME = "{Root}";
        /// <summary>
        /// Runs the scheduled save loop; it is null after Dispose.
        /// </summary>
        private ActiveObject _activeObject;
        /// <summary>
        /// Set when a change was made with saveNow false or when a write failed; the next Save pass
        /// writes and clears it.
        /// </summary>
        private bool _fileChanges;
        private bool _exit;
        public List<Folder> FolderList
        {
            get;
            private set;
        }
        /// <summary>
        /// Maps each entity type to its fixed default folder ID. Lookups use First, so an entity
        /// type missing from this list throws InvalidOperationException.
        /// </summary>
        private readonly List<DefaultFolderID> _defaultFolderIDList = new List<DefaultFolderID>()
        {
            new DefaultFolderID("00000000-0000-0000-0000-000000000000", EntityTypeEnum.Transmitter),
            new DefaultFolderID("11111111-1111-1111-1111-111111111111", EntityTypeEnum.Receiver),
            new DefaultFolderID("22222222-2222-2222-2222-222222222222", EntityTypeEnum.Layout),
            new DefaultFolderID("33333333-3333-3333-3333-333333333333", EntityTypeEnum.DisplayArray),
            new DefaultFolderID("44444444-4444-4444-4444-444444444444", EntityTypeEnum.Controller),
            new DefaultFolderID("55555555-5555-5555-5555-555555555555", EntityTypeEnum.User),
            new DefaultFolderID("66666666-6666-6666-6666-666666666666", EntityTypeEnum.Icron)
        };

        public FolderConfig(ITracer tracer)
        {
            FolderList = new List<Folder>();
            this.Load(tracer);

            // This is resolved only after Load, so writes made while creating a new file go
            // straight through PerformSave. Any DefaultFolderCreated raised during Load has no
            // subscribers yet.
            _activeObject = Helper.ResolveActiveObject(GetType().Name);
            // This first call starts the self-rescheduling save loop.
            this.Save();
        }

        #region Default Folder Created event and class

        public event EventHandler<DefaultFolderCreatedArgs> DefaultFolderCreated;
        public class DefaultFolderCreatedArgs
        {
            public Folder Folder;
            public DefaultFolderCreatedArgs(Folder folder) { Folder = folder; }
        }

        #endregion Default Folder Created event and class

        /// <summary>
        /// Only the Layout and Transmitter defaults are created up front. Other types get their
        /// default folder lazily, through GetDefaultFolder.
        /// </summary>
        private void CreateNewFile()
        {
            CreateDefaultFolder(EntityTypeEnum.Layout);
            CreateDefaultFolder(EntityTypeEnum.Transmitter);
            PerformSave();
        }

        private void Load(ITracer tracer)
        {
            if (!File.Exists(WelrolorPath.FolderFilePath))
            {
                CreateNewFile();
            }

            // FolderList is replaced by what is read back, so the list built by CreateNewFile is
            // discarded in favour of the file contents.
            FolderList = FileHandle.ReadConfigFile<List<Folder>>(tracer, WelrolorPath.FolderFilePath, new List<Folder>());
        }

        /// <summary>
        /// Each pass writes any pending changes and then schedules itself again 30 seconds later
        /// unless exiting. The flag is cleared before the write so that a failed write can set it
        /// again.
        /// </summary>
        private bool Save()
        {
            if (_fileChanges)
            {
                _fileChanges = false;
                this.PerformSave();
            }

            if (!_exit)
            {
                _activeObject.Schedule<bool>(() =>
                {
                    return this.Save();
                }, 30 * 1000);// 30 seconds
            }

            return true;
        }

        /// <summary>
        /// A write or serialization failure is swallowed and leaves the changes pending, so the
        /// next 30 second pass writes them again.
        /// </summary>
        public void PerformSave()
        {
            try
            {
                string text = JsonConvert.SerializeObject(FolderList);
                FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.folder.config", text);
            }
            catch { _fileChanges = true; }
        }

        public Folder GetDefaultFolder(EntityTypeEnum entityType)
        {
            // The type's default ID is looked up first, then a folder with that ID; if none
            // exists, one is created and the creation event fires.
            Folder folder = FolderList.FirstOrDefault(f => f.ID == _defaultFolderIDList.First(dfid => dfid.EntityType == entityType).FolderID);

            if (folder == null)
            {
                folder = CreateDefaultFolder(entityType);
            }

            return folder;
        }

        private Folder CreateDefaultFolder(EntityTypeEnum entityType)
        {
            // The existence check is repeated here so that calling this for a type that already
            // has its default folder adds nothing and raises no event.
            Folder folder = FolderList.FirstOrDefault(f => f.ID == _defaultFolderIDList.First(dfid => dfid.EntityType == entityType).FolderID);

            if (folder == null)
            {
                // The default folder is named "{Root}" and saved at once. AddFolder overrides the
                // 0 order with the type's folder count, and it throws InvalidNameException if
                // another folder of that type is already named "{Root}".
                this.AddFolder(new Folder(_defaultFolderIDList.First(dfid => dfid.EntityType == entityType).FolderID, DEFAULT_FOLDER_NAME, 0, entityType), true);
                folder = FolderList.First(f => f.ID == _defaultFolderIDList.First(dfid => dfid.EntityType == entityType).FolderID);
                DefaultFolderCreated?.Invoke(this, new DefaultFolderCreatedArgs(folder));
            }
            return folder;
        }

        public bool CheckDeleteFolder(string folderID)
        {
            // This throws rather than returning false. Any non-default ID returns true, even one
            // that matches no folder.
            if (_defaultFolderIDList.Where(dfid => dfid.FolderID == folderID).Count() > 0) { throw new InvalidRequestException("Cannot delete default folder"); }
            return true;
        }

        public Folder AddFolder(Folder folder, bool saveNow)
        {
            // Names must be unique only within an entity type; the same name may exist under
            // different types.
            if (FolderList.FirstOrDefault(f => f.Name == folder.Name && f.EntityType == folder.EntityType) != null) { throw new InvalidNameException("Folder name must be unique."); }

            //New folder added at the end of the ViewableList
            folder.Order = (uint)FolderList.Where(f => f.EntityType == folder.EntityType).Count();

            FolderList.Add(folder);

            // saveNow writes the file now; otherwise the change waits for the next loop pass.
            if (saveNow)
            {
                this.PerformSave();
            }
            else
            {
                _fileChanges = true;
            }
            return folder;
        }

        public void DeleteFolder(string folderID, bool saveNow)
        {
            // The default-ID check comes before the lookup, and an unknown ID is silently ignored.
            if (_defaultFolderIDList.Where(dfid => dfid.FolderID == folderID).Count() > 0) { throw new InvalidRequestException("Cannot delete default folder"); }
            Folder existingFolder = FolderList.FirstOrDefault(f => f.ID == folderID);

            if (existingFolder != null)
            {
                //Reorder folder list
                this.FolderList.Remove(existingFolder);
                // Later folders of the same type shift down one place; deleting order 1 from 0, 1,
                // 2, 3 leaves 0, 1, 2.
                foreach (var folder in FolderList.Where(f => f.EntityType == existingFolder.EntityType && f.Order > existingFolder.Order))
                {
                    folder.Order--;
                }

                // If the removal leaves the type with no folders, a folder named "Default" is
                // added so the type still has one. When saveNow is true, the file is then written
                // twice.
                if (FolderList.Where(f => f.EntityType == existingFolder.EntityType).Count() == 0)
                {
                    AddFolder(new Folder("Default", 0, existingFolder.EntityType), saveNow);
                }

                if (saveNow)
                {
                    this.PerformSave();
                }
                else
                {
                    _fileChanges = true;
                }
            }
        }

        public void UpdateFolder(Folder folder, bool saveNow)
        {
            Folder existingFolder = this.FolderList.FirstOrDefault(f => f.ID == folder.ID);

            if (existingFolder != null)
            {
                // The rename is skipped whenever the old or the new name is "{Root}", so the
                // default folder keeps its name and no other folder can take it; the order change
                // below still runs.
                if (existingFolder.Name != DEFAULT_FOLDER_NAME && folder.Name != DEFAULT_FOLDER_NAME)
                {
                    // The uniqueness check excludes the folder itself, so keeping the current name
                    // passes.
                    if (FolderList.FirstOrDefault(f => f.ID != existingFolder.ID && f.Name == folder.Name && f.EntityType == existingFolder.EntityType) != null) { throw new InvalidNameException("Folder name must be unique."); }
                    existingFolder.Name = folder.Name;
                    if (saveNow)
                    {
                        this.PerformSave();
                    }
                    else
                    {
                        _fileChanges = true;
                    }
                }

                // The requested order is capped at the total folder count across all types, not
                // per type; with 5 folders in all, a request for 9 becomes 5.
                if (folder.Order >= FolderList.Count) { folder.Order = (uint)FolderList.Count; }
                if (existingFolder.Order != folder.Order)
                {
                    // The map is built from the incoming folder's EntityType. Helpers.ReOrderShift
                    // computes the new orders, which are then written back to the folders by ID.
                    var orderedIdAndItemList = FolderList.Where(f => f.EntityType == folder.EntityType).ToDictionary(f => f.ID, f => f.Order);
                    orderedIdAndItemList = Helpers.ReOrderShift(orderedIdAndItemList, new KeyValuePair<string, uint>(folder.ID, folder.Order));

                    //A quick way to foreach list of folder and update the order
                    foreach (var updatedFolder in orderedIdAndItemList)
                    {
                        FolderList.First(f => f.ID == updatedFolder.Key).Order = updatedFolder.Value;
                    }

                    if (saveNow)
                    {
                        this.PerformSave();
                    }
                    else
                    {
                        // Changes are marked pending only if the reordered map has entries.
                        _fileChanges = orderedIdAndItemList.Count > 0;
                    }
                }
            }
        }

        #region IDisposable Support

        private bool disposedValue = false;
        /// <summary>
        /// Setting the exit flag first stops further rescheduling. Disposing the active object then
        /// ends the loop, and a final synchronous write follows whether or not changes are pending.
        /// disposedValue makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _exit = true;
                    if (_activeObject != null)
                    {
                        _activeObject.Dispose(); _activeObject = null;
                    }
                    this.PerformSave();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
