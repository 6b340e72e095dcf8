using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Echo.Messages.Config
{
    #region UserConfigObjects

    /// <summary>
    /// UserGroupObject
    /// </summary>
    public class UserGroupObject
    {
        /// <summary>
        /// Gets or sets the id.
        ///
        /// the Auto-generated ID for the user group.
        /// When creating a new UserGroup,
        /// this will be set to an empty Guid, "00000000-0000-0000-0000-000000000000".
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// True marks the group the system treats as its default for ordinary users; set
        /// independently of the admin flag below.
        /// </summary>
        public bool IsSystemDefaultUserGroup { get; set; }

        /// <summary>
        /// True marks the group the system treats as its default admin group.
        /// </summary>
        public bool IsSystemDefaultAdminGroup { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupObject"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="isSystemDefaultAdminGroup">Flag for if group is default admin group</param>
        /// <param name="isSystemDefaultUserGroup">Flag for if group is default user group</param>
        public UserGroupObject(Guid id, string name, bool isSystemDefaultUserGroup, bool isSystemDefaultAdminGroup)
        {
            ID = id;
            Name = name;
            IsSystemDefaultUserGroup = isSystemDefaultUserGroup;
            IsSystemDefaultAdminGroup = isSystemDefaultAdminGroup;
        }
    }
    /// <summary>
    /// User Object Class
    /// </summary>
    public class UserObject
    {
        
        /// <summary>
        /// Schema version of the stored user record; the constructor always writes 1, so a record
        /// read back with another value came from elsewhere.
        /// </summary>
        public int FileVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the id.
        ///
        /// the Auto-generated ID for the user.
        /// When creating a new User,
        /// this will be set to an empty Guid, "00000000-0000-0000-0000-000000000000".
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        public string UserID { get; set; }

        /// <summary>
        /// Gets or sets the salt and password hashes.
        /// </summary>
        /// <value>
        /// The salt and password hashes.
        /// </value>
        public List<SaltAndHash> SaltAndPasswordHashes { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>
        /// The phone.
        /// </value>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the directory groups.
        /// </summary>
        /// <value>
        /// The directory groups.
        /// </value>
        public List<string> DirectoryGroups { get; set; }

        /// <summary>Gets or sets the password recovery questions.</summary>
        /// <value>
        /// The password recovery questions.
        /// </value>
        public List<PasswordRecovery> PasswordRecoveryQuestions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Gets or sets the failed attempts.
        /// </summary>
        /// <value>
        /// The failed attempts.
        /// </value>
        public int FailedAttempts { get; set; }

        /// <summary>
        /// Gets or sets the last login time.
        /// </summary>
        /// <value>
        /// The last login time.
        /// </value>
        public DateTime LastLoginTime { get; set; }

        /// <summary>
        /// Gets or sets the password update time.
        /// </summary>
        /// <value>
        /// The password update time.
        /// </value>
        public DateTime PasswordUpdateTime { get; set; }

        /// <summary>
        /// Struct SaltAndPasswordHash
        /// </summary>
        public struct SaltAndHash
        {
            /// <summary>
            /// The salt
            /// </summary>
            public string Salt;

            /// <summary>
            /// The hash
            /// </summary>
            public string Hash;

            /// <summary>
            /// Initializes a new instance of the <see cref="SaltAndHash"/> struct.
            /// </summary>
            /// <param name="salt">The salt.</param>
            /// <param name="hash">The hash.</param>
            public SaltAndHash(string salt, string hash)
            {
                Salt = salt;
                Hash = hash;
            }
        }

        /// <summary>
        /// One recovery question and its answer, kept only as salt plus hash of the answer.
        /// </summary>
        public class PasswordRecovery
        {
            public SaltAndHash SaltAndAnswerHash;

            /// <summary>
            /// The question is held as a number, not as text.
            /// </summary>
            public int Question;

            /// <summary>
            /// Initializes a new instance of the <see cref="PasswordRecovery"/> class.
            /// </summary>
            /// <param name="saltAndAnswerHash">The salt and answer hash.</param>
            /// <param name="question">The question.</param>
            public PasswordRecovery(SaltAndHash saltAndAnswerHash, int question)
            {
                Question = question;
                SaltAndAnswerHash = saltAndAnswerHash;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserObject" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <param name="saltAndPasswordHashes">The salt and password hashes.</param>
        /// <param name="firstName">The first name.</param>
        /// <param name="lastName">The last name.</param>
        /// <param name="email">The email.</param>
        /// <param name="phone">The phone.</param>
        /// <param name="directoryGroups">The directory groups.</param>
        /// <param name="passwordRecoveryQuestions">The password recovery questions.</param>
        public UserObject(Guid id, string userID, List<SaltAndHash> saltAndPasswordHashes, string firstName, string lastName, string email, string phone, List<string> directoryGroups, List<PasswordRecovery> passwordRecoveryQuestions)
        {
            ID = id;
            UserID = userID;
            SaltAndPasswordHashes = saltAndPasswordHashes;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Phone = phone;
            DirectoryGroups = directoryGroups;
            PasswordRecoveryQuestions = passwordRecoveryQuestions;
            // A new user always starts unlocked, with no failed attempts and both timestamps set
            // to the moment of construction in UTC.
            IsLocked = false;
            FailedAttempts = 0;
            LastLoginTime = DateTime.UtcNow;
            PasswordUpdateTime = DateTime.UtcNow;
            FileVersion = 1;
        }
    }
    #endregion UserConfigObjects

    /// <summary>
    /// A saved layout for one display array: its fast-switch, multiview and wall layouts plus the
    /// audio and stream routing that go with it.
    /// </summary>
    public class DisplayArrayLayoutObject
    {
        /// <summary>
        /// Schema version of the stored layout; the constructor writes 2.
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [SystemTag] // so that it can be sorted
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the current display array identifier.
        /// </summary>
        /// <value>
        /// The current display array identifier.
        /// </value>
        public string CurrentDisplayArrayID { get; set; }

        /// <summary>
        /// Gets or sets the original display array identifier.
        /// </summary>
        /// <value>
        /// The original display array identifier.
        /// </value>
        public string OriginalDisplayArrayID { get; set; }

        /// <summary>
        /// Each of the three layout lists feeds WindowsIndexed, which flattens all their windows
        /// into one sequence.
        /// </summary>
        [SystemTag] // so that it can be sorted
        public List<LayoutConfigurationObject> FastSwitchLayouts { get; set; }

        [SystemTag] // so that it can be sorted
        public List<LayoutConfigurationObject> MultiviewLayouts { get; set; }

        [SystemTag] // so that it can be sorted
        public List<LayoutConfigurationObject> WallLayouts { get; set; }

        /// <summary>
        /// Gets or sets the audio configurations.
        /// </summary>
        /// <value>
        /// The audio configurations.
        /// </value>
        public List<AudioConfigurationObjectForDisplayArray> AudioConfigurations { get; set; }

        /// <summary>
        /// Gets or sets the stream configurations.
        /// </summary>
        /// <value>
        /// The stream configurations.
        /// </value>
        public List<StreamConfigurationObjectForDisplayArray> StreamConfigurations { get; set; }

        /// <summary>
        /// Carried as stored; nothing in this class sets or reads it.
        /// </summary>
        public uint XYSwitchIndex { get; set; }

        /// <summary>
        /// Gets or sets the folder ID.
        /// </summary>
        /// <value>
        /// The folder ID.
        /// </value>
        public string FolderID { get; set; }

        /// <summary>
        ///  Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public uint Order { get; set; }

        /// <summary>
        /// Gets or sets whether the layout was system generated or not.
        /// </summary>
        public bool SystemGenerated
        {
            get;
            set;
        }

        /// <summary>
        /// Whether it has audio configuration.
        /// </summary>
        [SystemTag]
        [JsonIgnore]
        public string HasAudioConfiguration 
        {
            get
            {
                // Returns a tag string rather than a bool so it can be used as a SystemTag; null
                // and empty lists both give the empty string.
                if (AudioConfigurations?.Count > 0)
                    return "HasAudioConfiguration";
                return string.Empty;
            }
        }

        /// <summary>
        /// Whether it has video configuration.
        /// </summary>
        [SystemTag]
        [JsonIgnore]
        public string HasStreamConfiguration 
        {
            get
            {
                // Same rule as HasAudioConfiguration: null or empty list gives the empty string.
                if (StreamConfigurations?.Count > 0)
                    return "HasStreamConfiguration";
                return string.Empty;
            }
        }

        /// <summary>
        /// Los símbolos devueltos están ordenados como "North-West to South-East" o bien de arriba-izquierda a abajo-derecha de la vista principal
        /// En puridad, la ordenación es así:
        ///     Por la fila de la vista principal a la que está asociada
        ///     Por la columna de la vista principal a la que está asociada
        ///     Por el top de la ventana
        ///     Por el left de la ventana
        ///     Por el z-index de la ventana
        /// La features de navegación que requieran de una secuencia de navegación secuencial (por ej, para el cambio de ventanas con el teclado de la magnum) la usa.
        /// </summary>
        [JsonIgnore]
        public List<MultiviewLayoutWindow> WindowsIndexed
        {
            get
            {
                try
                {
                    // we create a new list because of the index. We don't want to recalculate the indexes on the original list
                    List<MultiviewLayoutWindow> vindowsToOrder = new List<MultiviewLayoutWindow>();
                    // AddRange throws on null, so a null layout list, or a layout whose Windows is
                    // null, ends in the catch below and yields an empty list rather than a partial
                    // one.
                    vindowsToOrder.AddRange(FastSwitchLayouts?.SelectMany(x => x.Windows));
                    vindowsToOrder.AddRange(MultiviewLayouts?.SelectMany(x => x.Windows));
                    vindowsToOrder.AddRange(WallLayouts?.SelectMany(x => x.Windows));

                    // ViewIndex is 1-based: with three windows ordered by row, column, top, left
                    // and z-index, they get 1, 2 and 3.
                    int viewIndex = 1;
                    var windowsOrdered = vindowsToOrder.OrderBy(x => x.Row).ThenBy(x => x.Column).ThenBy(x => x.DestTopPctg).ThenBy(x => x.DestLeftPctg).ThenBy(x => x.ZIndex).ToList();
                    // This writes ViewIndex on the window objects themselves, so every read of
                    // this property renumbers the windows held in the layout lists.
                    windowsOrdered.ForEach((x) => x.ViewIndex = viewIndex++); // same instantiation but with a postpone operator
                    return windowsOrdered;
                }
                catch (Exception)
                {
                    // Any failure gives an empty list, never null.
                    return new List<MultiviewLayoutWindow>();
                }
            }
        }

        /// <summary>
        /// Creates the blank layout.
        /// </summary>
        /// <returns></returns>
        public static DisplayArrayLayoutObject CreateBlankLayout()
        {
            // A blank layout gets a fresh ID, an empty name, the empty Guid as both display array
            // IDs, and three empty layout lists.
            return new DisplayArrayLayoutObject(Guid.NewGuid(), "", Guid.Empty.ToString(), Guid.Empty.ToString(), new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>());
        }

        /// <summary>
        /// Audio and stream lists are optional and are replaced by empty lists when null, so after
        /// construction they are never null; the three layout lists are kept as passed.
        /// </summary>
        public DisplayArrayLayoutObject(Guid id, string name, string originalDisplayArrayID, string currentDisplayArrayID, List<LayoutConfigurationObject> fastSwitchLayouts, List<LayoutConfigurationObject> multiviewLayouts, List<LayoutConfigurationObject> wallLayouts, List<AudioConfigurationObjectForDisplayArray> audioConfigurations = null, List<StreamConfigurationObjectForDisplayArray> streamConfigurations = null)
        {
            ID = id;
            Name = name;
            CurrentDisplayArrayID = currentDisplayArrayID;
            OriginalDisplayArrayID = originalDisplayArrayID;
            FastSwitchLayouts = fastSwitchLayouts;
            MultiviewLayouts = multiviewLayouts;
            WallLayouts = wallLayouts;
            AudioConfigurations = audioConfigurations;
            StreamConfigurations = streamConfigurations;

            if (AudioConfigurations == null)
                AudioConfigurations = new List<AudioConfigurationObjectForDisplayArray>();

            if (StreamConfigurations == null)
                StreamConfigurations = new List<StreamConfigurationObjectForDisplayArray>();

            // New layouts start outside any folder at order 0.
            FolderID = string.Empty;
            Order = 0;
            FileVersion = 2;
        }

        /// <summary>
        /// Deserialization can skip this constructor's defaults, so FolderID, Order and the audio
        /// and stream lists take whatever the JSON holds.
        /// </summary>
        public static DisplayArrayLayoutObject FromJSONString(string json)
        {
            return JsonConvert.DeserializeObject<DisplayArrayLayoutObject>(json);
        }
    }

    /// <summary>
    /// Describes what happens to entities of one type when a folder is deleted: where they move and
    /// which ones are affected.
    /// </summary>
    public class FolderDeleteInfo
    {
        /// <summary>
        /// Starts empty until a destination folder is chosen.
        /// </summary>
        public string NewFolderID;
        public List<AffectedEntity> AffectedEntityList;
        public EntityTypeEnum EntityType;

        public FolderDeleteInfo(EntityTypeEnum entityType)
        {
            NewFolderID = string.Empty;
            AffectedEntityList = new List<AffectedEntity>();
            EntityType = entityType;
        }

        /// <summary>
        /// Describes an entity affected by the deletion of the folder where it is located.
        /// </summary>
        public class AffectedEntity
        {
            /// <summary>
            /// The entity's ID.
            /// </summary>
            public string ID;
            /// <summary>
            /// The entity's order in the current folder.
            /// </summary>
            public uint Order;
            /// <summary>
            /// The entity's folder ID.
            /// </summary>
            public string FolderID;
            /// <summary>
            /// Whether the entity was deleted.
            /// if false, the entity was moved to another folder.
            /// </summary>
            public bool Deleted;

            public AffectedEntity(string id, uint order, string folderID, bool deleted)
            {
                ID = id;
                Order = order;
                FolderID = folderID;
                Deleted = deleted;
            }
        }
    }

    /// <summary>
    /// Request to pair or unpair two USB extender ends, named by their MAC addresses.
    /// </summary>
    public class IcronConfigurationObject
    {
        public enum PairingMode
        {
            PAIR,
            UNPAIR
        }
        public string SourceMacAddress { get; set; }
        public string DestMacAddress { get; set; }
        public PairingMode Pairing;
        public IcronConfigurationObject(PairingMode pairing, string sourceMacAddress, string destMacAddress)
        {
            Pairing = pairing;
            SourceMacAddress = sourceMacAddress;
            DestMacAddress = destMacAddress;
        }
    }

    /// <summary>
    /// Network and USB-filter settings for one USB extender; UpdateItem says which of them should
    /// be applied.
    /// </summary>
    public class IcronObject
    {
        public enum UpdateFunction
        {
            ALL,
            IP,
            FILTER
        }

        /// <summary>
        /// Never null; starts empty so the setter below will accept the first real address.
        /// </summary>
        private string _macAddress = string.Empty;
        
        /// <summary>
        /// Mac Address of Icron
        /// </summary>
        /// Set ONCE
        public string MACAddress 
        {
            get
            {
                return _macAddress;
            }
            set
            {
                // Write-once: only the first non-empty value is kept, and later values, including
                // null or empty, are ignored silently.
                if (string.IsNullOrEmpty(_macAddress) && !string.IsNullOrEmpty(value))  // only set NEW once - should not be setting to null/empty anyways
                    _macAddress = value;
            }
        }

        public NetworkMode Mode { get; set; }

        public string IPAddress { get; set; }

        public string Subnet { get; set; }

        public string Gateway { get; set; }

        public USBFiltering FilterStrategy { get; set; }

        /// <summary>
        /// Determines which device setting(s) should be updated.
        /// </summary>
        public UpdateFunction UpdateItem { get; set; }

        /// <summary>
        /// Defaults to DHCP with blank addresses, all USB devices allowed, and every setting marked
        /// for update.
        /// </summary>
        public IcronObject()
        {
            _macAddress = string.Empty;
            Mode = NetworkMode.DHCP;
            IPAddress = string.Empty;
            Subnet = string.Empty;
            Gateway = string.Empty;
            FilterStrategy = USBFiltering.ALLOWALL;
            UpdateItem = UpdateFunction.ALL;
        }

        public IcronObject(NetworkMode networkMode, string ipAddress, string subnet, string gateway, USBFiltering filterStrategy, UpdateFunction updateItem)
        {
            _macAddress = string.Empty;
            Mode = networkMode;
            IPAddress = ipAddress;
            Subnet = subnet;
            Gateway = gateway;
            FilterStrategy = filterStrategy;
            UpdateItem = updateItem;
        }
    }

    /// <summary>
    /// One layout within a display array layout: output size, frame rate, aspect ratio and the
    /// windows shown.
    /// </summary>
    public class LayoutConfigurationObject
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the destination groups.
        /// </summary>
        /// <value>
        /// The destination groups.
        /// </value>
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups DestinationGroups { get; set; }

        /// <summary>
        /// Frame rate, stored as given.
        /// </summary>
        public int FPS { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AspectRatioMode AspectRatio { get; set; }

        /// <summary>
        /// Gets or sets the windows.
        /// </summary>
        /// <value>
        /// The windows.
        /// </value>
        public List<MultiviewLayoutWindow> Windows { get; set; }

        [SystemTag]
        [JsonConverter(typeof(StringEnumConverter))]
        public OutputMode OutputMode { get; set; }

        /// <summary>
        /// Width and height of the multiview output, stored as given.
        /// </summary>
        public int Width { get; set; }

        public int Height { get; set; }

        public UI.MultiviewSetting MultiviewSetting { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutConfigurationObject"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="destinationGroups">The destination groups.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <param name="fps">The FPS.</param>
        /// <param name="windows">The windows.</param>
        /// <param name="outputMode">The output mode.</param>
        /// <param name="width">Width of Multiview</param>
        /// <param name="height">Height of Multiview</param>
        public LayoutConfigurationObject(Guid id, string name, TargetGroups destinationGroups, AspectRatioMode aspectRatio, int fps, List<MultiviewLayoutWindow> windows, OutputMode outputMode, int width, int height)
        {
            ID = id;
            Name = name;
            DestinationGroups = destinationGroups;
            AspectRatio = aspectRatio;
            FPS = fps;
            Windows = windows;
            OutputMode = outputMode;
            Width = width;
            Height = height;
            // Starts null, so a newly built layout never counts as multiview until a setting is
            // assigned.
            MultiviewSetting = null;
        }

        [JsonIgnore]
        public bool IsMultiview
        {
            get
            {
                // Multiview is decided only by whether a setting is present, not by OutputMode.
                return MultiviewSetting != null;
            }
        }

        /// <summary>
        /// Maps window ID to its source; a null Windows list gives an empty map.
        /// </summary>
        public Dictionary<string, string> WindowsSource
        {
            get
            {
                Dictionary<string, string> windowsDic = new Dictionary<string, string>();
                if (Windows != null)
                {
                    foreach (MultiviewLayoutWindow multiviewLayoutWindow in Windows)
                    {
                        // Dictionary.Add throws when two windows share an ID.
                        windowsDic.Add(multiviewLayoutWindow.ID, multiviewLayoutWindow.Source);
                    }
                }
                return windowsDic;
            }
        }


       
    }

    /// <summary>
    /// Outcome of a login attempt; the token and user ID come with the status as given.
    /// </summary>
    public class LoginResult
    {
        public LoginStatus Result { get; set; }
        public string JWT { get; set; }
        public string UserID { get; set; }
        public LoginResult(LoginStatus result, string jwt, string userID)
        {
            Result = result;
            JWT = jwt;
            UserID = userID;
        }
    }

}
