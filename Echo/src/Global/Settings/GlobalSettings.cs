/*
 * Keeps one in-memory copy of the global settings, loaded from a JSON config file at construction,
 * and writes it back when it changes. Each setter updates Settings, sets a dirty flag and raises
 * SettingsChangedEvent. When saving is enabled, a Save that reschedules itself on an active object
 * writes the file every 30 seconds if the flag is set. Dispose stops the rescheduling and writes
 * one last time. Enums are read and written as names through StringEnumConverter on both paths, so
 * the two converter lists must match.
 */
using Echo.Messages.Enums;
using Echo.Messages.GlobalSettings;
using Echo.Messages.GlobalSettings.Enums;
using Echo.ThreadWrapper;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Echo.Global.Settings
{
    public class GlobalSettings : IDisposable
    {
        public Messages.GlobalSettings.Settings Settings;
        bool _saveToFile;
        /// <summary>
        /// Dirty flag: set by the setters and cleared by the timed Save just before it writes, so a
        /// 30-second tick writes only when something changed since the previous one.
        /// </summary>
        bool _fileChanges;
        bool _exit;
        /// <summary>
        /// Stays null when saveToFile is false, which is why Save() is only reached behind a
        /// _saveToFile check.
        /// </summary>
        ActiveObject _activeObject;

        public GlobalSettings(ITracer tracer, bool saveToFile)
        {
            _saveToFile = saveToFile;
            _fileChanges = false;
            _exit = false;
            Settings = new Messages.GlobalSettings.Settings();
            Load(tracer);
            if (_saveToFile)
            {
                _activeObject = ThreadWrapper.Helper.ResolveActiveObject(GetType().Name);
                // This first call starts the 30-second cycle; it writes nothing yet because
                // _fileChanges is still false.
                Save();
            }
        }

        /// <summary>
        /// Reload and overwrite the settings from the file.
        /// </summary>
        public void ReloadFromDisk(ITracer tracer)
        {
            // Load replaces Settings with the file contents, so setter changes not yet written are
            // lost; _fileChanges is left as it was.
            Load(tracer);

            // we want to auto-save the settings
            if (_saveToFile)
            {
                Save();
            }
        }

        void CreateNewSettingsFile()
        {
            // Writes default settings to disk and, through Save(settings), also makes them the
            // in-memory Settings.
            Save(new Messages.GlobalSettings.Settings());
        }

        void CopyFrom(Messages.GlobalSettings.Settings settings)
        {
            this.Settings = new Messages.GlobalSettings.Settings(settings);
        }

        bool Save()
        {
            if (_fileChanges)
            {
                _fileChanges = false;
                PerformSave();
            }

            if (!_exit) // only start another timer if we aren't going to exit.
            {
                // Schedules itself 30000 ms (1000 * 30) ahead, so one call keeps a write check
                // running every 30 seconds until Dispose sets _exit and disposes the active
                // object.
                _activeObject.Schedule<bool>(() => { return Save(); }, 1000 * 30);
            }

            return true;
        }

        void PerformSave()
        {
            PerformSave(Settings);
        }

        void Load(ITracer tracer)
        {
            // lets make a new file if there is none.
            if (!File.Exists(WelrolorPath.GlobalSettingsFilePath))
            {
                CreateNewSettingsFile();
            }

            Messages.GlobalSettings.Settings settings = FileHandle.ReadConfigFile<Messages.GlobalSettings.Settings>(tracer, WelrolorPath.GlobalSettingsFilePath, new Messages.GlobalSettings.Settings(), new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.StringEnumConverter() });
            
            CopyFrom(settings);
        }

        static void PerformSave(Messages.GlobalSettings.Settings settings)
        {
            // Every exception is caught and dropped, so a failed directory creation or write
            // leaves the previous file in place and the caller gets no signal.
            try
            {
                if (!Directory.Exists(WelrolorPath.ConfigDirectory))
                {
                    Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
                }
                var converters = new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.StringEnumConverter() };
                var serializeObect = Newtonsoft.Json.JsonConvert.SerializeObject(settings, converters);
                // The path written here must be the one WelrolorPath.GlobalSettingsFilePath reads, or
                // Load will never see the saved data.
                FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.global.settings", serializeObect);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes at once, with no dirty-flag check and no SettingsChangedEvent.
        /// </summary>
        public void Save(Messages.GlobalSettings.Settings settings)
        {
            CopyFrom(settings);
            PerformSave();
        }

        public event EventHandler SettingsChangedEvent;

        /// <summary>
        /// The setters below share one pattern: nothing happens when the value already matches;
        /// otherwise Settings is updated, marked dirty and the event is raised, so listeners are
        /// not told about calls that change nothing.
        /// </summary>
        public void EnableJsonApiTcp(bool enabled)
        {
            if (Settings.JsonApiTcpEnabled != enabled)
            {
                Settings.EnableJsonApiTcp(enabled);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void EnableXYSwitchTcp(bool enabled)
        {
            if (Settings.XYSwitchTcpEnabled != enabled)
            {
                Settings.EnableXYSwitchTcp(enabled);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void EnableMultiViewGoToBlack(bool enabled)
        {
            // The stored flag is the opposite of the argument: EnableMultiViewGoToBlack(true)
            // compares against and stores MultiViewDisableGoToBlack = false.
            enabled = !enabled;
            if (Settings.MultiViewDisableGoToBlack != enabled)
            {
                Settings.MultiViewDisableBlack(enabled);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void EnableWallFastSwitchMode(bool enabled)
        {
            if (Settings.WallFastSwitchMode != enabled)
            {
                Settings.EnableWallFastSwitchMode(enabled);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetActiveServer(ActiveRS232Server activeServer)
        {
            if (Settings.ActiveServer != activeServer)
            {
                Settings.SetActiveServer(activeServer);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set our security level.
        /// </summary>
        /// <param name="securityLevel"></param>
        public void SetSecurityLevel(SecurityLevel securityLevel)
        {
            if (Settings.SecurityLevel != securityLevel)
            {
                Settings.SetSecurityLevel(securityLevel);
                _fileChanges = true;
                SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set our server properties.
        /// </summary>
        /// <param name="serverPropertyList"></param>
        public void SetServerProperties(List<ServerProperty> serverPropertyList)
        {
            foreach (ServerProperty serverProperty in serverPropertyList)
            {
                Settings.SetServerProperty(serverProperty);
            }
            // Unlike the other setters there is no equality check, so even an empty list marks the
            // settings dirty and raises the event.
            _fileChanges = true;
            SettingsChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static method for read only access.
        /// </summary>
        public static Messages.GlobalSettings.Settings StaticRead(ITracer tracer)
        {
            // With saveToFile false there is no active object, no timer and no write on Dispose,
            // so this only reads; Dispose does not touch Settings, so the returned object stays
            // usable.
            GlobalSettings globalSettings = new GlobalSettings(tracer, false);
            Messages.GlobalSettings.Settings settings = globalSettings.Settings;
            globalSettings.Dispose();
            return settings;
        }

        /// <summary>
        /// Static method to save settings to file.
        /// </summary>
        public static void StaticSave(Messages.GlobalSettings.Settings settings)
        {
            // Bypasses any live instance: its in-memory Settings are not updated, and its Dispose
            // writes its own copy over this file.
            GlobalSettings.PerformSave(settings);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _exit = true;
                    if (_activeObject != null)
                    {
                        _activeObject.Dispose();
                        _activeObject = null;
                    }
                    // Save the changes in case something changed after it did the save check above.
                    if (_saveToFile)
                    {
                        PerformSave();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
