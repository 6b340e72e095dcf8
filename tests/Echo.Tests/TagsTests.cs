using System.Collections.Generic;
using System.IO;
using System.Linq;
using Echo.Gpf;
using Echo.Messages;
using Echo.Messages.Config;
using Echo.Messages.Config.Fanout;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Responses;
using Echo.Messages.Tags;
using Echo.Messages.Tags.Requests;
using Echo.Messages.Tags.Responses;
using Echo.Tags.Requestor;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using Xunit;
using ConfigurationHelper = Echo.ConfigurationServerHelper.Helper;
using TagsHelper = Echo.TagsServerHelper.Helper;
using TagStore = Echo.TagsFile.TagsFile;

namespace Echo.Tests
{
    public class TagsTests
    {
        private const string WallID = "5a0f8c1e-0000-4000-8000-000000000001";
        private const string MorningID = "5a0f8c1e-0000-4000-8000-000000000101";

        [Fact]
        public void TaggedEntitiesAreFoundFlushedAndReadBack()
        {
            Clean();
            ServerOptions options = Broker.Options();
            using (var repository = TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            {
                AddTagsResponse added = Broker.Wait(requestor.AddTags(new AddTagsRequest(new List<string> { "Lobby", "Stage" })));
                Assert.Equal(new[] { "Lobby", "Stage" }, added.TagList.Select(t => t.Name));
                Assert.True(Associate(requestor, Entity("000948000011", "Lobby")).IsSuccess);

                Assert.Equal("000948000011", Assert.Single(Found(requestor, "Lobby")).ID);

                // What the store's 30 s timer does.
                repository.TagsFile.PerformWriteToFile(false);
                Assert.Equal(new[] { "Lobby", "Stage" }, FileHandle.ReadConfigFile(null, WelrolorPath.TagsFilePath, new List<TagObject>()).Select(t => t.Name));
                var saved = FileHandle.ReadConfigFile(null, WelrolorPath.EntityTagsFilePath, new Dictionary<string, List<TagObject>>());
                Assert.Equal("Lobby", Assert.Single(saved["000948000011"]).Name);

                using (var reread = new TagStore(new NullLogger()))
                {
                    Assert.Equal(new[] { "Lobby", "Stage" }, reread.GetAll().TagList.Select(t => t.Name));
                    Assert.Equal("000948000011", Assert.Single(reread.GetEntitiesByTags(Tags("Lobby")).EntityTagsList).ID);
                    // Stage is on no entity, so no entity has both.
                    Assert.Empty(reread.GetEntitiesByTags(Tags("Lobby", "Stage")).EntityTagsList);
                }
            }
        }

        [Fact]
        public void RenamedTagsShowUnderTheNewNameAndDeletesTouchOnlyWhatIsAsked()
        {
            Clean();
            ServerOptions options = Broker.Options();
            using (var repository = TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            {
                Associate(requestor, Entity("000948000011", "Lobby", "Stage"), Entity("000948000012", "Lobby", "Spare"));
                // Flushes the files and reads them back, as after a restart.
                repository.LoadTagsFile();

                Assert.True(Broker.Wait(requestor.UpdateTag(new UpdateTagRequest(Tag("Stage"), "Studio"))).IsSuccess);
                Assert.Equal("000948000011", Assert.Single(Found(requestor, "Studio")).ID);
                Assert.Empty(Found(requestor, "Stage"));

                Assert.True(Broker.Wait(requestor.RemoveTags(new RemoveTagsRequest("000948000012", EntityTypeEnum.Transmitter, Tags("Lobby")))).IsSuccess);
                Assert.True(Broker.Wait(requestor.DeleteTags(new DeleteTagsRequest(Tags("Spare"), false))).IsSuccess);

                GetAllResponse all = Broker.Wait(requestor.GetAll(new GetAllRequest()));
                Assert.Equal(new[] { "000948000011:Lobby,Studio" }, all.EntityTagsList.Select(e => e.ID + ":" + string.Join(",", e.Tags.Select(t => t.Name))));
                Assert.Equal(new[] { "Lobby", "Studio" }, all.TagList.Select(t => t.Name));
            }
        }

        [Fact]
        public void ALaterChangeKeepsAnEarlierUnsavedChange()
        {
            Clean();
            ServerOptions options = Broker.Options();
            using (var repository = TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            {
                Associate(requestor, Entity("000948000011", "Alpha"));
                Broker.Wait(requestor.AddTags(new AddTagsRequest(new List<string> { "Lonely" })));
                Broker.Wait(requestor.UpdateTag(new UpdateTagRequest(Tag("Lonely"), "Solo")));
                Broker.Wait(requestor.DeleteTags(new DeleteTagsRequest(Tags("Nowhere"), false)));

                repository.TagsFile.PerformWriteToFile(false);
                Assert.Equal(new[] { "Alpha", "Solo" }, FileHandle.ReadConfigFile(null, WelrolorPath.TagsFilePath, new List<TagObject>()).Select(t => t.Name));
                Assert.Equal("Alpha", Assert.Single(FileHandle.ReadConfigFile(null, WelrolorPath.EntityTagsFilePath, new Dictionary<string, List<TagObject>>())["000948000011"]).Name);

                // Deleting an entity's tags on its own is saved too.
                Assert.True(Broker.Wait(requestor.DeleteEntitiesTags(new DeleteEntitiesTagsRequest(new List<string> { "000948000011" }, EntityTypeEnum.Transmitter))).IsSuccess);
                repository.TagsFile.PerformWriteToFile(false);
                Assert.Empty(FileHandle.ReadConfigFile(null, WelrolorPath.EntityTagsFilePath, new Dictionary<string, List<TagObject>>()));
            }
        }

        [Fact]
        public void RequestsAboutUnknownTagsOrEntitiesAnswerWithAnError()
        {
            Clean();
            ServerOptions options = Broker.Options();
            using (TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            {
                Associate(requestor, Entity("000948000011", "Lobby"));

                Response[] answers =
                {
                    Broker.Wait(requestor.UpdateTag(new UpdateTagRequest(Tag("Nowhere"), "Somewhere"))),
                    Broker.Wait(requestor.RemoveTags(new RemoveTagsRequest("000948000099", EntityTypeEnum.Transmitter, Tags("Lobby")))),
                    Broker.Wait(requestor.GetEntitiesByTagHierarchy(new GetEntityByTagHierarchyRequest(Tag("Nowhere")))),
                    // Named by an unknown ID alone.
                    Broker.Wait(requestor.UpdateTag(new UpdateTagRequest(new TagObject { ID = MorningID, Name = null }, "Somewhere")))
                };

                Assert.All(answers, a => Assert.Equal(Response.Statuses.ERROR, a.Status));
                Assert.All(answers, a => Assert.Equal(ResponseError.Errors.RESOURCE_NOT_FOUND, a.Error.Error));
                Assert.Equal("000948000011", Assert.Single(Found(requestor, "Lobby")).ID);
            }
        }

        [Fact]
        public void TagsNestUnderParentsButNeverUnderThemselves()
        {
            Clean();
            ServerOptions options = Broker.Options();
            using (TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            {
                Associate(requestor, Entity("000948000011", "Studio"), Entity("000948000012", "Lobby"));
                // A new parent named among its own children, an existing parent given its own parent, and a tag made its own child.
                Assert.True(Broker.Wait(requestor.AddTagParentWithChildren(new AddTagParentWithChildrenRequest(Tag("Building"), Tags("Floor", "Building")))).IsSuccess);
                Assert.True(Broker.Wait(requestor.AddTagParentWithChildren(new AddTagParentWithChildrenRequest(Tag("Floor"), Tags("Studio", "Building")))).IsSuccess);
                Assert.True(Broker.Wait(requestor.AddTagParentWithChildren(new AddTagParentWithChildrenRequest(Tag("Studio"), Tags("Studio")))).IsSuccess);

                List<TagObject> tags = Broker.Wait(requestor.GetAll(new GetAllRequest())).TagList;
                Assert.Equal(new[] { "Building:", "Floor:Building", "Lobby:", "Studio:Floor" }, tags.Select(t => t.Name + ":" + tags.FirstOrDefault(p => p.ID == t.ParentID)?.Name).OrderBy(s => s));
                Assert.Equal("000948000011", Assert.Single(Broker.Wait(requestor.GetEntitiesByTagHierarchy(new GetEntityByTagHierarchyRequest(Tag("Building")))).EntityTagsList).ID);
            }
        }

        [Fact]
        public void SystemTagsFollowTheConfigurationAndAreFannedOut()
        {
            Clean();
            Directory.CreateDirectory(WelrolorPath.ApplicationDirectory);
            File.WriteAllText(Path.Combine(WelrolorPath.ApplicationDirectory, "echo.data.bin"), "BFEBFBFF000906EA");
            Local.CreateGlobalPasswordFile();
            ServerOptions options = Broker.Options();
            var devices = new Dictionary<string, DeviceObject> { { "000948000011", Device("000948000011", "Camera A") } };
            string wall = "{\"ID\":\"" + WallID + "\",\"Name\":\"Wall\",\"Rows\":1,\"Columns\":1,\"Devices\":[{\"DeviceID\":\"000948000011\",\"Row\":0,\"Column\":0}]}";
            var morning = new DisplayArrayLayoutObject(new System.Guid(MorningID), "Morning", WallID, WallID,
                new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>());

            using (TagsHelper.ResolveTagRepository(options))
            using (var requestor = TagsHelper.ResolveTagsRequestor(options))
            using (var configuration = ConfigurationHelper.ResolveConfigurationListenerNullLogger(options))
            using (var sender = ConfigurationHelper.ResolveConfigurationSenderNullLogger(options))
            using (var client = TagsHelper.ResolveTagsSyncClient(options))
            {
                configuration.OnGetAllDevicesRequestEvent += (s, e) => configuration.SendResponse(new GetAllDevicesResponse(true, null, devices.Values.ToList()), e.ReplyTo, e.CorrelationID);
                configuration.OnGetDevicesByIDRequestEvent += (s, e) => configuration.SendResponse(
                    new GetDevicesByIDResponse(true, null, devices.Values.Where(d => e.ID.Contains(d.DeviceID)).ToList()), e.ReplyTo, e.CorrelationID);
                configuration.OnGetAllDisplayArraysRequestEvent += (s, e) => configuration.SendResponse(
                    new GetAllDisplayArraysResponse(true, null, new List<DisplayArrayConfigurationObject> { JsonConvert.DeserializeObject<DisplayArrayConfigurationObject>(wall) }), e.ReplyTo, e.CorrelationID);
                configuration.OnGetAllLayoutsRequestEvent += (s, e) => configuration.SendResponse(new GetAllLayoutsResponse(true, null, new List<DisplayArrayLayoutObject> { morning }), e.ReplyTo, e.CorrelationID);
                var seen = new List<string>();
                client.TagsAddedEvent += (s, e) => { lock (seen) seen.Add("added:" + string.Join(",", e.TagsResponse.TagList.Select(t => t.Name))); };
                client.TagsUpdatedEvent += (s, e) => { lock (seen) seen.Add("updated"); };
                client.TagsDeletedEvent += (s, e) => { lock (seen) seen.Add("deleted"); };

                using (TagsHelper.ResolveTagsSync(options))
                {
                    Assert.Equal(new[] { "000948000011:Camera A", WallID + ":Wall,Camera A", MorningID + ":Morning" }, EntityTags(requestor));
                    Assert.All(Broker.Wait(requestor.GetAll(new GetAllRequest())).TagList, t => Assert.True(t.SystemGenerated));

                    devices["000948000013"] = Device("000948000013", "Camera C");
                    sender.SendDeviceAddedFanout(new DeviceAdded(true, null, "000948000013"));
                    Broker.WaitFor(() => { lock (seen) return seen.Count == 2; });
                    Assert.Contains("000948000013:Camera C", EntityTags(requestor));

                    devices["000948000011"] = Device("000948000011", "Camera Z");
                    sender.SendDeviceUpdatedFanout(new DeviceUpdated(true, null, "test", "000948000011"));
                    Broker.WaitFor(() => { lock (seen) return seen.Count == 5; });
                    Assert.Contains("000948000011:Camera Z", EntityTags(requestor));

                    devices.Remove("000948000013");
                    sender.SendDeviceDeletedFanout(new DeviceDeleted(true, null, new List<DeletedDeviceObject> { new DeletedDeviceObject("000948000013", string.Empty) }));
                    Broker.WaitFor(() => { lock (seen) return seen.Count == 6; });
                    Assert.Equal(new[] { "000948000011:Camera Z", WallID + ":Wall,Camera A", MorningID + ":Morning" }, EntityTags(requestor));
                    Assert.DoesNotContain("Camera C", Broker.Wait(requestor.GetAll(new GetAllRequest())).TagList.Select(t => t.Name));
                    Assert.Equal(new[] { "updated", "added:Camera C", "deleted", "updated", "added:Camera Z", "deleted" }, seen);

                    sender.SendLayoutDeletedFanout(new LayoutDeleted(true, null, new List<string> { MorningID }));
                    Broker.WaitFor(() => { lock (seen) return seen.Count == 7; });
                    Assert.Equal("deleted", seen.Last());
                    Assert.Equal(new[] { "000948000011:Camera Z", WallID + ":Wall,Camera A" }, EntityTags(requestor));
                }
            }
        }

        private static void Clean()
        {
            foreach (string path in new[] { WelrolorPath.TagsFilePath, WelrolorPath.EntityTagsFilePath })
            {
                File.Delete(path);
                File.Delete(path + ".backup");
            }
        }

        private static TagObject Tag(string name) => new TagObject { Name = name };

        private static List<TagObject> Tags(params string[] names) => names.Select(Tag).ToList();

        private static EntityTagsObject Entity(string id, params string[] tags) => new EntityTagsObject(id, Tags(tags));

        private static DeviceObject Device(string id, string name) => JsonConvert.DeserializeObject<DeviceObject>("{\"DeviceID\":\"" + id + "\",\"Identity\":{\"IsTransmitter\":true}," +
            "\"Configuration\":{\"DeviceName\":\"" + name + "\"},\"Status\":{\"IsActive\":true},\"Streams\":[{\"Type\":\"HDMI\"}],\"Subscriptions\":[{\"Type\":\"HDMI\"}]}");

        private static AssociateEntitiesWithTagsResponse Associate(TagsRequestor requestor, params EntityTagsObject[] entities) =>
            Broker.Wait(requestor.AssociateEntitiesWithTags(new AssociateEntitiesWithTagsRequest(entities.ToList(), EntityTypeEnum.Transmitter)));

        private static List<EntityTagsObject> Found(TagsRequestor requestor, string tag) =>
            Broker.Wait(requestor.GetEntitiesByTags(new GetEntitiesByTagsRequest(Tags(tag)))).EntityTagsList;

        /// <summary>
        /// Every tagged entity as "ID:tag,tag".
        /// </summary>
        private static IEnumerable<string> EntityTags(TagsRequestor requestor) =>
            Broker.Wait(requestor.GetAll(new GetAllRequest())).EntityTagsList.Select(e => e.ID + ":" + string.Join(",", e.Tags.Select(t => t.Name)));
    }
}
