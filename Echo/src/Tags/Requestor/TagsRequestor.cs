using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.Tags.EventArgs;
using Echo.Messages.Tags.Requests;
using Echo.Messages.Tags.Responses;
using Echo.Tracing;
using Echo.Utilities;
using System;

using System.Threading.Tasks;

namespace Echo.Tags.Requestor
{
    /// <summary>
    /// Wraps each tag request in a broker round trip through one RabbitHandler and raises change
    /// events once a reply arrives. Query methods raise no events; only the mutating ones do.
    /// </summary>
    public class TagsRequestor : IDisposable
    {
        #region Events

        /// <summary>
        /// These events are raised from task continuations, so handlers run on a thread-pool thread
        /// and not on the caller's thread. Handlers must marshal any UI work themselves.
        /// </summary>
        public event EventHandler<TagsAddedEventArgs> TagsAddedEvent;
        public event EventHandler<TagsUpdatedEventArgs> TagsUpdatedEvent;
        public event EventHandler<TagsDeletedEventArgs> TagsDeletedEvent;
        public event EventHandler<TagsNameUpdatedEventArgs> TagsNameUpdatedEvent;


        #endregion

        #region Private Variables

        /// <summary>
        /// Rabbit Handler
        /// </summary>
        private RabbitHandler _rabbitHandler;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the Requestor
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="messageProcessor"></param>
        /// <param name="messageSerializerDeserializer"></param>
        public TagsRequestor(ITracer tracer,
                            IMessageProcessor messageProcessor,
                            IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // The handler is named after the runtime type, so a subclass gets its own name here.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }
        #endregion

        #region Methods
        #region Async
        /// <summary>
        /// Associates Entity or Entities with tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AssociateEntitiesWithTagsResponse</returns>
        public Task<AssociateEntitiesWithTagsResponse> AssociateEntitiesWithTags(AssociateEntitiesWithTagsRequest request)
        {
            // The continuation is attached to the same task that is returned. Awaiting callers may
            // therefore resume before or after the events fire; no ordering between the two is
            // guaranteed.
            var task = _rabbitHandler.DoRequestAsync<AssociateEntitiesWithTagsRequest, AssociateEntitiesWithTagsResponse>(request);
            // If the request faults, reading result.Result throws inside the continuation. That
            // exception stays in the continuation task, which nobody observes, so no event is
            // raised and the caller sees only the original fault.
            task.ContinueWith(result => {
                // The updated event always fires for an association. The added event fires
                // afterwards, and only when the reply reports that new tags were created.
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
                if (result.Result.TagsAdded)
                {
                    TagsAddedEvent?.Invoke(this, new TagsAddedEventArgs(result.Result));
                }
            });

            return task;
        }
        /// <summary>
        /// Deletes and Entity or Entities tag.  Does not delete tag itself.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>DeleteEntitiesTagsResponse</returns>
        public Task<DeleteEntitiesTagsResponse> DeleteEntitiesTags(DeleteEntitiesTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<DeleteEntitiesTagsRequest, DeleteEntitiesTagsResponse>(request);
            task.ContinueWith(result =>
            {
                // The deleted event reports removed entity-tag links; the tags themselves are
                // kept.
                TagsDeletedEvent?.Invoke(this, new TagsDeletedEventArgs(result.Result));
            });

            return task;
        }
        /// <summary>
        /// Gets All tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetAllResponse</returns>
        public Task<GetAllResponse> GetAll(GetAllRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetAllRequest, GetAllResponse>(request);
        }
        /// <summary>
        /// Request Entity Tags by Entity IDs
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntityTagsResponse</returns>
        public Task<GetEntityTagsResponse> GetEntitiesByIDs(GetEntityTagsRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetEntityTagsRequest, GetEntityTagsResponse>(request);
        }
        /// <summary>
        /// Request all entities that contain any of the tag names in the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntitiesByTagsResponse</returns>
        public Task<GetEntitiesByTagsResponse> GetEntitiesByTags(GetEntitiesByTagsRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetEntitiesByTagsRequest, GetEntitiesByTagsResponse>(request);
        }
        /// <summary>
        /// Request all tags for all entity ids in the request.  The returned tags has the filter tags applied
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetByEntitiesAndTagsResponse</returns>
        public Task<GetByEntitiesAndTagsResponse> GetByEntitiesAndTags(GetByEntitiesAndTagsRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetByEntitiesAndTagsRequest, GetByEntitiesAndTagsResponse>(request);
        }
        /// <summary>
        /// Request to remove all of the filter tags from all of the entities.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>RemoveTagsResponse</returns>
        public Task<RemoveTagsResponse> RemoveTags(RemoveTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<RemoveTagsRequest, RemoveTagsResponse>(request);
            task.ContinueWith(result =>
            {
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
            });

            return task;
        }
        /// <summary>
        /// Retruns Entity Ids and tag Names after building tag heirarchy
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntitiesByTagHierarchyResponse</returns>
        public Task<GetEntitiesByTagHierarchyResponse> GetEntitiesByTagHierarchy(GetEntityByTagHierarchyRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetEntityByTagHierarchyRequest, GetEntitiesByTagHierarchyResponse>(request);
        }
        /// <summary>
        /// Add a tag filter to all of the entities in the entity list
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AddTagsResponse</returns>
        public Task<AddTagsResponse> AddTags(AddTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<AddTagsRequest, AddTagsResponse>(request);
            task.ContinueWith(result =>
            {
                // The added event fires for every AddTags reply, without checking any flag on the
                // response.
                TagsAddedEvent?.Invoke(this, new TagsAddedEventArgs(result.Result));
            });

            return task;
        }
        /// <summary>
        /// Add a Tag Parent to the childen with Ids list in the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AddTagParentWithChildrenResponse</returns>
        public Task<AddTagParentWithChildrenResponse> AddTagParentWithChildren(AddTagParentWithChildrenRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<AddTagParentWithChildrenRequest, AddTagParentWithChildrenResponse>(request);
            task.ContinueWith(result =>
            {
                // Here the added event fires before the updated event, which is the reverse of the
                // order in AssociateEntitiesWithTags. Subscribers that handle both events should
                // not depend on the order.
                if (result.Result.TagsAdded)
                {
                    TagsAddedEvent?.Invoke(this, new TagsAddedEventArgs(result.Result));
                }
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
            });

            return task;
        }
        /// <summary>
        /// Requests the tag hierarchy
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetTagHierarchyResponse</returns>
        public Task<GetTagHierarchyResponse> GetTagHierarchy(GetTagHierarchyRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetTagHierarchyRequest, GetTagHierarchyResponse>(request);
        }
        /// <summary>
        /// Update a tags data
        /// </summary>
        /// <param name="request"></param>
        /// <returns>UpdateTagResponse</returns>
        public Task<UpdateTagResponse> UpdateTag(UpdateTagRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<UpdateTagRequest, UpdateTagResponse>(request);
            task.ContinueWith(result =>
            {
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
                // The rename event is built from the request rather than the reply. The previous
                // name is request.Tag.Name and the new name is request.Name. It is raised even if
                // the server made no change, and it reads request.Tag after the reply, so that
                // object must not be changed before then.
                TagsNameUpdatedEvent?.Invoke(this, new TagsNameUpdatedEventArgs(new UpdateTagNameResponse()
                {
                    PreviousName = request.Tag.Name,
                    NewName = request.Name
                }));
            });

            return task;
        }
        /// <summary>
        /// Orphans Child Tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>OrphanChildTagsResponse</returns>
        public Task<OrphanChildTagsResponse> OrphanChildTags(OrphanChildTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<OrphanChildTagsRequest, OrphanChildTagsResponse>(request);
            task.ContinueWith(result =>
            {
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
            });

            return task;
        }
        /// <summary>
        /// Removes a Parent from the child tag
        /// </summary>
        /// <param name="request"></param>
        /// <returns>RemoveParentResponse</returns>
        public Task<RemoveParentResponse> RemoveParent(RemoveParentRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<RemoveParentRequest, RemoveParentResponse>(request);
            task.ContinueWith(result =>
            {
                TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
            });

            return task;
        }

        public Task<SyncSystemTagsResponse> SyncSystemTags(SyncSystemTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<SyncSystemTagsRequest, SyncSystemTagsResponse>(request);
            task.ContinueWith(result =>
            {
                // The event chosen depends on the request's SyncType, not on the reply. Any
                // SyncType value other than Add, Delete or Update raises no event.
                switch (request.SyncType)
                {
                    case SyncSystemTagsRequest.SyncTypeEnum.ADD:
                        TagsAddedEvent?.Invoke(this, new TagsAddedEventArgs(result.Result));
                        break;
                    case SyncSystemTagsRequest.SyncTypeEnum.DELETE:
                        TagsDeletedEvent?.Invoke(this, new TagsDeletedEventArgs(result.Result));
                        break;
                    case SyncSystemTagsRequest.SyncTypeEnum.UPDATE:
                        TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
                        break;
                }

            });

            return task;
        }

        public Task<DeleteSystemTagsResponse> DeleteSystemTags(DeleteSystemTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<DeleteSystemTagsRequest, DeleteSystemTagsResponse>(request);
            task.ContinueWith(result =>
            {
                TagsDeletedEvent?.Invoke(this, new TagsDeletedEventArgs(result.Result));
            });

            return task;
        }

        /// <summary>
        /// Deletes a tag from the repository 
        /// </summary>
        public Task<DeleteTagsResponse> DeleteTags(DeleteTagsRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<DeleteTagsRequest, DeleteTagsResponse>(request);

            task.ContinueWith(result =>
            {
                // The deleted event always fires first. The updated event follows only when the
                // reply says that other tags changed as a side effect.
                TagsDeletedEvent?.Invoke(this, new TagsDeletedEventArgs(result.Result));

                if (result.Result.TagsUpdated)
                {
                    TagsUpdatedEvent?.Invoke(this, new TagsUpdatedEventArgs(result.Result));
                }
            });

            return task;
        }
        #endregion

        #region Sync Methods

        /// <summary>
        /// Associates Entity or Entities with tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AssociateEntitiesWithTagsResponse</returns>
        public AssociateEntitiesWithTagsResponse AssociateEntitiesWithTagsSync(AssociateEntitiesWithTagsRequest request)
        {
            // Blocks on Result, so a failure surfaces as an AggregateException rather than the
            // inner exception. Calling any of these Sync methods on a thread with a
            // single-threaded synchronization context can deadlock if the handler needs that
            // thread.
            var task = AssociateEntitiesWithTags(request);
            return task.Result;
        }
        /// <summary>
        /// Deletes and Entity or Entities tag.  Does not delete tag itself.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>DeleteEntitiesTagsResponse</returns>
        public DeleteEntitiesTagsResponse DeleteEntitiesTagsSync(DeleteEntitiesTagsRequest request)
        {
            var task = DeleteEntitiesTags(request);

            return task.Result;
        }
        /// <summary>
        /// Gets All tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetAllResponse</returns>
        public GetAllResponse GetAllSync(GetAllRequest request)
        {
            var task = GetAll(request);
            return task.Result;
        }
        /// <summary>
        /// Request Entity Tags by Entity IDs
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntityTagsResponse</returns>
        public GetEntityTagsResponse GetEntitiesByIDsSync(GetEntityTagsRequest request)
        {
            var task = GetEntitiesByIDs(request);
            return task.Result;
        }
        /// <summary>
        /// Request all entities that contain any of the tag names in the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntitiesByTagsResponse</returns>
        public GetEntitiesByTagsResponse GetEntitiesByTagsSync(GetEntitiesByTagsRequest request)
        {
            var task = GetEntitiesByTags(request);
            return task.Result;
        }
        /// <summary>
        /// Request all tags for all entity ids in the request.  The returned tags has the filter tags applied
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetByEntitiesAndTagsResponse</returns>
        public GetByEntitiesAndTagsResponse GetByEntitiesAndTagsSync(GetByEntitiesAndTagsRequest request)
        {
            var task = GetByEntitiesAndTags(request);
            return task.Result;
        }
        /// <summary>
        /// Request to remove all of the filter tags from all of the entities.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>RemoveTagsResponse</returns>
        public RemoveTagsResponse RemoveTagsSync(RemoveTagsRequest request)
        {
            var task = RemoveTags(request);
            return task.Result;
        }
        /// <summary>
        /// Retruns Entity Ids and tag Names after building tag heirarchy
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetEntitiesByTagHierarchyResponse</returns>
        public GetEntitiesByTagHierarchyResponse GetEntitiesByTagHierarchySync(GetEntityByTagHierarchyRequest request)
        {
            var task = GetEntitiesByTagHierarchy(request);

            return task.Result;
        }
        /// <summary>
        /// Add a tag filter to all of the entities in the entity list
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AddTagsResponse</returns>
        public AddTagsResponse AddTagsSync(AddTagsRequest request)
        {
            var task = AddTags(request);
            return task.Result;
        }
        /// <summary>
        /// Add a Tag Parent to the childen with Ids list in the request
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AddTagParentWithChildrenResponse</returns>
        public AddTagParentWithChildrenResponse AddTagParentWithChildrenSync(AddTagParentWithChildrenRequest request)
        {
            var task = AddTagParentWithChildren(request);

            return task.Result;
        }
        /// <summary>
        /// Requests the tag hierarchy
        /// </summary>
        /// <param name="request"></param>
        /// <returns>GetTagHierarchyResponse</returns>
        public GetTagHierarchyResponse GetTagHierarchySync(GetTagHierarchyRequest request)
        {
            var task = GetTagHierarchy(request);

            return task.Result;
        }
        /// <summary>
        /// Update a tags data
        /// </summary>
        /// <param name="request"></param>
        /// <returns>UpdateTagResponse</returns>
        public UpdateTagResponse UpdateTagSync(UpdateTagRequest request)
        {
            var task = UpdateTag(request);

            return task.Result;
        }
        /// <summary>
        /// Orphans Child Tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>OrphanChildTagsResponse</returns>
        public OrphanChildTagsResponse OrphanChildTagsSync(OrphanChildTagsRequest request)
        {
            var task = OrphanChildTags(request);

            return task.Result;
        }
        /// <summary>
        /// Removes a Parent from the child tag
        /// </summary>
        /// <param name="request"></param>
        /// <returns>RemoveParentResponse</returns>
        public RemoveParentResponse RemoveParentSync(RemoveParentRequest request)
        {
            var task = RemoveParent(request);

            return task.Result;
        }

        public SyncSystemTagsResponse SyncSystemTagsSync(SyncSystemTagsRequest request)
        {
            var task = SyncSystemTags(request);

            return task.Result;
        }

        /// <summary>
        /// Sync Delete System Tags
        /// </summary>
        /// <param name="request"></param>
        /// <returns>DeleteSystemTagsResponse</returns>
        public DeleteSystemTagsResponse DeleteSystemTagsSync(DeleteSystemTagsRequest request)
        {
            var task = DeleteSystemTags(request);

            return task.Result;
        }

        /// <summary>
        /// Deletes a tag from the repository 
        /// </summary>
        /// <param name="request"></param>
        /// <returns>DeleteTagsResponse</returns>
        public DeleteTagsResponse DeleteTagsSync(DeleteTagsRequest request)
        {
            var task = DeleteTags(request);

            return task.Result;
        }

        #endregion
        #endregion

        #region IDisposable Support

        /// <summary>
        /// IDisposable
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {

            // Disposes the handler only once. On the finalizer path this still calls into the
            // handler, because the disposing flag is ignored. Dispose does not suppress
            // finalization, so the finalizer runs later and finds disposedValue already true.
            if (!disposedValue)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        ~TagsRequestor()
        {
            Dispose(false);
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
