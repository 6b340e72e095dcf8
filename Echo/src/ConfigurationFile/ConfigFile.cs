/*
 * Holds the device, display array, layout, user and user group records in memory, loads them from
 * JSON config files on construction or reload, and serves token-checked reads and changes on them.
 * Setup converts old files, fetches settings and the _gp/_encryptedAuthToken pair, reads each
 * list, then fixes missing folders and duplicate Order values. Most device, display array and
 * layout changes either save at once (writeNow) or set the _writeFileTimer flag, which WriteToDisk
 * consumes every five minutes. User and group changes save immediately. Tokens resolve to stored
 * users through GetUserByAuthToken, and admin rights come from the default admins group.
 */
using Echo.Messages;
using Echo.Messages.Config;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Messages.GlobalSettings.Enums;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;

namespace Echo.ConfigurationFile
{
    /// <summary>
    /// Owns the logger and the global settings requestor passed to its constructor: Dispose(true)
    /// disposes both. Most public methods that change devices, display arrays or layouts take a
    /// writeNow switch that chooses between an immediate file write and the deferred dirty flag. A
    /// caller making several changes in a row can therefore pass false each time and persist once.
    /// </summary>
    public class ConfigFile: IDisposable
    {
        #region Private Variables

        /// <summary>
        /// ValidatePassword locks an account once FailedAttempts goes above this value. With 3,
        /// wrong passwords one to three return Failed and the fourth returns Locked. Only a
        /// successful ValidateUser resets the counter to zero.
        /// </summary>
        private const int MaxFailedAttempts = 3;
        /// <summary>
        /// Number of salt/hash pairs kept per user. BuildUserSaltAndPasswordHash trims the list to
        /// the newest three after appending, and WasPasswordUsed refuses any new password matching
        /// one of them. So after P1, P2, P3 and P4 the list holds P2 to P4, and P1 may be used
        /// again.
        /// </summary>
        private const int RejectNOldPasswords = 3;
        /// <summary>
        /// Folder store used by the folder methods; its default transmitter and layout folders
        /// receive new or unassigned devices and layouts.
        /// </summary>
        private FolderConfig _folderConfig;
        /// <summary>
        /// Filled in Setup from the Password of the GetGlobalPassword result. GetUserByAuthToken
        /// builds _privatekey from it and decrypts tokens with it directly while no key exists;
        /// ValidateUser creates new tokens with it.
        /// </summary>
        private string _gp;
        /// <summary>
        /// Token from the same Setup call. It is passed as the caller token whenever this class
        /// calls its own admin-checked methods (SyncDevices and the system-generated display array
        /// helpers). Those inner calls pass their IsAdmin checks only when it resolves to a user in
        /// the default admins group.
        /// </summary>
        private string _encryptedAuthToken;
        /// <summary>
        /// Dirty flag for devices, display arrays and layouts. Deferred changes set it; WriteToDisk
        /// writes all three files only while it is true and then clears it. Users and user groups
        /// do not use it.
        /// </summary>
        private bool _writeFileTimer;
        /// <summary>
        /// Copied from the global settings response each time Setup runs.
        /// </summary>
        private SecurityLevel _securityLevel;
        /// <summary>
        /// The handler runs on a thread-pool thread, concurrently with ordinary callers, and
        /// WriteToDisk takes _syncLock before touching the lists or the flag.
        /// </summary>
        private Timer devicesToFileTimer;
        private ITracer _logger;
        private Global.Settings.Requestor.IRequestor _globalSettingsRequestor;

        /// <summary>
        /// Built lazily on the first GetUserByAuthToken call and reused afterwards. While it stays
        /// null, every token is decrypted with _gp instead.
        /// </summary>
        private System.Security.Cryptography.RSACryptoServiceProvider _privatekey;

        /// <summary>
        /// Replaced wholesale by Setup under _syncLock. Entries are matched by DeviceID, mostly
        /// ignoring case. Order and XYSwitchIndex are numbered per role (transmitter or receiver)
        /// by the helpers below.
        /// </summary>
        private List<DeviceObject> _devices = new List<DeviceObject>();
        private List<DisplayArrayConfigurationObject> _displayArrays = new List<DisplayArrayConfigurationObject>();
        /// <summary>
        /// A single Order sequence spans all layouts, whatever their folder.
        /// </summary>
        private List<DisplayArrayLayoutObject> _layouts = new List<DisplayArrayLayoutObject>();
        /// <summary>
        /// Saved to its own file right after each change. When the file yields no users, the list
        /// is seeded with the default service user.
        /// </summary>
        private List<UserObject> _users = new List<UserObject>();
        private List<UserGroupObject> _userGroups = new List<UserGroupObject>();

        /// <summary>
        /// Monitor locks are reentrant. Nested calls that take this lock again on the same thread,
        /// such as SyncDevices into UpdateDevice into saveDevicesToFile, therefore do not block
        /// themselves.
        /// </summary>
        private readonly Object _syncLock = new Object();

        /// <summary>
        /// Set at the end of the first Dispose call, so later calls, including the finalizer,
        /// return at once.
        /// </summary>
        private bool _disposed;

        #endregion
        #region Constructor

        /// <summary>
        /// Order matters here. The folder store exists before Setup because InitializeFolders asks
        /// it for default folders. The timer starts only after Setup has filled the lists, so the
        /// first WriteToDisk never runs before they are loaded. Setup makes blocking calls; if it
        /// throws, the exception escapes the constructor and no timer is created.
        /// </summary>
        public ConfigFile(ITracer logger, Global.Settings.Requestor.IRequestor globalSettingsRequestor)
        {
            this._logger = logger;
            this._globalSettingsRequestor = globalSettingsRequestor;
            this._folderConfig = new FolderConfig(_logger);
            // Forwarded to this class's DefaultFolderCreated subscribers; Dispose removes this
            // handler before disposing the folder store.
            this._folderConfig.DefaultFolderCreated += _folderConfig_DefaultFolderCreated;
            this.Setup();

            // 300000 ms is five minutes; AutoReset keeps it firing until Dispose stops it.
            this.devicesToFileTimer = new Timer(300000);
            devicesToFileTimer.Elapsed += new ElapsedEventHandler(OnDevicesToFileTimedEvent); 
            this.devicesToFileTimer.AutoReset = true;
            this.devicesToFileTimer.Enabled = true;
        }

        /// <summary>
        /// A tick writes only when the dirty flag is set, so an idle period costs just a lock and a
        /// flag check.
        /// </summary>
        private void OnDevicesToFileTimedEvent(object sender, ElapsedEventArgs e)
        {
            this.WriteToDisk();
        }

