using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Echo.ConfigurationFile;
using Echo.ConfigurationRabbitMQ;
using Echo.Global.Settings.Requestor.Mock;
using Echo.Gpf;
using Echo.Messages;
using Echo.Messages.Config;
using Echo.Messages.Config.Fanout;
using Echo.Messages.Config.Requests;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using Xunit;
using ConfigurationHelper = Echo.ConfigurationServerHelper.Helper;

namespace Echo.Tests
{
    public class ConfigurationTests
    {
        private const string WallID = "5a0f8c1e-0000-4000-8000-000000000001";
        private const string LobbyID = "5a0f8c1e-0000-4000-8000-0000000000f1";

        /// <summary>
        /// A connected transmitter as the device file holds it: {0} ID, {1} name, {2} folder, {3} order.
        /// </summary>
        private const string Tx = "{{\"DeviceID\":\"{0}\",\"Identity\":{{\"IsTransmitter\":true}},\"Configuration\":{{\"DeviceName\":\"{1}\"}}," +
            "\"Status\":{{\"IsActive\":true}},\"Streams\":[{{\"Type\":\"HDMI\"}}],\"Subscriptions\":[{{\"Type\":\"HDMI\"}}],\"FolderID\":\"{2}\",\"Order\":{3}}}";

        private const string Wall = "[{\"ID\":\"" + WallID + "\",\"Name\":\"Wall\",\"Rows\":2,\"Columns\":2,\"Devices\":[" +
            "{\"DeviceID\":\"000948000021\",\"Row\":1,\"Column\":0},{\"DeviceID\":\"000948000022\",\"Row\":1,\"Column\":1}]}]";

        private const string Lobby = "[{\"ID\":\"" + LobbyID + "\",\"Name\":\"Lobby\",\"Order\":0,\"EntityType\":\"Transmitter\"}]";

        /// <summary>
        /// Layout file entries: {0} ID, {1} name, {2} order.
        /// </summary>
        private const string Layout = "{{\"FileVersion\":2,\"ID\":\"5a0f8c1e-0000-4000-8000-00000000010{0}\",\"Name\":\"{1}\",\"OriginalDisplayArrayID\":\"" + WallID +
            "\",\"CurrentDisplayArrayID\":\"" + WallID + "\",\"FolderID\":\"22222222-2222-2222-2222-222222222222\",\"Order\":{2}}}";

        [Fact]
        public void DeviceChangesAreSavedAndReloaded()
        {
            string devices = "[" + string.Format(Tx, "000948000011", "Camera A", LobbyID, 0) + "," + string.Format(Tx, "000948000012", "Camera B", LobbyID, 1) + "]";
            using (ConfigFile config = Open(devices, Wall, "[" + string.Format(Layout, 1, "Morning", 0) + "]", Lobby))
            {
                string token = config.ValidateUser("service", "service").JWT;
                Assert.Equal(new[] { "000948000011", "000948000012" }, config.GetAllDevices(token).Select(d => d.DeviceID));
                Assert.Equal("Wall", Assert.Single(config.GetAllDisplayArrays(token)).Name);
                Assert.Equal("Morning", Assert.Single(config.GetAllLayouts(token)).Name);
                Assert.Contains(config.GetAllFolders(), f => f.ID == LobbyID && f.Name == "Lobby");

                Assert.True(config.AddDevice(token, JsonConvert.DeserializeObject<DeviceObject>(string.Format(Tx, "000948000013", "Camera C", "", 0))));
                Assert.True(config.UpdateDevice(token, JsonConvert.DeserializeObject<DeviceObject>(string.Format(Tx, "000948000011", "Renamed", "", 0))));
                Assert.Equal("000948000012", Assert.Single(config.DeleteDevices(token, new List<string> { "000948000012" }).Devices).DeviceID);
                config.WriteToDisk();

                List<DeviceObject> saved = FileHandle.ReadConfigFile(null, WelrolorPath.DeviceFilePath, new List<DeviceObject>());
                Assert.Equal(new[] { "000948000011:Renamed", "000948000013:Camera C" }, saved.Select(d => d.DeviceID + ":" + d.Configuration.DeviceName));

                config.ReloadFromDisk();
                List<DeviceObject> reloaded = config.GetAllDevices(token);
                Assert.Equal(new[] { "000948000011:Renamed", "000948000013:Camera C" }, reloaded.Select(d => d.DeviceID + ":" + d.Configuration.DeviceName));
                Assert.Equal(LobbyID, reloaded[0].FolderID);
                Assert.Equal("00000000-0000-0000-0000-000000000000", reloaded[1].FolderID);
                Assert.Equal(DeviceState.CONNECTED, reloaded[1].DeviceState);
            }
        }

        [Fact]
        public void Version1LayoutGetsRowsAndColumnsFromItsDisplayArray()
        {
            string layout = "[{\"FileVersion\":1,\"ID\":\"5a0f8c1e-0000-4000-8000-000000000101\",\"Name\":\"Old\",\"OriginalDisplayArrayID\":\"" + WallID + "\"," +
                "\"CurrentDisplayArrayID\":\"" + WallID + "\",\"AudioConfigurations\":[{\"Source\":\"000948000011\",\"Dest\":\"000948000022\"}]," +
                "\"StreamConfigurations\":[{\"Source\":\"000948000011\",\"Dest\":\"000948000021\"}]}]";
            using (ConfigFile config = Open(null, Wall, layout))
            {
                DisplayArrayLayoutObject upgraded = Assert.Single(config.GetAllLayouts(config.ValidateUser("service", "service").JWT));

                Assert.Equal(2, upgraded.FileVersion);
                Assert.Equal(new[] { 1, 1 }, new[] { upgraded.AudioConfigurations[0].Row, upgraded.AudioConfigurations[0].Column });
                Assert.Equal(new[] { 1, 0 }, new[] { upgraded.StreamConfigurations[0].Row, upgraded.StreamConfigurations[0].Column });
                Assert.Equal("000948000011", upgraded.StreamConfigurations[0].Source);
                Assert.DoesNotContain("Dest\"", File.ReadAllText(WelrolorPath.LayoutFilePath));
            }
        }

        [Fact]
        public void FoldersAreAddedRenamedDeletedAndTheirContentsReordered()
        {
            string devices = "[" + string.Format(Tx, "000948000011", "Cam C", LobbyID, 0) + "," + string.Format(Tx, "000948000012", "Cam A", LobbyID, 1) + "," +
                string.Format(Tx, "000948000013", "Cam B", LobbyID, 2) + "]";
            string layouts = "[" + string.Format(Layout, 1, "First", 0) + "," + string.Format(Layout, 2, "Second", 1) + "]";
            using (ConfigFile config = Open(devices, Wall, layouts, Lobby))
            {
                string token = config.ValidateUser("service", "service").JWT;

                Folder stage = config.AddFolder(new Folder("Stage", 0, EntityTypeEnum.Transmitter), true);
                Assert.Throws<FolderConfig.InvalidNameException>(() => config.AddFolder(new Folder("Stage", 0, EntityTypeEnum.Transmitter), true));
                config.UpdateFolder(new Folder(stage.ID, "Studio", 0, EntityTypeEnum.Transmitter), true);
                Assert.Throws<FolderConfig.InvalidNameException>(() => config.UpdateFolder(new Folder(stage.ID, "Lobby", 0, EntityTypeEnum.Transmitter), true));
                List<Folder> saved = FileHandle.ReadConfigFile(null, WelrolorPath.FolderFilePath, new List<Folder>());
                Assert.Equal(new[] { "Studio", "Lobby", "{Root}" }, saved.Where(f => f.EntityType == EntityTypeEnum.Transmitter).OrderBy(f => f.Order).Select(f => f.Name));

                config.ReOrderShiftTransmitter(LobbyID, SortDirection.AtoZ);
                Assert.Equal(new[] { "Cam A", "Cam B", "Cam C" }, config.GetAllDevices(token).OrderBy(d => d.Order).Select(d => d.Configuration.DeviceName));
                config.ReOrderShiftLayout("5a0f8c1e-0000-4000-8000-000000000102", 0u);
                Assert.Equal(new[] { "Second", "First" }, config.GetAllLayouts(token).OrderBy(l => l.Order).Select(l => l.Name));

                FolderDeleteInfo deleted = config.DeleteFolder(LobbyID, stage.ID, EntityTypeEnum.Transmitter, token, false, true);
                Assert.Equal(stage.ID, deleted.NewFolderID);
                Assert.Equal(3, deleted.AffectedEntityList.Count);
                Assert.All(config.GetAllDevices(token), d => Assert.Equal(stage.ID, d.FolderID));
                Assert.DoesNotContain(FileHandle.ReadConfigFile(null, WelrolorPath.FolderFilePath, new List<Folder>()), f => f.ID == LobbyID);
                Assert.Throws<FolderConfig.InvalidRequestException>(() => config.DeleteFolder("00000000-0000-0000-0000-000000000000", stage.ID, EntityTypeEnum.Transmitter, token, false, true));
            }
        }