        /// <summary>
        /// Runs from the constructor and from ReloadFromDisk, in a fixed order. The config
        /// directory and file conversion come first, so every reader sees converted files. Settings
        /// and the _gp/_encryptedAuthToken pair are fetched next, then the five lists are read.
        /// InitializeFolders runs last because it needs devices and layouts loaded. Each list field
        /// gets a fresh list, which discards unsaved in-memory changes.
        /// </summary>
        private void Setup()
        {
            if (!Directory.Exists(Utilities.WelrolorPath.ConfigDirectory))
            {
                Directory.CreateDirectory(Utilities.WelrolorPath.ConfigDirectory);
            }
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "ConvertConfigFiles");
            FileConversion.ConvertConfigFiles(this._logger);
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "ConvertConfigFiles Done");
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "GetSettingsSync");
            // Blocking request. If it fails, the exception reaches the constructor or
            // ReloadFromDisk caller before any list has been replaced.
            var Settings = this._globalSettingsRequestor.GetSettingsSync(new GetSettingsRequest());
            this._securityLevel = Settings.Settings.SecurityLevel;
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "GetSettingsSync Done");
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "GetGlobalPassword");
            // The local object is disposed as soon as both values are copied out.
            using (Gpf.Local local = new Gpf.Local())
            {
                var globalpasswordandauthtoken = local.GetGlobalPassword(new Utilities.ServerOptions());
                this._gp = globalpasswordandauthtoken.Password;
                this._encryptedAuthToken = globalpasswordandauthtoken.EncryptedAuthToken;
            }
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "GetGlobalPassword Done");

            // Swapped under _syncLock, the same lock saveDevicesToFile holds while serialising
            // this list.
            lock (_syncLock)
            {
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getDevicesFromFile");
                this._devices = this.getDevicesFromFile();
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getDevicesFromFile Done!!");
            }
            
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getDisplayArraysFromFile");
            this._displayArrays = this.getDisplayArraysFromFile();
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getDisplayArraysFromFile Done!!");

            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getLayoutsFromFile");
            this._layouts = this.getLayoutsFromFile();
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getLayoutsFromFile Done!!");

            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getUsersFromFile");
            // getUsersFromFile and getUserGroupsFromFile also rebind the shared
            // DefaultUserConfiguration defaults to the objects they load.
            this._users = this.getUsersFromFile();
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getUsersFromFile Done!!");

            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getUserGroupsFromFile");
            this._userGroups = this.getUserGroupsFromFile();
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "getUserGroupsFromFile Done!!");
            
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "InitializeFolders");
            this.InitializeFolders();
            this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(Setup), "InitializeFolders Done!!");
        }
        #endregion
        #region Folders

        /// <summary>
        /// Brings freshly loaded data into a consistent state. Connected pure transmitters and
        /// layouts with no folder are moved into the default folder of their type. Then, wherever
        /// two or more items share an Order value, every item with that value is renumbered past
        /// the current maximum. Receivers, transmitters and layouts are three separate sequences.
        /// The renumbering stays in memory until a later save. Any exception is logged and
        /// swallowed, so construction continues with whatever changes were already made.
        /// </summary>
        private void InitializeFolders()
        {
            try
            {
                bool setDataChanged = false;
                bool writeDataChanged = false;

                lock (_syncLock)
                {
                    var folder = this._folderConfig.GetDefaultFolder(EntityTypeEnum.Transmitter);
                    // Pure transmitters only (IsTransmitter without IsReceiver); devices that are
                    // both keep an empty FolderID. Null and empty FolderID both count as
                    // unassigned.
                    var transmitters = this._devices.Where(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsTransmitter &&
                                            !d.IsReceiver &&
                                            string.IsNullOrEmpty(d.FolderID)).Select(d => d.DeviceID).ToList();
                    if (transmitters.Count > 0)
                    {
                        // UpdateTransmitterFolder also hands each device to
                        // ReOrderShiftTransmitter with the highest current Order, and sets the
                        // dirty flag.
                        this.UpdateTransmitterFolder(transmitters, folder.ID);
                        setDataChanged = true;
                    }

                    var newFolder = this._folderConfig.GetDefaultFolder(EntityTypeEnum.Layout);
                    // Layout IDs are passed as Guid text because UpdateLayoutFolder matches them
                    // with ID.ToString().
                    var layouts = this._layouts.Where(l =>
                                            string.IsNullOrEmpty(l.FolderID)).Select(l => l.ID.ToString()).ToList();
                    if (layouts.Count > 0)
                    {
                        this.UpdateLayoutFolder(layouts, newFolder.ID);
                        writeDataChanged = true;
                    }

                    // Highest Order among connected pure receivers, or 0 when there are none;
                    // duplicates are renumbered above it.
                    var order = this._devices.Count(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsReceiver &&
                                            !d.IsTransmitter) > 0 ? this._devices.Where(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsReceiver &&
                                            !d.IsTransmitter).Max(d => d.Order) : 0;
                    // Every member of a duplicated Order value is renumbered, including the first
                    // one. Example: receiver orders 0, 1, 1, 2 give a maximum of 2. The two
                    // devices at 1 become 3 and 4, so the result is 0, 2, 3, 4, and the value 1 is
                    // no longer used.
                    var resortedTxs = this._devices.Where(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsReceiver &&
                                            !d.IsTransmitter)
                                        .GroupBy(d => d.Order)
                                        .Where(d => d.Count() > 1)
                                        .SelectMany(d => d)
                                        .ToList();
                    setDataChanged = !setDataChanged ? (resortedTxs.Count > 0) : setDataChanged;
                    foreach (var device in resortedTxs)
                    {
                        order++;
                        this._devices.First(d => d.DeviceID == device.DeviceID).Order = order;
                    }

                    // Same renumbering for connected pure transmitters, in their own sequence.
                    // Example: orders 0, 0, 1 give a maximum of 1; the two zeros become 2 and 3,
                    // leaving 1, 2, 3.
                    order = this._devices.Count(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsTransmitter &&
                                            !d.IsReceiver) > 0 ? this._devices.Where(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsTransmitter &&
                                            !d.IsReceiver).Max(d => d.Order) : 0;
                    var shiftTxs = this._devices.Where(d =>
                                            d.DeviceState == DeviceState.CONNECTED &&
                                            d.IsTransmitter &&
                                            !d.IsReceiver)
                                        .GroupBy(d => d.Order)
                                        .Where(d => d.Count() > 1)
                                        .SelectMany(d => d)
                                        .ToList();
                    setDataChanged = !setDataChanged ? (shiftTxs.Count > 0) : setDataChanged;
                    foreach (var device in shiftTxs)
                    {
                        order++;
                        this._devices.First(d => d.DeviceID == device.DeviceID).Order = order;
                    }

                    // Layouts form one sequence that includes every layout, with no connection or
                    // folder filter. Example: orders 0, 2, 2 give a maximum of 2 and become 0, 3,
                    // 4.
                    order = this._layouts.Count() > 0 ? this._layouts.Max(l => l.Order) : 0;
                    var reordertLayouts = this._layouts
                                        .GroupBy(l => l.Order)
                                        .Where(l => l.Count() > 1)
                                        .SelectMany(l => l)
                                        .ToList();
                    writeDataChanged = !writeDataChanged ? (reordertLayouts.Count > 0) : writeDataChanged;
                    foreach (var layout in reordertLayouts)
                    {
                        order++;
                        this._layouts.First(l => l.ID == layout.ID).Order = order;
                    }
                }
            } catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(InitializeFolders), ex);
            }
        }
        #endregion
        #region Main Methods
        /// <summary>
        /// Reruns all of Setup: file conversion, the blocking settings and token fetch, every list
        /// read and InitializeFolders. Unsaved device, display array and layout changes in memory
        /// are replaced by the file contents.
        /// </summary>
        public void ReloadFromDisk()
        {
            this.Setup();
        }

        /// <summary>
        /// Writes devices, display arrays and layouts, in that order, only while the dirty flag is
        /// set, then clears the flag. If a save throws, the flag is still set, so the next call
        /// retries all three files. Called by the timer, by SyncDevices and by Dispose.
        /// </summary>
        public void WriteToDisk()
        {
            lock(_syncLock)
            {
                if (this._writeFileTimer)
                {
                    this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(WriteToDisk), "Saving Devices to File");
                    this.saveDevicesToFile();
                    this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(WriteToDisk), "Saving Display Arrays to File");
                    this.saveDisplayArraysToFile();
                    this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(WriteToDisk), "Saving Layouts to File");
                    this.saveLayoutsToFile();
                }
                this._writeFileTimer = false;
            }
        }

        /// <summary>
        /// Sends the level through the settings requestor and blocks until it replies;
        /// _securityLevel is refreshed only by the next Setup.
        /// </summary>
        public void SetSecurityLevel(SecurityLevel securityLevel)
        {
            this._globalSettingsRequestor.SetSecurityLevelSync(new SetSecurityLevelRequest(securityLevel));
        }
        #endregion
        #region Device

        /// <summary>
        /// An invalid token makes GetUserByAuthToken throw; the exception is logged and rethrown. A
        /// valid token naming no stored user yields null, and HasAccessTo returns true for every
        /// device either way. The result is therefore a new list holding every stored device
        /// object.
        /// </summary>
        public List<DeviceObject> GetAllDevices(string encryptedAuthToken)
        {
            List<DeviceObject> ret = new List<DeviceObject>();
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                lock(this._syncLock)
                {
                    return this._devices
                        .Where(d =>
                            this.HasAccessTo(requestingUser, d))
                        .ToList();
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetAllDevices), ex);
                throw;
            }
        }

        /// <summary>
        /// Same as GetAllDevices, but keeps only devices whose DeviceState is CONNECTED.
        /// </summary>
        public List<DeviceObject> GetConnectedDevices(string encryptedAuthToken)
        {
            List<DeviceObject> ret = new List<DeviceObject>();
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                lock(_syncLock)
                {
                    return this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && HasAccessTo(requestingUser, d)).ToList();
                }

            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetConnectedDevices), ex);
                throw;
            }
        }

        /// <summary>
        /// Merges a device discovery pass into the stored list. Item1 of the result gets IDs of
        /// added devices, and Item2 IDs of devices updated or newly marked with an error. Item3
        /// gets the IDs of system-generated display arrays created, and Item4 those deleted; device
        /// IDs are lower-cased. All changes go through this class's own methods with
        /// _encryptedAuthToken, under _syncLock, and end with WriteToDisk. A null devices list
        /// returns four empty lists; any other failure is logged and the tuple built so far is
        /// returned.
        /// </summary>
        public Tuple<List<string>, List<string>, List<string>, List<string>> SyncDevices(List<DeviceObject> devices, List<ConfigurationInformationResponse> icronDevices, List<DeviceError> errors)
        {
            var devicesImpacted = Tuple.Create( new List<string>(), new List<string>(), new List<string>(), new List<string>());
            try
            {
                if (devices == null)
                {
                    return devicesImpacted;
                }
                // Every incoming device gets the default admins group before merging, so both new
                // and updated records carry it.
                devices.ForEach(d => {
                    d.DirectoryGroups = this.addDefaultAdminGroup(d.DirectoryGroups);
                });

                lock (this._syncLock)
                {
                    ConfigurationInformationResponse icronDevice = null;
                    foreach (var item in devices)
                    {
                        try
                        {
                            // The stored record is looked up ignoring case. Its network data is
                            // then found by MAC address, also ignoring case. The MAC comes from
                            // the stored record when there is one, and from the incoming item for
                            // a new device.
                            var rec = this._devices.FirstOrDefault(z => z.DeviceID?.ToUpper() == item.DeviceID?.ToUpper());
                            icronDevice = null;
                            if (icronDevices != null)
                            {
                                icronDevice = icronDevices.FirstOrDefault(i => i.MacAddress?.ToLower() == (rec ?? item).Icron?.MACAddress?.ToLower());
                            }
                            
                            if (rec != null)
                            {
                                if (icronDevice != null)
                                {
                                    // The network data goes to the stored record first because
                                    // UpdateDevice copies Icron from the stored record onto the
                                    // incoming object. A DHCP acquisition mode maps to
                                    // NetworkMode.DHCP, and any other mode to MANUAL.
                                    this.UpdateIcron(this._encryptedAuthToken, rec.DeviceID, new IcronObject(
                                        icronDevice.Mode == NetworkAcquisitionMode.DHCP ? NetworkMode.DHCP : NetworkMode.MANUAL,
                                        icronDevice.IP, icronDevice.Subnet, icronDevice.Gateway, icronDevice.FilterStrategy,
                                        IcronObject.UpdateFunction.ALL));
                                }
                                // Item2 receives the stored ID whether or not UpdateDevice
                                // returned true.
                                this.UpdateDevice(this._encryptedAuthToken, item);
                                devicesImpacted.Item2.Add(rec.DeviceID?.ToLower());
                            }
                            else
                            {
                                if (icronDevice != null)
                                {
                                    // For a new device the network data is placed on the item
                                    // itself, since AddDevice stores the very object it is given.
                                    item.Icron = new IcronObject(
                                        icronDevice.Mode == NetworkAcquisitionMode.DHCP ? NetworkMode.DHCP : NetworkMode.MANUAL,
                                        icronDevice.IP, icronDevice.Subnet, icronDevice.Gateway, icronDevice.FilterStrategy,
                                        IcronObject.UpdateFunction.ALL);
                                }
                                // AddDevice returns false when the ID already exists (after
                                // updating it) or when the token is not an admin's. Item1
                                // therefore holds only devices that were actually added.
                                if (this.AddDevice(this._encryptedAuthToken, item))
                                {
                                    devicesImpacted.Item1.Add(item.DeviceID?.ToLower());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one device is logged, and the loop moves on to the
                            // next.
                            this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(SyncDevices), "ERROR Device: {0} Exception: {1}", item.DeviceID, ex);
                        }
                    }

                    // Each reported error is attached to its stored device, which is then pushed
                    // through UpdateDevice so the change is flagged for saving. An error for an
                    // unknown ID creates a placeholder through DeviceObject.CreateWithError and
                    // AddDevice; that placeholder is not reported in the tuple.
                    foreach (var item in errors)
                    {
                        if (this._devices.Exists(z => z.DeviceID?.ToUpper() == item.DeviceID?.ToUpper()))
                        {
                            var rec = this._devices.FirstOrDefault(z => z.DeviceID?.ToUpper() == item.DeviceID?.ToUpper());
                            if (rec != null) {
                                rec.Error = item;
                                this.UpdateDevice(this._encryptedAuthToken, rec);
                                if (!devicesImpacted.Item2.Contains(item.DeviceID?.ToLower()))
                                {
                                    devicesImpacted.Item2.Add(rec.DeviceID?.ToLower());
                                }
                            }
                        }
                        else
                        {
                            this.AddDevice(this._encryptedAuthToken, DeviceObject.CreateWithError(item));
                        }
                    }

                    // Any stored device that is not a mock, carries no error and was absent from
                    // this pass is marked DEVICE_DISCONNECTED. The error is set on the object
                    // directly, without UpdateDevice, so it reaches disk only with a save that
                    // runs while the dirty flag is set. Devices that already carry an error are
                    // left as they are.
                    foreach (DeviceObject rec in this._devices.Where(x => !x.MockDevice && x.Error == null && !devices.Any(z => z.DeviceID?.ToLower() == x.DeviceID?.ToLower())))
                    {
                        rec.Error = new DeviceError(rec.DeviceID, DeviceError.Reasons.DEVICE_DISCONNECTED, "The device is disconnected from the network.");
                        if (!devicesImpacted.Item2.Contains(rec.DeviceID.ToLower()))
                        {
                            devicesImpacted.Item2.Add(rec.DeviceID.ToLower());
                        }
                    }
                    // Each connected receiver that is in no display array gets a one-device
                    // system-generated array. The entry is Guid.Empty as text when no array was
                    // created.
                    this.GetDevicesForSystemGeneratedDisplayArraysToAdd().ForEach(x =>
                    {
                        devicesImpacted.Item3.Add(this.CreateSystemGenDisplayArray(x).ToString());
                    });
                    // Devices that sit both in a system-generated array and in a user-made array
                    // lose their system-generated array.
                    this.GetDevicesForSystemGeneratedDisplayArraysToDelete().ForEach(x =>
                    {
                        devicesImpacted.Item4.Add(this.DeleteSystemGenDisplayArray(x).ToString());
                    });

                    // Runs inside the reentrant lock; it writes only if one of the calls above set
                    // the dirty flag.
                    this.WriteToDisk();
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(SyncDevices), ex);
            }
            return devicesImpacted;
        }

        /// <summary>
        /// Removes devices by ID, ignoring case, along with their references elsewhere. A null list
        /// or a non-admin token returns the empty success response. Each match is first passed to
        /// ReOrderShiftTransmitter and its ID and MAC are recorded. Receivers are then removed from
        /// user-made display arrays and transmitters from layouts, and the affected array and
        /// layout IDs are reported. Devices leave the list only after the loop: the loop enumerates
        /// _devices lazily, and changing a List while enumerating it throws.
        /// </summary>
        public DeleteDevicesByIDResponse DeleteDevices(string encryptedAuthToken, List<string> ids, bool writeNow = false)
        {
            try
            {
                var ret = new DeleteDevicesByIDResponse(true, string.Empty, null, null, null);
                if (ids == null)
                {
                    return ret;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                ids = ids.ConvertAll(x => x.ToUpper());
                lock (this._syncLock)
                {
                    foreach (var device in this._devices.Where(d => ids.Contains(d.DeviceID.ToUpper())))
                    {
                        // The target is the highest Order among devices with the same transmitter
                        // and receiver flags. The shift itself covers only connected pure
                        // transmitters (see the overload that takes an order).
                        this.ReOrderShiftTransmitter(device.DeviceID,
                            this._devices.Where(d=> d.IsTransmitter == device.IsTransmitter && d.IsReceiver == device.IsReceiver)
                                .Max(d => d.Order), false);
                        ret.Devices.Add(new DeletedDeviceObject(device.DeviceID.ToUpper(), device.Icron.MACAddress));
                        if (device.IsReceiver)
                        {
                            // System-generated arrays are skipped. Each user-made array holding
                            // the receiver loses that cell and is saved back through
                            // UpdateDisplayArray with the caller's token, which sets the dirty
                            // flag.
                            var rDisplays = this._displayArrays.Where(i => !i.SystemGenerated && i.Devices.Any(x => string.Equals(x.DeviceID, device.DeviceID, StringComparison.CurrentCultureIgnoreCase))).ToList();
                            if (rDisplays != null)
                            {
                                foreach (var item in rDisplays)
                                {
                                    item.Devices.RemoveAll(x => string.Equals(x.DeviceID, device.DeviceID, StringComparison.CurrentCultureIgnoreCase));
                                    this.UpdateDisplayArray(encryptedAuthToken, item);
                                    ret.DisplayArrayIDs.Add(item.ID.ToString());
                                }
                            }
                        }
                        if (device.IsTransmitter)
                        {
                            var rLayouts = new List<DisplayArrayLayoutObject>();
                            // A layout is collected when the transmitter is the Source of any
                            // window in its fast switch, wall or multiview layouts, or of any
                            // audio or stream configuration. Null window collections are skipped
                            // while collecting.
                            foreach (var layout in this._layouts)
                            {
                                var allLayoutWindows = new List<MultiviewLayoutWindow>();

                                if (layout.FastSwitchLayouts != null)
                                {
                                    allLayoutWindows.AddRange(layout.FastSwitchLayouts.SelectMany(l => l.Windows));
                                }
                                if (layout.WallLayouts != null)
                                {
                                    allLayoutWindows.AddRange(layout.WallLayouts.SelectMany(l => l.Windows));
                                }
                                if (layout.MultiviewLayouts != null)
                                {
                                    allLayoutWindows.AddRange(layout.MultiviewLayouts.SelectMany(l => l.Windows));
                                }
                                if (!allLayoutWindows.Any(x => string.Equals(x.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase))
                                    && !layout.AudioConfigurations.Any(x => string.Equals(x.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase))
                                    && !layout.StreamConfigurations.Any(x => string.Equals(x.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    continue;
                                }
                                rLayouts.Add(layout);
                            }
                            foreach (var item in rLayouts)
                            {
                                // A whole sub-layout is removed when any of its windows uses the
                                // device as Source, not just that window.
                                item.AudioConfigurations.RemoveAll(x => string.Equals(x.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase));
                                item.StreamConfigurations.RemoveAll(x => string.Equals(x.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase));
                                item.FastSwitchLayouts.RemoveAll(x => x.Windows.Any(y => string.Equals(y.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase)));
                                item.MultiviewLayouts.RemoveAll(x => x.Windows.Any(y => string.Equals(y.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase)));
                                item.WallLayouts.RemoveAll(x => x.Windows.Any(y => string.Equals(y.Source, device.DeviceID, StringComparison.CurrentCultureIgnoreCase)));

                                this.UpdateLayout(encryptedAuthToken, item);
                                ret.LayoutIDs.Add(item.ID.ToString());
                            }
                        }
                    }
                    // Uses the same upper-cased ID list as the loop, so every device processed
                    // above is removed.
                    this._devices.RemoveAll(x => ids.Contains(x.DeviceID.ToUpper()));

                    // Only the device file is written here. Display arrays and layouts changed
                    // above rely on the dirty flag set by UpdateDisplayArray and UpdateLayout.
                    if (writeNow)
                    {
                        this.saveDevicesToFile();
                    }
                    else
                    {
                        this._writeFileTimer = true;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DeleteDevices), ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the list under the lock and searches the copy outside it. Results follow the
        /// order of ids, ignore case, skip unknown IDs and repeat a device when its ID is repeated.
        /// A null list or a token naming no stored user returns an empty list; an invalid token
        /// throws.
        /// </summary>
        public List<DeviceObject> GetDevicesByID(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                List<DeviceObject> ret = new List<DeviceObject>();
                if (ids == null)
                {
                    return ret;
                }
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return ret;
                }
                var tmpDevices = new List<DeviceObject>();
                lock(_syncLock)
                {
                    tmpDevices = new List<DeviceObject>(this._devices);
                }
                foreach (var id in ids)
                {
                    var rec = tmpDevices.FirstOrDefault(x => x.DeviceID.ToUpper() == id.ToUpper());
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret.Where(d => this.HasAccessTo(requestingUser, d)).ToList(); ;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetDevicesByID), ex);
                throw;
            }
        }

        /// <summary>
        /// ALL_RX returns connected receivers, and ALL_TX connected transmitters, whose
        /// XYSwitchIndex is in the list; any other target returns an empty list. A device flagged
        /// as both transmitter and receiver matches either target.
        /// </summary>
        public List<DeviceObject> GetDevicesByIndices(string encryptedAuthToken, List<uint> indexList, TargetGroups target)
        {
            try
            {
                List<DeviceObject> ret = new List<DeviceObject>();
                if (indexList == null)
                {
                    return ret;
                }
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return ret;
                }
                var tmpDevices = new List<DeviceObject>();
                lock(_syncLock)
                {
                    tmpDevices = new List<DeviceObject>(this._devices);
                }
                if (target == TargetGroups.ALL_RX)
                {
                    ret = tmpDevices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsReceiver && indexList.Contains(d.XYSwitchIndex) && this.HasAccessTo(requestingUser, d))
                        .ToList();
                }
                if (target == TargetGroups.ALL_TX)
                {
                    ret = tmpDevices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter && indexList.Contains(d.XYSwitchIndex) && this.HasAccessTo(requestingUser, d))
                        .ToList();
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetDevicesByIndices), ex);
                throw;
            }
        }

        /// <summary>
        /// Adds a new device and returns true. It returns false for a null device, a non-admin
        /// token or an existing ID, and an existing ID is first passed on to UpdateDevice. A new
        /// device gets the default admins group and an XYSwitchIndex if it has none. It is also
        /// placed in the default transmitter folder whatever its role or given FolderID, and given
        /// the next Order for its role.
        /// </summary>
        public bool AddDevice(string encryptedAuthToken, DeviceObject device, bool writeNow = false)
        {
            try
            {
                if (device == null)
                {
                    return false;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                lock (this._syncLock)
                {
                    if (this._devices.FirstOrDefault(d => d.DeviceID.ToUpper() == device.DeviceID.ToUpper()) != null)
                    {
                        _ = this.UpdateDevice(encryptedAuthToken, device);
                        return false;
                    }
                    device.DirectoryGroups = this.addDefaultAdminGroup(device.DirectoryGroups);
                    this.CheckXYSwitchIndex(device);
                    device.FolderID = this._folderConfig.GetDefaultFolder(EntityTypeEnum.Transmitter).ID;
                    // Order is one past the highest Order among connected transmitters (for a
                    // transmitter) or connected receivers (otherwise), or 0 when there are none.
                    // Example: connected transmitters at 0, 1 and 4 give a new transmitter Order
                    // 5. The role test uses IsTransmitter alone, so a device that is both is
                    // numbered as a transmitter.
                    device.Order = (uint)(device.IsTransmitter ? ((this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter).Count() > 0) ? this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter).Max(d=> d.Order)+1 : 0) 
                        : ((this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsReceiver).Count() > 0) ? this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsReceiver).Max(d=> d.Order)+1 : 0));
                    this._devices.Add(device);
                    if (writeNow)
                    {
                        this.saveDevicesToFile();
                    }
                    else
                    {
                        this._writeFileTimer = true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(AddDevice), ex);
                throw;
            }
        }

        /// <summary>
        /// Serialises under the same lock the device methods hold, then writes echo.device.config
        /// in the config directory outside the lock. Errors are logged and rethrown to the caller,
        /// either WriteToDisk or a writeNow path.
        /// </summary>
        private void saveDevicesToFile()
        {
            try
            {
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveDevicesToFile), "Saving Devices");
                string devicesConfig = string.Empty;
                lock (this._syncLock)
                {
                    devicesConfig = JsonConvert.SerializeObject(this._devices);
                }
                if (!string.IsNullOrEmpty(devicesConfig))
                {
                    FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.device.config", devicesConfig);
                }
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveDevicesToFile), "Saving Devices Complete");
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(saveDevicesToFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns an empty list when the device file does not exist; otherwise
        /// FileHandle.ReadConfigFile reads it and is passed the empty list. Loaded devices are not
        /// given the admin group here; UpdateDevice and SyncDevices add it when a device next
        /// passes through them.
        /// </summary>
        private List<DeviceObject> getDevicesFromFile()
        {
            try
            {
                List<DeviceObject> DevicesConfig = new List<DeviceObject>();
                if (File.Exists(WelrolorPath.DeviceFilePath))
                {
                    lock (this._syncLock)
                    {
                        DevicesConfig = Utilities.FileHandle.ReadConfigFile<List<DeviceObject>>(this._logger, WelrolorPath.DeviceFilePath, DevicesConfig);
                    }
                }
                return DevicesConfig;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(getDevicesFromFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Tests the ID ignoring case. A token naming no stored user returns false; an invalid
        /// token throws.
        /// </summary>
        public bool DoesDeviceExist(string encryptedAuthToken, string id)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return false;
                }
                lock(_syncLock)
                {
                    return this._devices.Where(d => this.HasAccessTo(requestingUser, d)).Count(x => x.DeviceID.ToUpper() == id.ToUpper()) > 0;
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesDeviceExist), ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces the stored device, matched by ID ignoring case, with the given object. Returns
        /// false for a non-admin token or an unknown ID, and throws for a null device. Icron,
        /// MockDevice, FolderID and Order are always copied from the stored record, so UpdateDevice
        /// never changes them. MultiViewFullFPS and XYSwitchLock are copied too, unless the
        /// matching UpdateItem flag is set.
        /// </summary>
        public bool UpdateDevice(string encryptedAuthToken, DeviceObject device, bool writeNow = false)
        {
            try
            {
                if (device == null)
                {
                    throw new Exception("The Device is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                lock (this._syncLock)
                {
                    var rec = this._devices.FirstOrDefault(x => x.DeviceID.ToUpper() == device.DeviceID.ToUpper());
                    if (rec != null)
                    {
                        var index = this._devices.IndexOf(rec);
                        if (index != -1)
                        {
                            if (!device.UpdateItem.HasFlag(DeviceObject.UpdateItemOptions.MULTIVIEWFPS))
                            {
                                device.MultiViewFullFPS = rec.MultiViewFullFPS;
                            }
                            if (!device.UpdateItem.HasFlag(DeviceObject.UpdateItemOptions.XYLOCK))
                            {
                                device.XYSwitchLock = rec.XYSwitchLock;
                            }
                            device.Icron = rec.Icron;
                            device.MockDevice = rec.MockDevice;
                            device.FolderID = rec.FolderID;
                            device.Order = rec.Order;
                            device.DirectoryGroups = this.addDefaultAdminGroup(device.DirectoryGroups);

                            // An XYSwitchIndex of 0 means the caller left it unset, and the stored
                            // index is kept. If the stored index is also 0, CheckXYSwitchIndex
                            // first assigns the next one to the stored record. Example: stored
                            // index 0 and connected transmitters using 1 to 3 give both records 4.
                            if (device.XYSwitchIndex == 0)
                            {
                                this.CheckXYSwitchIndex(rec);
                                device.XYSwitchIndex = rec.XYSwitchIndex;
                            }
                            else
                            {
                                // A non-zero index on a transmitter must not equal that of any
                                // other transmitter, connected or not; IDs are compared ignoring
                                // case. A repeat throws and is logged here and again by the outer
                                // catch. Receivers are not checked.
                                if (device.IsTransmitter
                                    && this._devices.Exists(x => x.IsTransmitter
                                        && x.DeviceID.ToLower() != device.DeviceID.ToLower()
                                        && x.XYSwitchIndex == device.XYSwitchIndex))
                                {
                                    Exception err = new Exception(string.Format("The Device {0} has a duplicated XY Index of {1}", device.DeviceID, device.XYSwitchIndex));
                                    this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesDeviceExist), err);
                                    throw err;
                                }
                            }
                            // The incoming object takes the stored one's slot, so any reference to
                            // the old object held elsewhere no longer points into the list.
                            this._devices[index] = device;
                            if (writeNow)
                            {
                                this.saveDevicesToFile();
                            }
                            else
                            {
                                this._writeFileTimer = true;
                            }
                            // Keeps the device's system-generated display array in step with its
                            // VICParameter.
                            this.CheckForUpdateToSystemGenDisplayArray(device);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateDevice), ex);
                throw;
            }
        }

        /// <summary>
        /// Assigns an XYSwitchIndex only when the device has 0. The new index is one past the
        /// highest among connected devices of its role, or 1 when there are none, so assigned
        /// indices start at 1. Example: connected receivers at 1, 2 and 5 give a new receiver 6.
        /// Errors are logged and swallowed, leaving the index at 0.
        /// </summary>
        private void CheckXYSwitchIndex(DeviceObject device)
        {
            try
            {
                if (device == null)
                {
                    return;
                }
                if (device.XYSwitchIndex == 0)
                {
                    lock (this._syncLock)
                    {
                        device.XYSwitchIndex = (uint)(device.IsTransmitter ? 
                            ((this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter).Count() > 0) ? 
                            this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter).Max(d => d.XYSwitchIndex) + 1 : 1) 
                        : ((this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsReceiver).Count() > 0) ? this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsReceiver).Max(d => d.XYSwitchIndex) + 1 : 1));
                    }
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(CheckXYSwitchIndex), ex);
            }
        }

        /// <summary>
        /// Moves the listed devices into folderID and returns each affected device ID with its
        /// final Order. Only connected pure transmitters not already in the folder move, matched by
        /// exact, case-sensitive DeviceID. They are handled in ascending Order, and each is passed
        /// to ReOrderShiftTransmitter with the highest Order of any device. The returned orders are
        /// applied and merged, a later value for an ID replacing an earlier one.
        /// </summary>
        public Dictionary<string, uint> UpdateTransmitterFolder(List<string> deviceIDList, string folderID, bool writeNow = false)
        {
            Dictionary<string, uint> ret = new Dictionary<string, uint>();
            lock(_syncLock)
            {
                var devices = this._devices.Where(d =>  d.DeviceState == DeviceState.CONNECTED && deviceIDList.Contains(d.DeviceID) && d.IsTransmitter && !d.IsReceiver && d.FolderID != folderID)
                    .OrderBy(d => d.Order).ToList();
                foreach (var device in devices)
                {
                    device.FolderID = folderID;
                    var updateDevices = this.ReOrderShiftTransmitter(device.DeviceID, this._devices.Max(d => d.Order), false);
                    foreach (var updatedDevice in updateDevices)
                    {
                        var tmpDevice = this._devices.FirstOrDefault(d => d.DeviceID == updatedDevice.Key && d.IsTransmitter && !d.IsReceiver);
                        tmpDevice.Order = updatedDevice.Value;
                        if (ret.ContainsKey(updatedDevice.Key))
                        {
                            ret[updatedDevice.Key] = updatedDevice.Value;
                        }
                        else
                        {
                            ret.Add(updatedDevice.Key, updatedDevice.Value);
                        }
                    }
                }
                // The save or dirty flag happens even when no device moved.
                if (writeNow)
                {
                    this.saveDevicesToFile();
                }
                else
                {
                    this._writeFileTimer = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Renumbers the connected pure transmitters of one folder by Configuration.DeviceName,
        /// ascending for AtoZ and descending otherwise. It takes the span from the lowest to the
        /// highest Order those devices hold and collects every connected pure transmitter in that
        /// span, from any folder, sorted by Order. Helpers.ReOrderShift computes new orders from
        /// that span and the sorted folder list, and the result is applied and returned. A folder
        /// with no such devices makes Min throw InvalidOperationException, and a duplicate DeviceID
        /// makes ToDictionary throw.
        /// </summary>
        public Dictionary<string, uint> ReOrderShiftTransmitter(string folderID, SortDirection sortDirection, bool writeNow = false)
        {
            lock(this._syncLock)
            {
                var devices = sortDirection == SortDirection.AtoZ?
                    this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.FolderID == folderID && d.IsTransmitter && !d.IsReceiver)
                        .OrderBy(d => d.Configuration.DeviceName)
                        .ToDictionary(d => d.DeviceID, d => d.Order) :
                        this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.FolderID == folderID && d.IsTransmitter && !d.IsReceiver)
                        .OrderByDescending(d => d.Configuration.DeviceName)
                        .ToDictionary(d => d.DeviceID, d => d.Order);
                var devicesToUpdate = this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.Order >= devices.Min(kvp => kvp.Value) && d.Order <= devices.Max(kvp => kvp.Value) && d.IsTransmitter && !d.IsReceiver)
                        .OrderBy(d => d.Order)
                        .ToDictionary(d => d.DeviceID, d => d.Order);
                devices = Helpers.ReOrderShift(devicesToUpdate, devices);

                foreach(var kvp in devices)
                {
                    var updatedDevice = this._devices.FirstOrDefault(d => d.DeviceID == kvp.Key);
                    if (updatedDevice != null)
                    {
                        updatedDevice.Order = kvp.Value;
                    }
                }
                if (writeNow)
                {
                    this.saveDevicesToFile();
                }
                else
                {
                    this._writeFileTimer = true;
                }
                
                return devices;
            }
        }

        /// <summary>
        /// Moves one device to a target Order and shifts the devices in between. The span runs
        /// inclusively between the current and target orders, lower bound first, over connected
        /// pure transmitters. Helpers.ReOrderShift receives that span and the (deviceID, order)
        /// pair, and its result is applied and returned. Example: current Order 2 and target 5 pass
        /// the devices at 2, 3, 4 and 5. DeviceID is matched exactly, and an unknown ID throws
        /// NullReferenceException on currentDevice.
        /// </summary>
        public Dictionary<string, uint> ReOrderShiftTransmitter(string deviceID, uint order, bool writeNow = false)
        {
            lock(this._syncLock)
            {
                var currentDevice = this._devices.FirstOrDefault(d => d.DeviceID == deviceID);
                var devices = (currentDevice.Order > order ? this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.Order >= order && d.Order <= currentDevice.Order && d.IsTransmitter && !d.IsReceiver)
                        .ToDictionary(d => d.DeviceID, d => d.Order) : 
                        this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.Order >= currentDevice.Order && d.Order <= order && d.IsTransmitter && !d.IsReceiver)
                        .ToDictionary(d => d.DeviceID, d => d.Order));

                devices = Helpers.ReOrderShift(devices, new KeyValuePair<string, uint>(deviceID, order));

                foreach (var device in devices)
                {
                    var updatedDevice = this._devices.First(d => d.DeviceID == device.Key);
                    updatedDevice.Order = device.Value;
                }
                if (writeNow)
                {
                    this.saveDevicesToFile();
                }
                else
                {
                    this._writeFileTimer = true;
                }

                return devices;
            }
        }

        /// <summary>
        /// Replaces the Icron object of the device with the given ID, ignoring case. Throws for a
        /// null object; returns false for a non-admin token or an unknown ID.
        /// </summary>
        public bool UpdateIcron(string encryptedAuthToken, string deviceID, IcronObject icronObject, bool writeNow = false)
        {
            try
            {
                if (icronObject == null)
                {
                    throw new Exception("The Icron object is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                lock (this._syncLock)
                {
                    var rec = this._devices.FirstOrDefault(d => d.DeviceID.ToLower() == deviceID.ToLower());
                    if (rec != null)
                    {
                        rec.Icron = icronObject;
                        if (writeNow)
                        {
                            this.saveDevicesToFile();
                        }
                        else
                        {
                            this._writeFileTimer = true;
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateIcron), ex);
                throw;
            }
        }
        #endregion
        #region Display Arrays
        /// <summary>
        /// Returns a new list of every display array, since HasAccessTo accepts all of them; an
        /// invalid token still throws.
        /// </summary>
        public List<DisplayArrayConfigurationObject> GetAllDisplayArrays(string encryptedAuthToken)
        {
            List<DisplayArrayConfigurationObject> ret = new List<DisplayArrayConfigurationObject>();
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                return this._displayArrays.Where(d => this.HasAccessTo(requestingUser, d)).ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetAllDisplayArrays), ex);
                throw;
            }
        }

        /// <summary>
        /// IDs are compared with Guid.ToString() exactly, so they must use its default lower-case
        /// hyphenated form. Results follow the order of ids, and unknown IDs are skipped. Errors
        /// are logged under the name GetWallsByID.
        /// </summary>
        public List<DisplayArrayConfigurationObject> GetDisplayArraysByID(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                List<DisplayArrayConfigurationObject> ret = new List<DisplayArrayConfigurationObject>();
                if (ids == null)
                {
                    return ret;
                }
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return ret;
                }
                foreach (var id in ids)
                {
                    var rec = this._displayArrays.FirstOrDefault(x => x.ID.ToString() == id);
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret.Where(d => this.HasAccessTo(requestingUser, d)).ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, "GetWallsByID", ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces the stored array with the same Guid ID by the given object, after adding the
        /// default admins group. Throws for null; returns false for a non-admin token or an unknown
        /// ID.
        /// </summary>
        public bool UpdateDisplayArray(string encryptedAuthToken, DisplayArrayConfigurationObject displayArray, bool writeNow = false)
        {
            try
            {
                if (displayArray == null)
                {
                    throw new Exception("The Display Array is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                var rec = this._displayArrays.FirstOrDefault(x => x.ID == displayArray.ID);
                if (rec != null)
                {
                    var index = this._displayArrays.IndexOf(rec);
                    if (index != -1)
                    {
                        displayArray.DirectoryGroups = this.addDefaultAdminGroup(displayArray.DirectoryGroups);
                        this._displayArrays[index] = displayArray;
                        if (writeNow)
                        {
                            this.saveDisplayArraysToFile();
                        }
                        else
                        {
                            lock (this._syncLock)
                            {
                                this._writeFileTimer = true;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateDisplayArray), ex);
                throw;
            }
        }

        /// <summary>
        /// Maps each old device ID to the new device ID at the same Row and Column. Example: old A
        /// at (0,0) and B at (0,1), with new C at (0,0) and B at (0,1), give {A: C, B: B}. Cells
        /// found in only one array give no entry. An old ID matched in two cells makes ToDictionary
        /// throw.
        /// </summary>
        private Dictionary<string, string> GetChangedDeviceNameMappings(DisplayArrayConfigurationObject oldDisplayArray, DisplayArrayConfigurationObject newDisplayArray)
        {
            return (oldDisplayArray.Devices.SelectMany(od => newDisplayArray.Devices.Where(nd => nd.Row == od.Row && nd.Column == od.Column)
                        .Select(nd => new KeyValuePair<string, string>(od.DeviceID, nd.DeviceID))).ToDictionary(d => d.Key, d => d.Value));
        }

        /// <summary>
        /// Exact match against the Guid text. A token naming no stored user returns false.
        /// </summary>
        public bool DoesDisplayExist(string encryptedAuthToken, string id)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return false;
                }
                return this._displayArrays.Where(d => this.HasAccessTo(requestingUser, d)).Count(x => x.ID.ToString() == id) > 0;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesDisplayExist), ex);
                throw;
            }
        }

        /// <summary>
        /// Throws for a null list and returns 0 for a non-admin token. Otherwise removes every
        /// array whose Guid text is listed and returns how many were removed. The dirty flag is set
        /// even when nothing was removed.
        /// </summary>
        public int DeleteDisplayArrays(string encryptedAuthToken, List<string> ids, bool writeNow = false)
        {
            try
            {
                if (ids == null)
                {
                    throw new Exception("The Ids are empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return 0;
                }
                int ret = this._displayArrays.RemoveAll(x => ids.Contains(x.ID.ToString()));

                if (writeNow)
                {
                    this.saveDisplayArraysToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, "DeleteWalls", ex);
                throw;
            }
        }

        /// <summary>
        /// Adds a new display array and returns true. The caller must leave ID as Guid.Empty: a
        /// preset ID returns false, as does a non-admin token, while a null array throws. When no
        /// current layout is given, a blank one is created. The new ID is then written into that
        /// layout as both its current and its original display array ID.
        /// </summary>
        public bool AddDisplayArray(string encryptedAuthToken, DisplayArrayConfigurationObject displayArray, bool writeNow = false)
        {
            try
            {
                if (displayArray == null)
                {
                    throw new Exception("The Display Array is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                if (displayArray.ID != Guid.Empty)
                {
                    return false;
                }
                displayArray.ID = Guid.NewGuid();
                if (displayArray.CurrentLayout == null)
                {
                    displayArray.CurrentLayout = DisplayArrayLayoutObject.CreateBlankLayout();
                }
                displayArray.CurrentLayout.CurrentDisplayArrayID = displayArray.ID.ToString();
                displayArray.CurrentLayout.OriginalDisplayArrayID = displayArray.ID.ToString();
                displayArray.DirectoryGroups = this.addDefaultAdminGroup(displayArray.DirectoryGroups);
                this._displayArrays.Add(displayArray);
                if (writeNow)
                {
                    this.saveDisplayArraysToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, "AddWall", ex);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as saveDevicesToFile, writing echo.displayarray.config.
        /// </summary>
        private void saveDisplayArraysToFile()
        {
            try
            {
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveDisplayArraysToFile), "Saving Display Arrays");
                string displayArrayConfig = string.Empty;
                lock (this._syncLock)
                {
                    displayArrayConfig = JsonConvert.SerializeObject(this._displayArrays);
                }
                if (!string.IsNullOrEmpty(displayArrayConfig))
                {
                    Utilities.FileHandle.WriteFile(Utilities.WelrolorPath.ConfigDirectory, "echo.displayarray.config", displayArrayConfig);
                }
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveDisplayArraysToFile), "Saving Display Arrays Complete");
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(saveDisplayArraysToFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the display array file, passing an empty list to ReadConfigFile, and adds the
        /// default admins group to every loaded array.
        /// </summary>
        private List<DisplayArrayConfigurationObject> getDisplayArraysFromFile()
        {
            try
            {
                List<DisplayArrayConfigurationObject> DisplayArraysConfig = Utilities.FileHandle.ReadConfigFile<List<DisplayArrayConfigurationObject>>(this._logger, Utilities.WelrolorPath.DisplayArrayFilePath, new List<DisplayArrayConfigurationObject>());
                DisplayArraysConfig.ForEach(d =>
                {
                    d.DirectoryGroups = this.addDefaultAdminGroup(d.DirectoryGroups);
                });
                return DisplayArraysConfig;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(getDisplayArraysFromFile), ex);
                throw;
            }
        }

        #endregion
        #region Folder Methods

        /// <summary>
        /// Re-raises the folder store's event to this class's subscribers with the original sender
        /// and arguments.
        /// </summary>
        private void _folderConfig_DefaultFolderCreated(object sender, FolderConfig.DefaultFolderCreatedArgs e)
        {
            this.DefaultFolderCreated?.Invoke(sender, e);
        }

        public event EventHandler<FolderConfig.DefaultFolderCreatedArgs> DefaultFolderCreated;

        /// <summary>
        /// No token check; returns whatever the folder store exposes.
        /// </summary>
        public List<Folder> GetAllFolders()
        {
            return this._folderConfig.FolderList;
        }

        public Folder AddFolder(Folder folder, bool saveNow)
        {
            return this._folderConfig.AddFolder(folder, saveNow);
        }

        /// <summary>
        /// Deletes a folder of the given entity type and moves or deletes its contents. If no
        /// folder has that ID and type, the fresh info object is returned and nothing changes. The
        /// destination is newFolderID when it names a folder of the same type, otherwise the type's
        /// default folder. Transmitter deletion with deleteEntities also uses the default folder,
        /// since this method only moves transmitters. The folder store's CheckDeleteFolder runs
        /// before anything moves, and its DeleteFolder runs last.
        /// </summary>
        public FolderDeleteInfo DeleteFolder(string folderID, string newFolderID, EntityTypeEnum entityType, string encryptedAuthToken, bool deleteEntities, bool saveNow)
        {
            var folderToDelete = this._folderConfig.FolderList.FirstOrDefault(f => f.ID == folderID && f.EntityType == entityType);
            var folderInfo = new FolderDeleteInfo(entityType);

            if (folderToDelete != null)
            {
                this._folderConfig.CheckDeleteFolder(folderToDelete.ID);
                var newFolder = this._folderConfig.FolderList.FirstOrDefault(f => f.ID == newFolderID && f.EntityType == folderToDelete.EntityType);
                if (newFolder == null || (entityType == EntityTypeEnum.Transmitter && deleteEntities))
                {
                    newFolder = this._folderConfig.GetDefaultFolder(folderToDelete.EntityType);
                }
                folderInfo.NewFolderID = newFolder.ID;
                switch (folderToDelete.EntityType)
                {
                    case EntityTypeEnum.Transmitter:
                        lock (this._syncLock)
                        {
                            // Only connected pure transmitters move. The info lists each moved
                            // device with its new Order and folder.
                            var devices = this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && d.IsTransmitter && !d.IsReceiver && d.FolderID == folderID).Select(d => d.DeviceID).ToList();
                            if (devices.Count > 0)
                            {
                                var transmitters = this.UpdateTransmitterFolder(devices, newFolder.ID);
                                folderInfo.AffectedEntityList = this._devices.Where(d => d.DeviceState == DeviceState.CONNECTED && transmitters.Select(t => t.Key).Contains(d.DeviceID))
                                    .Select(d => new FolderDeleteInfo.AffectedEntity(d.DeviceID, d.Order, d.FolderID, false)).ToList();
                            }
                        }
                        break;
                    case EntityTypeEnum.Layout:
                        var layoutIDList = this._layouts.Where(l => l.FolderID == folderID).Select(l => l.ID.ToString()).ToList();
                        // With deleteEntities false, the layouts move to the destination, and each
                        // layout whose Order changed is reported.
                        if (layoutIDList.Count > 0 && !deleteEntities)
                        {
                            var layouts = this.UpdateLayoutFolder(layoutIDList, newFolder.ID);
                            folderInfo.AffectedEntityList = this._layouts.Where(l => layouts.Select(kvp => kvp.Key).Contains(l.ID.ToString()))
                                .Select(l => new FolderDeleteInfo.AffectedEntity(l.ID.ToString(), l.Order, l.FolderID, false)).ToList();
                        }
                        else if (layoutIDList.Count > 0 && deleteEntities)
                        {
                            var targetLayouts = this._layouts.Where(l => l.FolderID == folderID).ToList();
                            // The lowest Order among the folder's layouts is read before deletion,
                            // because DeleteLayouts shifts orders. Afterwards every remaining
                            // layout at or above that Order is reported with its new Order. Each
                            // deleted layout is reported with uint.MaxValue, an empty folder ID
                            // and true.
                            uint order = targetLayouts.Min(l => l.Order);
                            this.DeleteLayouts(encryptedAuthToken, layoutIDList, false);
                            folderInfo.AffectedEntityList.AddRange(this._layouts.Where(l => l.Order >= order)
                                .Select(l => new FolderDeleteInfo.AffectedEntity(l.ID.ToString(), l.Order, l.FolderID, false)).ToList());
                            folderInfo.AffectedEntityList.AddRange(targetLayouts.Where(l => layoutIDList.Contains(l.ID.ToString()))
                                .Select(l => new FolderDeleteInfo.AffectedEntity(l.ID.ToString(), uint.MaxValue, string.Empty, true)).ToList());
                        }
                        // In the layout case the dirty flag is set whether or not the folder held
                        // any layout.
                        lock (this._syncLock)
                        {
                            this._writeFileTimer = true;
                        }
                        break;
                }
                this._folderConfig.DeleteFolder(folderToDelete.ID, saveNow);
            }
            return folderInfo;
        }

        public void UpdateFolder(Folder folder, bool saveNow)
        {
            this._folderConfig.UpdateFolder(folder, saveNow);
        }

        /// <summary>
        /// Saves folders through the folder store now, independent of the dirty flag.
        /// </summary>
        public void SaveFolderToDisk()
        {
            this._folderConfig.PerformSave();
        }
        #endregion
        #region Layouts

        /// <summary>
        /// An invalid token throws, but the result is not filtered by user: a new list of every
        /// layout is returned.
        /// </summary>
        public List<DisplayArrayLayoutObject> GetAllLayouts(string encryptedAuthToken)
        {
            List<DisplayArrayLayoutObject> ret = new List<DisplayArrayLayoutObject>();
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                
                return this._layouts.ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetAllLayouts), ex);
                throw;
            }
        }

        /// <summary>
        /// The token is resolved before the null-list test, so an invalid token throws even when
        /// the list is null. IDs must match the Guid text exactly, and unknown IDs are skipped.
        /// </summary>
        public List<DisplayArrayLayoutObject> GetLayoutsByID(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                
                List<DisplayArrayLayoutObject> ret = new List<DisplayArrayLayoutObject>();
                if (ids == null)
                {
                    throw new Exception("The Ids are empty");
                }

                foreach (var id in ids)
                {
                    var rec = this._layouts.FirstOrDefault(x => x.ID.ToString() == id);
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret.ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetLayoutsByID), ex);
                throw;
            }
        }

        /// <summary>
        /// Selects layouts whose XYSwitchIndex is listed. A null list or a token naming no stored
        /// user returns an empty list.
        /// </summary>
        public List<DisplayArrayLayoutObject> GetLayoutsByIndices(string encryptedAuthToken, List<uint> indexList)
        {
            try
            {
                List<DisplayArrayLayoutObject> ret = new List<DisplayArrayLayoutObject>();
                if (indexList == null)
                {
                    return ret;
                }
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    return ret;
                }

                ret = this._layouts.Where(l => indexList.Contains(l.XYSwitchIndex) && this.HasAccessTo(requestingUser, l)).ToList();
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetLayoutsByIndices), ex);
                throw;
            }
        }

        /// <summary>
        /// Throws for an invalid token or a null list. Each listed layout is first passed to
        /// ReOrderShiftLayout with the current highest Order, so Helpers.ReOrderShift renumbers the
        /// span from its Order up to the top. Then every listed ID is removed and the count
        /// returned. IDs must match the Guid text exactly.
        /// </summary>
        public int DeleteLayouts(string encryptedAuthToken, List<string> ids, bool writeNow = false)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                
                if (ids == null)
                {
                    throw new Exception("The Ids are empty");
                }
                var targetLayouts = this._layouts.Where(l => ids.Contains(l.ID.ToString())).ToList();
                foreach (var layout in targetLayouts)
                {
                    this.ReOrderShiftLayout(layout.ID.ToString(), this._layouts.Max(l => l.Order), false);
                }
                var ret = this._layouts.RemoveAll(x => ids.Contains(x.ID.ToString()));

                if (writeNow)
                {
                    this.saveLayoutsToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DeleteLayouts), ex);
                throw;
            }
        }

        /// <summary>
        /// Adds a new layout; a null layout or a preset ID throws. The layout gets a new Guid and
        /// an XYSwitchIndex one past the highest in use (1 when none). It also gets the default
        /// layout folder when FolderID is empty, and an Order one past the highest (0 when none).
        /// Example: existing indices 1 and 3 with orders 0 and 1 give index 4 and Order 2.
        /// </summary>
        public bool AddLayout(string encryptedAuthToken, DisplayArrayLayoutObject layout, bool writeNow = false)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                
                if (layout == null)
                {
                    throw new Exception("The Layout is empty");
                }
                if (layout.ID != Guid.Empty)
                {
                    throw new Exception("The New Layout does not have an empty ID");
                }
                layout.ID = Guid.NewGuid();
                layout.XYSwitchIndex = (uint)(this._layouts.Count>0? this._layouts.Max(l=> l.XYSwitchIndex) +1 : 1);
                layout.FolderID = string.IsNullOrEmpty(layout.FolderID) ? this._folderConfig.GetDefaultFolder(EntityTypeEnum.Layout).ID : layout.FolderID;
                layout.Order = (uint)(this._layouts.Count > 0 ? this._layouts.Max(l => l.Order) + 1 : 0);
                this._layouts.Add(layout);
                if (writeNow)
                {
                    this.saveLayoutsToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(AddLayout), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes echo.layout.config the same way the device and display array saves do.
        /// </summary>
        private void saveLayoutsToFile()
        {
            try
            {
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveLayoutsToFile), "Saving Layouts");
                string layoutConfig = string.Empty;
                lock (this._syncLock)
                {
                    layoutConfig = JsonConvert.SerializeObject(this._layouts);
                }
                if (!string.IsNullOrEmpty(layoutConfig))
                {
                    Utilities.FileHandle.WriteFile(Utilities.WelrolorPath.ConfigDirectory, "echo.layout.config", layoutConfig);
                }
                this._logger.Trace(AppDomain.CurrentDomain.FriendlyName, nameof(saveLayoutsToFile), "Saving Layouts Complete");
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(saveLayoutsToFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Loads layouts as stored; missing folders and duplicate orders are fixed afterwards by
        /// InitializeFolders.
        /// </summary>
        private List<DisplayArrayLayoutObject> getLayoutsFromFile()
        {
            try
            {
                List<DisplayArrayLayoutObject> LayoutsConfig = Utilities.FileHandle.ReadConfigFile<List<DisplayArrayLayoutObject>>(this._logger, Utilities.WelrolorPath.LayoutFilePath, new List<DisplayArrayLayoutObject>());
                return LayoutsConfig;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(getLayoutsFromFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Compares IDs ignoring case, unlike GetLayoutsByID. A token naming no stored user is
        /// logged and returns false.
        /// </summary>
        public bool DoesLayoutExist(string encryptedAuthToken, string id)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                if (requestingUser == null)
                {
                    this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(DoesLayoutExist), "requestingUser is null");
                    return false;
                }
                return this._layouts.Count(d => string.Equals(d.ID.ToString(), id, StringComparison.CurrentCultureIgnoreCase) && this.HasAccessTo(requestingUser, d)) > 0;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesLayoutExist), ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces the stored layout with the same Guid ID wholesale, including the Order,
        /// FolderID and XYSwitchIndex the caller sends. UpdateDevice, by contrast, keeps the stored
        /// order and folder. Returns false for an unknown ID; an invalid token throws.
        /// </summary>
        public bool UpdateLayout(string encryptedAuthToken, DisplayArrayLayoutObject layout, bool writeNow = false)
        {
            try
            {
                var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
                var rec = this._layouts.FirstOrDefault(x => object.Equals(x.ID, layout.ID));
                if (rec != null)
                {
                    var index = this._layouts.IndexOf(rec);
                    if (index != -1)
                    {
                        this._layouts[index] = layout;
                        if (writeNow)
                        {
                            this.saveLayoutsToFile();
                        }
                        else
                        {
                            lock (this._syncLock)
                            {
                                this._writeFileTimer = true;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateLayout), ex);
                throw;
            }
        }

        /// <summary>
        /// Moves the listed layouts that are not already in folderID, in ascending Order. Each is
        /// passed to ReOrderShiftLayout with the highest Order, and the returned orders are merged
        /// per ID. Saves, or sets the dirty flag, only when at least one layout moved.
        /// </summary>
        public Dictionary<string, uint> UpdateLayoutFolder(List<string> layoutIDList, string folderID, bool writeNow = false)
        {
            Dictionary<string, uint > ret = new Dictionary<string, uint>();
            var layouts = this._layouts.Where(l => layoutIDList.Contains(l.ID.ToString()) && l.FolderID!= folderID).OrderBy(l => l.Order).ToList();
            foreach (var layoutItem in layouts)
            {
                layoutItem.FolderID = folderID;
                var updateLayouts = this.ReOrderShiftLayout(layoutItem.ID.ToString(), this._layouts.Max(l => l.Order), false);
                foreach (var updatedLayout in updateLayouts)
                {
                    this._layouts.FirstOrDefault(l => l.ID.ToString() == updatedLayout.Key).Order = updatedLayout.Value;
                    if (ret.ContainsKey(updatedLayout.Key))
                    {
                        ret[updatedLayout.Key] = updatedLayout.Value;
                    }
                    else
                    {
                        ret.Add(updatedLayout.Key, updatedLayout.Value);
                    }
                    
                }
            }
            if (layouts.Count > 0)
            {
                if (writeNow)
                {
                    this.saveLayoutsToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Layout counterpart of the folder sort for transmitters. It sorts a folder's layouts by
        /// Name and takes every layout within the span of their orders, then applies the result of
        /// Helpers.ReOrderShift. An empty folder makes Min throw.
        /// </summary>
        public Dictionary<string, uint> ReOrderShiftLayout(string folderID, SortDirection sortDirection, bool writeNow = false)
        {
            var layouts = sortDirection == SortDirection.AtoZ ?
                this._layouts.Where(l => l.FolderID == folderID)
                    .OrderBy(l => l.Name)
                    .ToDictionary(l => l.ID.ToString(), l => l.Order) :
                this._layouts.Where(l => l.FolderID == folderID)
                .OrderByDescending(l => l.Name)
                .ToDictionary(l => l.ID.ToString(), l => l.Order);
            var layoutsToUpdate = this._layouts.Where(l => l.Order >= layouts.Min(kvp => kvp.Value) && l.Order <= layouts.Max(kvp => kvp.Value))
                    .OrderBy(l => l.Order)
                    .ToDictionary(l => l.ID.ToString(), l => l.Order);
            layouts = Helpers.ReOrderShift(layoutsToUpdate, layouts);

            foreach (var kvp in layouts)
            {
                var updatedLayout = this._layouts.FirstOrDefault(l => l.ID.ToString() == kvp.Key);
                if (updatedLayout != null)
                {
                    updatedLayout.Order = kvp.Value;
                }
            }
            if (layouts.Count > 0)
            {
                if (writeNow)
                {
                    this.saveLayoutsToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
            }
            return layouts;
        }

        /// <summary>
        /// Layout counterpart of ReOrderShiftTransmitter with a target order. The span is inclusive
        /// at both ends, since the negated greater-than is a less-or-equal test. Example: current
        /// Order 6 and target 2 pass the layouts at 2 to 6. An unknown layoutID throws
        /// NullReferenceException.
        /// </summary>
        public Dictionary<string, uint> ReOrderShiftLayout(string layoutID, uint order, bool writeNow = false)
        {
            var currentLayout = this._layouts.FirstOrDefault(l => l.ID.ToString() == layoutID);
            var layouts = currentLayout.Order > order ? this._layouts.Where(l => l.Order >= order && !(l.Order > currentLayout.Order)).ToDictionary(l => l.ID.ToString(), l => l.Order) :
                this._layouts.Where(l => l.Order >= currentLayout.Order && !(l.Order > order)).ToDictionary(l => l.ID.ToString(), l => l.Order);

            layouts = Helpers.ReOrderShift(layouts, new KeyValuePair<string, uint>(layoutID, order));

            foreach (var layout in layouts)
            {
                this._layouts.First(l => l.ID.ToString() == layout.Key).Order = layout.Value;
            }
            if (layouts.Count > 0)
            {
                if (writeNow)
                {
                    this.saveLayoutsToFile();
                }
                else
                {
                    lock (this._syncLock)
                    {
                        this._writeFileTimer = true;
                    }
                }
            }
            return layouts;
        }
        #endregion
        #region User

        /// <summary>
        /// Admin-only; others get an empty list. The list is new, but it holds the stored user
        /// objects themselves, with their salt and hash entries.
        /// </summary>
        public List<UserObject> GetAllUsers(string encryptedAuthToken)
        {
            List<UserObject> ret = new List<UserObject>();
            try
            {
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                return this._users.Select(d => d).ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetAllUsers), ex);
                throw;
            }
        }

        /// <summary>
        /// Turns an encrypted token into a stored user. Throws when the token is empty, decrypts to
        /// nothing, fails JWT.Helpers.IsValidToken or lacks an ID claim. A valid token whose ID
        /// names no stored user returns null. Callers therefore see two failure styles: exceptions
        /// for bad tokens and null for unknown users.
        /// </summary>
        public UserObject GetUserByAuthToken(string encryptedAuthToken)
        {
            if (this._privatekey == null)
            {
                this._privatekey = JWT.Helpers.GetPrivateKey(this._gp);
            }
            if (string.IsNullOrEmpty(encryptedAuthToken))
            {
                throw new Exception("Auth Token was empty");
            }
            Dictionary<string, object> token = null;
            if (this._privatekey != null)
            {
                token = JWT.Helpers.DecryptToken(this._privatekey, encryptedAuthToken);
            }
            else
            {
                token = JWT.Helpers.DecryptToken(encryptedAuthToken, this._gp);
            }
            if (token == null)
            {
                throw new Exception("Auth Token is Invalid");
            }
            if (!JWT.Helpers.IsValidToken(token))
            {
                throw new Exception("Auth Token is Invalid");
            }
            if (!token.ContainsKey("ID"))
            {
                throw new Exception("Auth Token was Missing ID");
            }
            return this.GetUsersByID(new List<string>() { token["ID"].ToString() }).FirstOrDefault();
        }

        /// <summary>
        /// A user is an admin when its DirectoryGroups contains the default admins group's name,
        /// compared exactly.
        /// </summary>
        private bool IsAdmin(UserObject user)
        {
            return user.DirectoryGroups.Contains(DefaultUserConfiguration.Defaults.DefaultAdmins.Name);
        }

        /// <summary>
        /// Returns false when the token names no stored user. Token errors propagate as exceptions,
        /// which most callers log and rethrow.
        /// </summary>
        public bool IsAdmin(string encryptedAuthToken)
        {
            var user = this.GetUserByAuthToken(encryptedAuthToken);
            if (user == null)
            {
                return false;
            }
            return this.IsAdmin(user);
        }

#pragma warning disable IDE0060 // Remove unused parameter
        /// <summary>
        /// Returns true for every user and device, so the filters that call it keep every item. The
        /// two overloads below do the same for display arrays and layouts.
        /// </summary>
        private bool HasAccessTo(UserObject user, DeviceObject device)
#pragma warning restore IDE0060 // Remove unused parameter
        {
            return true;
        }

#pragma warning disable IDE0060 // Remove unused parameter
        private bool HasAccessTo(UserObject user, DisplayArrayConfigurationObject displayArray)
#pragma warning restore IDE0060 // Remove unused parameter
        {
            return true;
        }

#pragma warning disable IDE0060 // Remove unused parameter
        private bool HasAccessTo(UserObject user, DisplayArrayLayoutObject layout)
#pragma warning restore IDE0060 // Remove unused parameter
        {
            return true;
        }

        /// <summary>
        /// Admin-only. A user exists when either the Guid ID or the UserID matches. UserID is
        /// compared exactly here, while ValidateUser and GetUsersByUserID ignore case.
        /// </summary>
        public bool DoesUserExist(string encryptedAuthToken, UserObject user)
        {
            try
            {
                if (user == null)
                {
                    return false;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                return this._users.Exists(u => u.ID == user.ID || u.UserID == user.UserID);
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesUserExist), ex);
                throw;
            }
        }

        /// <summary>
        /// No token check; GetUserByAuthToken calls it to resolve the token's ID. Matches the Guid
        /// text exactly, skips unknown IDs, and returns an empty list for a null list.
        /// </summary>
        public List<UserObject> GetUsersByID(List<string> ids)
        {
            try
            {
                List<UserObject> ret = new List<UserObject>();
                if (ids == null)
                {
                    return ret;
                }
                foreach (var id in ids)
                {
                    var rec = this._users.FirstOrDefault(x => x.ID.ToString() == id);
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetUsersByID), ex);
                throw;
            }
        }

        /// <summary>
        /// The admin check runs before the null-list check. UserIDs are compared with ordinal
        /// rules, ignoring case.
        /// </summary>
        public List<UserObject> GetUsersByUserID(string encryptedAuthToken, List<string> userIDs)
        {
            try
            {
                List<UserObject> ret = new List<UserObject>();
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                if (userIDs == null)
                {
                    return ret;
                }
                foreach (var userID in userIDs)
                {
                    var rec = this._users.FirstOrDefault(x => String.Equals(x.UserID, userID, StringComparison.OrdinalIgnoreCase));
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetUsersByUserID), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only; a null list returns 0. DeleteUsers never removes the service user, and the
        /// user file is saved only when something was removed.
        /// </summary>
        public int DeleteUsers(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                if (ids == null)
                {
                    return 0;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return 0;
                }
                var ret = this._users.RemoveAll(x => x.ID != DefaultUserConfiguration.Defaults.ServiceUser.ID && ids.Contains(x.ID.ToString()));
                if (ret > 0)
                {
                    this.saveUsersToFile();
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DeleteUsers), ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a user and saves the user file at once. Returns false, in this order, for a null
        /// user, a preset ID, an empty password or a non-admin token, so malformed input never
        /// reaches token decryption. The user gets a new Guid, a salted hash of the password and
        /// the default users group.
        /// </summary>
        public bool CreateUser(string encryptedAuthToken, UserObject user, string plainTextPassword)
        {
            try
            {
                if (user == null)
                {
                    return false;
                }
                if (user.ID != Guid.Empty)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(plainTextPassword))
                {
                    return false;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                user.ID = Guid.NewGuid();
                this.BuildUserSaltAndPasswordHash(ref user, plainTextPassword);
                user.DirectoryGroups = this.addDefaultUserGroup(user.DirectoryGroups);
                this._users.Add(user);
                this.saveUsersToFile();
                return true;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(CreateUser), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only; otherwise throws. Removes the user with the fixed service GUID, replaces the
        /// shared ServiceUser with a fresh one from NewServiceUser, adds it and saves.
        /// </summary>
        public void ResetServiceAccount(string encryptedAuthToken)
        {
            if (!this.IsAdmin(encryptedAuthToken))
            {
                throw new Exception("Only an administrator can reset the service account");
            }
            this._users.RemoveAll(u => u.ID == DefaultUserConfiguration.Constants.serviceUserGUID);
            DefaultUserConfiguration.Defaults.ServiceUser = DefaultUserConfiguration.Defaults.NewServiceUser();
            this._users.Add(DefaultUserConfiguration.Defaults.ServiceUser);
            this.saveUsersToFile();
        }

        /// <summary>
        /// Appends a fresh salt and hash, then keeps only the newest RejectNOldPasswords entries.
        /// Skip with a count of zero or less returns every element, so short lists stay whole. With
        /// 2 entries after appending, Skip(-1) keeps both; with 5, Skip(2) keeps the last 3. The
        /// password time is stamped in UTC, and the user object is changed in place.
        /// </summary>
        private void BuildUserSaltAndPasswordHash(ref UserObject user, string plainTextPassword)
        {
            string Salt = string.Empty;
            string Hash = string.Empty;
            this.CreateSaltAndHash(plainTextPassword, ref Salt, ref Hash);
            user.SaltAndPasswordHashes.Add(new UserObject.SaltAndHash() { Salt = Salt, Hash = Hash });

            user.SaltAndPasswordHashes = user.SaltAndPasswordHashes.Skip(user.SaltAndPasswordHashes.Count - RejectNOldPasswords).ToList();
            user.PasswordUpdateTime = DateTime.UtcNow;
        }
        /// <summary>
        /// A new random salt is drawn on every call, so hashing the same text twice gives different
        /// results. Checks must therefore rehash with the stored salt, as ValidatePassword and
        /// WasPasswordUsed do.
        /// </summary>
        private void CreateSaltAndHash(string text, ref string salt, ref string hash)
        {
            salt = StringCipher.GetRandomSalt();
            hash = this.CreateHash(salt, text);
        }

        private string CreateHash(string salt, string text)
        {
            return StringCipher.HashPassword(text, salt);
        }

        /// <summary>
        /// Checks run in this order: empty UserID, empty password, unknown UserID (ignoring case),
        /// no stored hashes, locked account, then the password itself. A locked account is refused
        /// before its password is checked, so it gathers no further attempts. On success the
        /// attempt count and lock are cleared and the login time is stamped. The user file is then
        /// saved, and a token carrying the user's ID is created from _gp. Any exception becomes a
        /// plain Failed result without logging.
        /// </summary>
        public LoginResult ValidateUser(string userID, string plainTextPassword)
        {
            try
            {
                if (string.IsNullOrEmpty(userID))
                {
                    return new LoginResult(LoginStatus.UserIDEmpty, string.Empty, string.Empty);
                }
                if (string.IsNullOrEmpty(plainTextPassword))
                {
                    return new LoginResult(LoginStatus.PasswordEmpty, string.Empty, string.Empty);
                }

                var user = this._users.FirstOrDefault(u => String.Equals(u.UserID, userID, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    return new LoginResult(LoginStatus.InvalidUserID, string.Empty, string.Empty);
                }
                if (user.SaltAndPasswordHashes == null)
                {
                    return new LoginResult(LoginStatus.Failed, string.Empty, string.Empty);
                }
                if (user.SaltAndPasswordHashes.Count() == 0)
                {
                    return new LoginResult(LoginStatus.Failed, string.Empty, string.Empty);
                }
                if (user.IsLocked)
                {
                    return new LoginResult(LoginStatus.Locked, string.Empty, string.Empty);
                }
                // A wrong password increments FailedAttempts and may lock the user, but this path
                // does not save; the change reaches disk with the next user save.
                var resp = this.ValidatePassword(ref user, plainTextPassword);
                if (resp != LoginStatus.Success)
                {
                    return new LoginResult(resp, string.Empty, string.Empty);
                }

                user.IsLocked = false;
                user.FailedAttempts = 0;
                user.LastLoginTime = DateTime.UtcNow;
                this.saveUsersToFile();
                return new LoginResult(resp, Echo.JWT.Helpers.CreateEncryptedToken(this._gp, new Dictionary<string, object>()
                {
                    { "ID", user.ID}
                }), user.ID.ToString());
            }
            catch (Exception)
            {
                return new LoginResult(LoginStatus.Failed, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Supplied questions are joined to the saved ones by exact Question text. The supplied
        /// Hash field carries the plain answer, which is hashed with the saved salt and compared.
        /// Returns true only when at least one question matches and every matched answer is right;
        /// supplied questions with no saved counterpart are ignored. An invalid token throws, and a
        /// token naming no stored user returns false.
        /// </summary>
        public bool ValidateQuestions(string encryptedAuthToken, List<UserObject.PasswordRecovery> questions)
        {
            var user = this.GetUserByAuthToken(encryptedAuthToken);
            if (user == null)
            {
                return false;
            }
            if (user.PasswordRecoveryQuestions == null)
            {
                return false;
            }
            if (user.PasswordRecoveryQuestions.Count() == 0)
            {
                return false;
            }
            var qToTest = questions.Join(user.PasswordRecoveryQuestions, question => question.Question, savedQuestion => savedQuestion.Question, (question, savedQuestion) => new { answerToTest = question.SaltAndAnswerHash.Hash, savedSalt = savedQuestion.SaltAndAnswerHash.Salt, savedHash = savedQuestion.SaltAndAnswerHash.Hash });

            return qToTest.Any() && qToTest.All(a => this.CreateHash(a.savedSalt, a.answerToTest) == a.savedHash);

        }
        /// <summary>
        /// With no userid, the caller changes their own password: the old one is required and the
        /// account must be unlocked. A wrong old password counts as a failed attempt and throws.
        /// With a userid, an admin sets that user's password by UserID and unlocks the account,
        /// with no old password needed. In both cases the new password must not match any retained
        /// hash; it is then added, the file is saved and the user's Guid returned.
        /// </summary>
        public string ChangeUserPassword(string encryptedAuthToken, string oldPlainTextPassword, string newPlainTextPassword, string userid)
        {
            if (string.IsNullOrEmpty(newPlainTextPassword))
            {
                throw new Exception("The New Password is Empty");
            }
            var requestingUser = this.GetUserByAuthToken(encryptedAuthToken);
            if (requestingUser == null)
            {
                throw new Exception("The User Token was not Valid");
            }
            UserObject user;
            if (string.IsNullOrEmpty(userid))
            {
                if (string.IsNullOrEmpty(oldPlainTextPassword))
                {
                    throw new Exception("The Old Password is Empty");
                }
                if (requestingUser.IsLocked)
                {
                    throw new Exception("The User is Locked");
                }
                var resp = this.ValidatePassword(ref requestingUser, oldPlainTextPassword);
                if (resp != LoginStatus.Success)
                {
                    throw new Exception("The Old Password is invalid - " + resp.ToString());
                }
                user = requestingUser;
            }
            else
            {
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    throw new Exception("Not Allowed to Change the User Password");
                }
                var users = this.GetUsersByUserID(encryptedAuthToken, new List<string>() { userid });
                if (users == null || users.Count() < 1)
                {
                    throw new Exception("Invalid User Id");
                }
                user = users.FirstOrDefault();
                user.IsLocked = false;
            }
            if (this.WasPasswordUsed(user, newPlainTextPassword))
            {
                throw new Exception("The New Password was used before");
            }
            this.BuildUserSaltAndPasswordHash(ref user, newPlainTextPassword);

            this.saveUsersToFile();
            return user.ID.ToString();
        }

        /// <summary>
        /// Rehashes the candidate with each retained salt, since every entry has its own salt.
        /// </summary>
        private bool WasPasswordUsed(UserObject user, string newPlainTextPassword)
        {
            return user.SaltAndPasswordHashes.Any(sh =>
            {
                string hash = this.CreateHash(sh.Salt, newPlainTextPassword);
                return sh.Hash == hash;
            });
        }
        /// <summary>
        /// Only the newest hash is accepted as the current password. Example with the limit of 3:
        /// attempts 1 to 3 return Failed, and attempt 4 sets IsLocked and returns Locked.
        /// </summary>
        private LoginStatus ValidatePassword(ref UserObject user, string plainTextPassword)
        {
            if (user.SaltAndPasswordHashes.Last().Hash != this.CreateHash(user.SaltAndPasswordHashes.Last().Salt, plainTextPassword))
            {
                user.FailedAttempts++;
                if (user.FailedAttempts > MaxFailedAttempts)
                {
                    user.IsLocked = true;
                    return LoginStatus.Locked;
                }
                return LoginStatus.Failed;
            }
            return LoginStatus.Success;
        }

        /// <summary>
        /// Serialises the whole user list and writes echo.user.config directly; the dirty flag is
        /// not involved.
        /// </summary>
        private void saveUsersToFile()
        {
            try
            {
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(saveUsersToFile), "Saving Users");
                string userConfig = JsonConvert.SerializeObject(this._users);
                FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.user.config", userConfig);
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(saveUsersToFile), "Saving Users Complete");
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(saveUsersToFile), ex);
                throw;
            }
        }

        /// <summary>
        /// An empty result is seeded with the default service user. The shared ServiceUser is then
        /// rebound to the loaded user with the same UserID, and becomes null when no loaded user
        /// has that UserID.
        /// </summary>
        private List<UserObject> getUsersFromFile()
        {
            try
            {
                List<UserObject> UsersConfig = Utilities.FileHandle.ReadConfigFile<List<UserObject>>(this._logger, Utilities.WelrolorPath.UserFilePath, new List<UserObject>());
                if (UsersConfig.Count() == 0)
                {
                    UsersConfig.Add(DefaultUserConfiguration.Defaults.ServiceUser);
                }
                DefaultUserConfiguration.Defaults.ServiceUser = UsersConfig.FirstOrDefault(u => u.UserID == DefaultUserConfiguration.Defaults.ServiceUser.UserID);
                return UsersConfig;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(getUsersFromFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Throws for a null or empty list. On input, each question's Hash field holds the plain
        /// answer. It is replaced in place by a salted hash, with the new salt written to Salt, and
        /// the list becomes the user's recovery set, replacing any earlier one. An invalid token
        /// throws; a token naming no stored user returns false.
        /// </summary>
        public bool SetUserAnswers(string encryptedAuthToken, List<UserObject.PasswordRecovery> questions)
        {
            if (questions == null)
            {
                throw new Exception("The Questions are empty");
            }
            if (questions.Count() == 0)
            {
                throw new Exception("The Questions are empty");
            }
            var user = this.GetUserByAuthToken(encryptedAuthToken);
            if (user == null)
            {
                return false;
            }
            questions.ForEach(q => this.CreateSaltAndHash(q.SaltAndAnswerHash.Hash, ref q.SaltAndAnswerHash.Salt, ref q.SaltAndAnswerHash.Hash));

            user.PasswordRecoveryQuestions = questions;

            this.saveUsersToFile();

            return true;
        }

        /// <summary>
        /// Admin-only; throws for null. Replaces the stored user with the same Guid wholesale, salt
        /// and hash history included, and adds the default users group. The service user cannot be
        /// given a different UserID; such an attempt returns false.
        /// </summary>
        public bool UpdateUser(string encryptedAuthToken, UserObject user)
        {
            try
            {
                if (user == null)
                {
                    throw new Exception("The User is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                var rec = this._users.FirstOrDefault(x => x.ID == user.ID);
                if (rec != null)
                {
                    if (rec.ID == DefaultUserConfiguration.Defaults.ServiceUser.ID && user.UserID != DefaultUserConfiguration.Defaults.ServiceUser.UserID)
                    {
                        return false;
                    }
                    var index = this._users.IndexOf(rec);
                    if (index != -1)
                    {
                        user.DirectoryGroups = this.addDefaultUserGroup(user.DirectoryGroups);
                        this._users[index] = user;
                        this.saveUsersToFile();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateUser), ex);
                throw;
            }
        }

        /// <summary>
        /// True when every listed ID resolves through GetDevicesByID. Since HasAccessTo accepts all
        /// devices, that means every ID names a stored device, ignoring case. An empty list gives
        /// true, and a token naming no stored user gives false for any non-empty list.
        /// </summary>
        public bool HasAccessTo(string encryptedAuthToken, List<string> deviceIDs)
        {
            return (deviceIDs.Count() == this.GetDevicesByID(encryptedAuthToken, deviceIDs).Count());
        }
        #endregion
        #region User Groups

        /// <summary>
        /// Admin-only; others get an empty list.
        /// </summary>
        public List<UserGroupObject> GetAllUserGroups(string encryptedAuthToken)
        {
            List<UserGroupObject> ret = new List<UserGroupObject>();
            try
            {
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                return this._userGroups.Select(d => d).ToList();
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetAllUserGroups), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only; throws for null. A group exists when its ID or its exact Name matches.
        /// </summary>
        public bool DoesUserGroupExist(string encryptedAuthToken, UserGroupObject userGroup)
        {
            try
            {
                if (userGroup == null)
                {
                    throw new Exception("The User Group was Empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                return this._userGroups.Exists(u => u.ID == userGroup.ID || u.Name == userGroup.Name);
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DoesUserGroupExist), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only. Matches the Guid text exactly and skips unknown IDs.
        /// </summary>
        public List<UserGroupObject> GetUserGroupsByID(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                List<UserGroupObject> ret = new List<UserGroupObject>();
                if (ids == null)
                {
                    return ret;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                foreach (var id in ids)
                {
                    var rec = this._userGroups.FirstOrDefault(x => x.ID.ToString() == id);
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetUserGroupsByID), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only; names are compared exactly.
        /// </summary>
        public List<UserGroupObject> GetUserGroupsByName(string encryptedAuthToken, List<string> names)
        {
            try
            {
                List<UserGroupObject> ret = new List<UserGroupObject>();
                if (names == null)
                {
                    return ret;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return ret;
                }
                foreach (var name in names)
                {
                    var rec = this._userGroups.FirstOrDefault(x => x.Name.ToString() == name);
                    if (rec != null)
                    {
                        ret.Add(rec);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(GetUserGroupsByName), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only. This method never removes the system default admin and user groups, and it
        /// saves the group file only when something was removed.
        /// </summary>
        public int DeleteUserGroups(string encryptedAuthToken, List<string> ids)
        {
            try
            {
                if (ids == null)
                {
                    return 0;
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return 0;
                }
                var ret = this._userGroups.RemoveAll(x => !x.IsSystemDefaultAdminGroup && !x.IsSystemDefaultUserGroup && ids.Contains(x.ID.ToString()));
                if (ret > 0)
                {
                    this.saveUserGroupsToFile();
                }
                return ret;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(DeleteUserGroups), ex);
                throw;
            }
        }

        /// <summary>
        /// Throws for null or a preset ID, and returns false for a non-admin token. Otherwise
        /// assigns a new Guid, adds the group and saves at once.
        /// </summary>
        public bool CreateUserGroup(string encryptedAuthToken, UserGroupObject userGroup)
        {
            try
            {
                if (userGroup == null)
                {
                    throw new Exception("The User Group was empty");
                }
                if (userGroup.ID != Guid.Empty)
                {
                    throw new Exception("The new User Group has its ID set");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                userGroup.ID = Guid.NewGuid();
                this._userGroups.Add(userGroup);
                this.saveUserGroupsToFile();
                return true;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(CreateUserGroup), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes echo.usergroup.config immediately, like the user save.
        /// </summary>
        private void saveUserGroupsToFile()
        {
            try
            {
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(saveUserGroupsToFile), "Saving UserGroups");
                string userGroupConfig = JsonConvert.SerializeObject(this._userGroups);
                FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.usergroup.config", userGroupConfig);
                this._logger.Debug(AppDomain.CurrentDomain.FriendlyName, nameof(saveUserGroupsToFile), "Saving UserGroups Complete");
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(saveUserGroupsToFile), ex);
                throw;
            }
        }

        /// <summary>
        /// An empty result is seeded with the default users and admins groups. Both shared defaults
        /// are then rebound by name to the loaded objects.
        /// </summary>
        private List<UserGroupObject> getUserGroupsFromFile()
        {
            try
            {
                List<UserGroupObject> UserGroupsConfig = Utilities.FileHandle.ReadConfigFile<List<UserGroupObject>>(this._logger, Utilities.WelrolorPath.UserGroupFilePath, new List<UserGroupObject>());
                if (UserGroupsConfig.Count() == 0)
                {
                    UserGroupsConfig.Add(DefaultUserConfiguration.Defaults.DefaultUsers);
                    UserGroupsConfig.Add(DefaultUserConfiguration.Defaults.DefaultAdmins);
                }
                DefaultUserConfiguration.Defaults.DefaultUsers = UserGroupsConfig.FirstOrDefault(g => g.Name == DefaultUserConfiguration.Defaults.DefaultUsers.Name);
                DefaultUserConfiguration.Defaults.DefaultAdmins = UserGroupsConfig.FirstOrDefault(g => g.Name == DefaultUserConfiguration.Defaults.DefaultAdmins.Name);
                return UserGroupsConfig;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(getUserGroupsFromFile), ex);
                throw;
            }
        }

        /// <summary>
        /// Admin-only; throws for null. The system default groups are excluded from the lookup, so
        /// an attempt to update one returns false.
        /// </summary>
        public bool UpdateUserGroup(string encryptedAuthToken, UserGroupObject userGroup)
        {
            try
            {
                if (userGroup == null)
                {
                    throw new Exception("The User Group is empty");
                }
                if (!this.IsAdmin(encryptedAuthToken))
                {
                    return false;
                }
                var rec = this._userGroups.FirstOrDefault(x => !x.IsSystemDefaultUserGroup && !x.IsSystemDefaultAdminGroup && x.ID == userGroup.ID);
                if (rec != null)
                {
                    var index = this._userGroups.IndexOf(rec);
                    if (index != -1)
                    {
                        this._userGroups[index] = userGroup;
                        this.saveUserGroupsToFile();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this._logger.Error(AppDomain.CurrentDomain.FriendlyName, nameof(UpdateUserGroup), ex);
                throw;
            }
        }

        #endregion
        #region System Gen Display Array
        /// <summary>
        /// Connected receivers that appear in no display array at all, system-generated or
        /// user-made, compared by upper-cased ID. The matching stored device objects are returned.
        /// </summary>
        public List<DeviceObject> GetDevicesForSystemGeneratedDisplayArraysToAdd()
        {
            lock (this._syncLock)
            {
                List<DeviceObject> ret = new List<DeviceObject>();
                var receivers = this._devices.Where(x => x.DeviceState == DeviceState.CONNECTED && x.IsReceiver).Select(z => z.DeviceID.ToUpper()).ToList();
                var daDevices = this._displayArrays.SelectMany(x => x.Devices.Select(z => z.DeviceID.ToUpper())).ToList();
                var devicesDAs = receivers.Where(x => !daDevices.Contains(x.ToUpper())).Distinct().ToList();
                return this._devices.Where(x => devicesDAs.Contains(x.DeviceID.ToUpper())).Distinct().ToList();
            }
        }

        /// <summary>
        /// Upper-cased IDs of devices present both in a system-generated array and in a user-made
        /// one, each listed once. Example: system arrays holding A and B and a user array holding B
        /// and C give [B].
        /// </summary>
        public List<string> GetDevicesForSystemGeneratedDisplayArraysToDelete()
        {
            List<string> ret = new List<string>();
            var nonSystemNames = this._displayArrays.Where(x => !x.SystemGenerated).SelectMany(x => x.Devices.Select(z => z.DeviceID.ToUpper())).ToList();
            return this._displayArrays.Where(x => x.SystemGenerated)
                .SelectMany(x => x.Devices.Select(z => z.DeviceID.ToUpper()))
                .ToList()
                .Intersect(nonSystemNames).ToList();
        }
        /// <summary>
        /// Looks the device up ignoring case and returns Guid.Empty when none matches.
        /// </summary>
        public Guid CreateSystemGenDisplayArray(string deviceID)
        {
            lock (this._syncLock)
            {
                var device = this._devices.FirstOrDefault(x => x.DeviceID.ToString().ToUpper() == deviceID.ToUpper());
                if (device == null)
                {
                    return Guid.Empty;
                }
                return this.CreateSystemGenDisplayArray(device);
            }
        }

        /// <summary>
        /// Finds the system-generated array named after the device, ignoring case, copies the
        /// device's VICParameter into it and saves it through UpdateDisplayArray. Returns
        /// Guid.Empty when there is no such array.
        /// </summary>
        public Guid CheckForUpdateToSystemGenDisplayArray(DeviceObject device)
        {
            var daDevice = this._displayArrays.FirstOrDefault(x => x.SystemGenerated && x.Name.ToUpper() == device.SystemGenDisplayArrayName.ToUpper());
            if (daDevice != null)
            {
                daDevice.VICParameter = device.VICParameter;
                this.UpdateDisplayArray(this._encryptedAuthToken, daDevice);
                return daDevice.ID;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Only a connected device with no system-generated array of its name gets one. The new
        /// array is 1 by 1, with the device at row 0, column 0, the default admins group, a blank
        /// layout and SystemGenerated set. It is built with Guid.Empty so AddDisplayArray accepts
        /// it and assigns the real ID, which is then returned. If AddDisplayArray refuses because
        /// _encryptedAuthToken is not an admin's, the ID stays Guid.Empty.
        /// </summary>
        public Guid CreateSystemGenDisplayArray(DeviceObject device)
        {
            if (device.DeviceState == DeviceState.CONNECTED && !this._displayArrays.Exists(x => x.SystemGenerated && x.Name.ToUpper() == device.SystemGenDisplayArrayName.ToUpper()))
            {
                var devices = new List<DeviceArrayObject>();
                devices.Add(new DeviceArrayObject(device.DeviceID, 0, 0));
                var groups = new List<string>() { DefaultUserConfiguration.Defaults.DefaultAdmins.Name };
                var da = new DisplayArrayConfigurationObject(Guid.Empty, device.SystemGenDisplayArrayName, 1, 1, 0, 0, 0, 0, device.VICParameter, devices, groups, DisplayArrayLayoutObject.CreateBlankLayout(), true);
                this.AddDisplayArray(this._encryptedAuthToken, da, false);

                return da.ID;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// The array name is the welrolor_ prefix followed by the device ID, compared ignoring
        /// case, since SyncDevices passes upper-cased IDs. Every matching system-generated array is
        /// deleted through DeleteDisplayArrays, which sets the dirty flag, and the first one's ID
        /// is returned. Returns Guid.Empty when none matched.
        /// </summary>
        public Guid DeleteSystemGenDisplayArray(string deviceID)
        {
            var daName = string.Format("welrolor_{0}", deviceID);
            var targetDAs = this._displayArrays.Where(x => x.SystemGenerated && x.Name.ToUpper() == daName.ToUpper()).ToList();
            if (targetDAs != null && targetDAs.Count > 0)
            {
                var clearToDelete = this.DeleteDisplayArrays(this._encryptedAuthToken, targetDAs.Select(x => x.ID.ToString()).ToList(), false);
                return targetDAs.First().ID;
            }
            return Guid.Empty;
        }

        #endregion
        #region Factory EDIDs
        /// <summary>
        /// Lists the file names, without extension, in the factory EDID directory; a missing
        /// directory gives an empty list.
        /// </summary>
        public List<string> GetFactoryEDIDList()
        {
            var ret = new List<string>();
            if (Directory.Exists(Utilities.WelrolorPath.FactoryEDIDDirectory))
            {
                DirectoryInfo d = new DirectoryInfo(Utilities.WelrolorPath.FactoryEDIDDirectory);
                foreach (var file in d.GetFiles())
                {
                    ret.Add(Path.GetFileNameWithoutExtension(file.FullName));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the full text of the first file whose name without extension equals fileName
        /// exactly. Returns an empty string when the directory or the file is missing.
        /// </summary>
        public string GetFactoryEDIDString(string fileName)
        {
            if (Directory.Exists(Utilities.WelrolorPath.FactoryEDIDDirectory))
            {
                DirectoryInfo d = new DirectoryInfo(Utilities.WelrolorPath.FactoryEDIDDirectory);
                foreach (var file in d.GetFiles())
                {
                    if (Path.GetFileNameWithoutExtension(file.FullName) == fileName)
                    {
                        return File.ReadAllText(file.FullName);
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        #region Helpers

        List<string> addDefaultUserGroup(List<string> directoryGroup)
        {
            return this.addDefaultGroup(directoryGroup, DefaultUserConfiguration.Defaults.DefaultUsers.Name);
        }

        List<string> addDefaultAdminGroup(List<string> directoryGroup)
        {
            return this.addDefaultGroup(directoryGroup, DefaultUserConfiguration.Defaults.DefaultAdmins.Name);
        }

        /// <summary>
        /// Returns a new list: null becomes an empty list, and Union both adds groupName when
        /// absent and drops duplicate entries, using case-sensitive string equality. Example: A, A
        /// with the group Admins gives A, Admins.
        /// </summary>
        List<string> addDefaultGroup(List<string> directoryGroup, string groupName)
        {
            if (directoryGroup == null)
            {
                directoryGroup = new List<string>();
            }
            return directoryGroup.Union(new List<string>() { groupName }).ToList();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Standard dispose pattern: the managed cleanup runs once, and finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        ~ConfigFile()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// On explicit disposal the timer is stopped first, so no new tick starts, and then the
        /// requestor and folder store are released. A final WriteToDisk writes pending device,
        /// display array and layout changes, and only then is the logger disposed, since the save
        /// methods log. From the finalizer nothing is released; only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
                return;

            if (disposing)
            {
                if (this.devicesToFileTimer != null)
                {
                    this.devicesToFileTimer.Stop();
                    this.devicesToFileTimer.Dispose();
                }
                if (this._globalSettingsRequestor != null)
                {
                    this._globalSettingsRequestor.Dispose();
                    this._globalSettingsRequestor = null;
                }
                if (this._folderConfig != null)
                {
                    this._folderConfig.DefaultFolderCreated -= this._folderConfig_DefaultFolderCreated;
                    this._folderConfig.Dispose();
                    this._folderConfig = null;
                }
                this.WriteToDisk();
                if (this._logger != null)
                {
                    this._logger.Dispose();
                    this._logger = null;
                }
            }
            this._disposed = true;
        }
    }
}