        [Fact]
        public void ServiceAccountLogsInAndUsersAreGuarded()
        {
            using (ConfigFile config = Open())
            {
                LoginResult service = config.ValidateUser("service", "service");
                Assert.Equal(LoginStatus.Success, service.Result);
                Assert.Equal("service", config.GetUserByAuthToken(service.JWT).UserID);
                Assert.True(config.IsAdmin(service.JWT));
                // The service account keeps its user name.
                Guid serviceID = config.GetUserByAuthToken(service.JWT).ID;
                Assert.False(config.UpdateUser(service.JWT, new UserObject(serviceID, "renamed", new List<UserObject.SaltAndHash>(), "Svc", "", "", "", null, null)));
                Assert.Equal(LoginStatus.Success, config.ValidateUser("service", "service").Result);

                Assert.True(config.CreateUser(service.JWT, new UserObject(Guid.Empty, "operator", new List<UserObject.SaltAndHash>(), "Op", "", "", "", null, null), "first-pass"));
                string token = config.ValidateUser("operator", "first-pass").JWT;
                Assert.False(config.IsAdmin(token));
                config.ChangeUserPassword(token, "first-pass", "second-pass", null);
                Assert.Throws<Exception>(() => config.ChangeUserPassword(token, "second-pass", "first-pass", null));

                List<UserObject.PasswordRecovery> Answers(int firstQuestion, string first, string second) => new List<UserObject.PasswordRecovery>
                {
                    new UserObject.PasswordRecovery(new UserObject.SaltAndHash(null, first), firstQuestion),
                    new UserObject.PasswordRecovery(new UserObject.SaltAndHash(null, second), firstQuestion + 1)
                };
                Assert.True(config.SetUserAnswers(token, Answers(1, "Rex", "Paris")));
                Assert.True(config.ValidateQuestions(token, Answers(1, "Rex", "Paris")));
                Assert.False(config.ValidateQuestions(token, Answers(1, "Max", "Rome")));
                // Answers to questions the user never set match none of the saved answers.
                Assert.False(config.ValidateQuestions(token, Answers(7, "Rex", "Paris")));

                Assert.Equal(new[] { LoginStatus.Failed, LoginStatus.Failed, LoginStatus.Failed, LoginStatus.Locked, LoginStatus.Locked },
                    new[] { "bad", "bad", "bad", "bad", "second-pass" }.Select(p => config.ValidateUser("operator", p).Result).ToArray());
            }
        }

        [Fact]
        public void ANewDeviceGetsItsExtendersSettings()
        {
            using (ConfigFile config = Open())
            {
                var device = JsonConvert.DeserializeObject<DeviceObject>(string.Format(Tx, "000948000011", "Camera A", "", 0));
                device.Icron = new IcronObject { MACAddress = "000B78000B01" };
                var extender = JsonConvert.DeserializeObject<Messages.Icron.Responses.ConfigurationInformationResponse>(
                    "{\"macAddress\":\"000b78000b01\",\"ip\":\"10.20.0.22\",\"subnet\":\"255.255.255.0\",\"gateway\":\"10.20.0.1\",\"mode\":1}");

                Assert.Equal(new[] { "000948000011" }, config.SyncDevices(new List<DeviceObject> { device }, new List<Messages.Icron.Responses.ConfigurationInformationResponse> { extender }, new List<DeviceError>()).Item1);
                IcronObject stored = Assert.Single(config.GetAllDevices(config.ValidateUser("service", "service").JWT)).Icron;
                Assert.Equal(new[] { "MANUAL", "10.20.0.22" }, new[] { stored.Mode.ToString(), stored.IPAddress });
            }
        }

        [Fact]
        public void ResettingTheServiceAccountRestoresItsPasswordAndUnlocksIt()
        {
            using (ConfigFile config = Open())
            {
                string token = config.ValidateUser("service", "service").JWT;
                config.ChangeUserPassword(token, "service", "changed", null);
                config.ResetServiceAccount(token);
                Assert.Equal(LoginStatus.Success, config.ValidateUser("service", "service").Result);

                Assert.Equal(LoginStatus.Locked, new[] { "bad", "bad", "bad", "bad" }.Select(p => config.ValidateUser("service", p).Result).ToArray().Last());
                config.ResetServiceAccount(token);
                Assert.Equal(LoginStatus.Success, config.ValidateUser("service", "service").Result);
            }
        }

        [Fact]
        public void ConfigurationRequestsAndFanoutsReachTheListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = ConfigurationHelper.ResolveConfigurationListenerNullLogger(options))
            using (var sender = ConfigurationHelper.ResolveConfigurationSenderNullLogger(options))
            {
                string askedWith = null;
                string added = null;
                listener.OnGetAllDevicesRequestEvent += (s, e) =>
                {
                    askedWith = e.EncryptedAuthToken;
                    listener.SendResponse(new GetAllDevicesResponse(true, null, new List<DeviceObject> { JsonConvert.DeserializeObject<DeviceObject>(string.Format(Tx, "000948000011", "Camera A", "", 0)) }), e.ReplyTo, e.CorrelationID);
                };
                listener.OnDeviceAddedEvent += (s, e) => added = e.Added.ID;

                GetAllDevicesResponse response = Broker.Wait(Task.Run(() => sender.GetAllDevices("token-1")));
                Assert.True(sender.SendDeviceAddedFanout(new DeviceAdded(true, null, "000948000013")));

                Assert.True(response.IsSuccess);
                Assert.Equal("Camera A", Assert.Single(response.Devices).Configuration.DeviceName);
                Assert.Equal("token-1", askedWith);
                Broker.WaitFor(() => added != null);
                Assert.Equal("000948000013", added);
            }
        }

        [Fact]
        public void UserGroupsByNameAreAnsweredThroughTheListener()
        {
            ServerOptions options = Broker.Options();
            using (ConfigFile config = Open())
            using (var listener = ConfigurationHelper.ResolveConfigurationListenerNullLogger(options))
            using (var sender = ConfigurationHelper.ResolveConfigurationSenderNullLogger(options))
            {
                listener.OnGetUserGroupsByNameRequestEvent += (s, e) => listener.SendResponse(
                    new GetUserGroupsByNameResponse(true, null, config.GetUserGroupsByName(e.EncryptedAuthToken, e.UserGroupNames)), e.ReplyTo, e.CorrelationID);
                string token = config.ValidateUser("service", "service").JWT;

                GetUserGroupsByNameResponse response = Broker.Wait(Task.Run(() => sender.GetUserGroupsByName(token, new List<string> { "DefaultAdministrators", "Nobody" })));

                Assert.True(response.IsSuccess);
                Assert.Equal("DefaultAdministrators", Assert.Single(response.UserGroups).Name);
            }
        }

        [Fact]
        public void AListenersOwnRequestRaisesItsEventAndGetsItsReply()
        {
            ServerOptions options = Broker.Options();
            var processor = new Echo.MessageProcessor.RabbitMQ(options.ConfigurationServer, "echo_configuration", "topic", new List<string> { "Echo.Messages.Config.#" }, options.ConfigurationServerPassword);
            using (var listener = new RabbitMQConfigurationListener(new NullLogger(), processor, new Echo.MessageSerializerDeserializer.RabbitMQ(), null, true))
            {
                listener.OnGetUserGroupsByIDRequestEvent += (s, e) => listener.SendResponse(new GetUserGroupsByIDResponse(true, "answer to " + e.IDs[0], null), e.ReplyTo, e.CorrelationID);
                // The listener's own requests go out through the same transport, as its automatic backup does.
                var own = new RabbitHandler("test", new NullLogger(), processor, new Echo.MessageSerializerDeserializer.RabbitMQ());

                GetUserGroupsByIDResponse response = Broker.Wait(own.DoRequestAsync<GetUserGroupsByIDRequest, GetUserGroupsByIDResponse>(new GetUserGroupsByIDRequest("token", new List<string> { "group-1" })));

                Assert.True(response.IsSuccess);
                Assert.Equal("answer to group-1", response.Message);
            }
        }

        [Fact]
        public void WrittenFilesKeepABackupThatReadingFallsBackTo()
        {
            string path = Path.Combine(WelrolorPath.ConfigDirectory, "echo.test.config");
            Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            File.Delete(path);
            File.Delete(path + ".backup");
            if (Directory.Exists(WelrolorPath.InvalidConfigDirectory))
                Array.ForEach(Directory.GetFiles(WelrolorPath.InvalidConfigDirectory, "echo.test.config_Invalid_*"), File.Delete);

            FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.test.config", "[\"first\"]");
            FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.test.config", "[\"second\"]");
            Assert.Equal(new[] { "first" }, FileHandle.ReadConfigFile(null, path + ".backup", new List<string>()));
            Assert.Equal(new[] { "second" }, FileHandle.ReadConfigFile(null, path, new List<string>()));

            File.WriteAllText(path, "null");

            Assert.Equal(new[] { "first" }, FileHandle.ReadConfigFile(null, path, new List<string>()));
            Assert.False(File.Exists(path + ".backup"));
            Assert.NotEmpty(Directory.GetFiles(WelrolorPath.InvalidConfigDirectory, "echo.test.config_Invalid_*"));
        }

        /// <summary>
        /// Replaces the store's files with the given ones (null: no file) and opens the store over them.
        /// </summary>
        private static ConfigFile Open(string devices = null, string displayArrays = null, string layouts = null, string folders = null)
        {
            Directory.CreateDirectory(WelrolorPath.ApplicationDirectory);
            File.WriteAllText(Path.Combine(WelrolorPath.ApplicationDirectory, "echo.data.bin"), "BFEBFBFF000906EA");
            Local.CreateGlobalPasswordFile();
            Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            var files = new Dictionary<string, string>
            {
                { WelrolorPath.DeviceFilePath, devices }, { WelrolorPath.DisplayArrayFilePath, displayArrays }, { WelrolorPath.LayoutFilePath, layouts },
                { WelrolorPath.FolderFilePath, folders }, { WelrolorPath.UserFilePath, null }, { WelrolorPath.UserGroupFilePath, null }
            };
            foreach (var file in files)
            {
                File.Delete(file.Key);
                File.Delete(file.Key + ".backup");
                if (file.Value != null)
                    File.WriteAllText(file.Key, file.Value);
            }
            return new ConfigFile(new NullLogger(), new MockRequestor(new NullLogger(), false));
        }
    }
}
