/*
 * Exposes a tag store over a message bus. The constructor builds a RabbitHandler, loads a TagsFile
 * and then registers one handler per request type. Each handler follows the same path: it turns
 * the incoming TransportMessage into its typed request and passes the request's fields to a
 * private wrapper. The wrapper forwards them to the matching TagsFile method, and the handler
 * sends the typed response back together with the original message. All request work runs against
 * the single TagsFile held in the public field, which is built with the handler's tracer. Disposal
 * releases the handler and then the file.
 */
using Echo.Messages.Tags;
using Echo.Messages.Tags.Requests;
using Echo.Messages.Tags.Responses;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Echo.Tags
{
    public class TagRepository : IDisposable
    {
        #region Public Members

        /// <summary>
        /// Shared by every request handler. LoadTagsFile replaces it and Dispose sets it to null,
        /// so it holds an instance only between construction and disposal.
        /// </summary>
        public TagsFile.TagsFile TagsFile;     
       
        public bool Debug;

        #endregion

        #region Private Members

        /// <summary>
        /// Built once in the constructor and used for subscribing, reading requests, sending
        /// responses and supplying the tracer that TagsFile is built with.
        /// </summary>
        private RabbitHandler _rabbitHandler;       
       
        #endregion

        #region Constructors

        /// <summary>
        /// The order of the three steps matters. LoadTagsFile reads _rabbitHandler.Tracer, so the
        /// handler must exist first. Every subscribed handler dereferences TagsFile, so subscribing
        /// comes last. GetType().Name gives the runtime class name: here "TagRepository", but a
        /// subclass would pass its own name.
        /// </summary>
        public TagRepository(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // ## Setup rabbit handler
            _rabbitHandler = new RabbitHandler(
                    this.GetType().Name,
                    tracer,
                    messageProcessor,
                    messageSerializerDeserializer
            );

            LoadTagsFile();
            SubscribeToRequests();            
        }               

        #endregion

        #region Public Functions

        public void LoadTagsFile()
        {
            // LoadTagsFile can be called again after construction to reload. The old instance is
            // disposed and cleared before a new one is created, so this method never leaves two
            // live instances behind.
            if (TagsFile != null)
            {
                TagsFile.Dispose();
                TagsFile = null;
            }

            // The new instance receives only the handler's tracer, so whatever data it holds comes
            // from its own constructor.
            TagsFile = new TagsFile.TagsFile(_rabbitHandler.Tracer);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Subscribe to event Requests (from other services)
        /// </summary>
        private void SubscribeToRequests()
        {           
            // Each subscription is keyed by Type.ToString(), which is the namespace-qualified type
            // name; for example, class Foo in namespace A.B gives "A.B.Foo". Renaming or moving a
            // request class changes the key, so senders must use the same type.
            _rabbitHandler.Subscribe(typeof(AssociateEntitiesWithTagsRequest).ToString(), OnAssociateEntitiesWithTagsRequest);
            _rabbitHandler.Subscribe(typeof(DeleteEntitiesTagsRequest).ToString(), OnDeleteEntitiesTagsRequest);
            _rabbitHandler.Subscribe(typeof(GetAllRequest).ToString(), OnGetAllRequest);
            // GetEntityTagsRequest is routed to OnGetEntitiesByIDsRequest. Handler names don't
            // always match request names, so find a handler by the type listed here.
            _rabbitHandler.Subscribe(typeof(GetEntityTagsRequest).ToString(), OnGetEntitiesByIDsRequest);
            _rabbitHandler.Subscribe(typeof(GetEntitiesByTagsRequest).ToString(), OnGetEntitiesByTagsRequest);
            _rabbitHandler.Subscribe(typeof(GetByEntitiesAndTagsRequest).ToString(), OnGetByEntitiesAndTagsRequest);
            // Likewise, GetEntityByTagHierarchyRequest goes to OnGetEntitiesByTagHierarchyRequest.
            _rabbitHandler.Subscribe(typeof(GetEntityByTagHierarchyRequest).ToString(), OnGetEntitiesByTagHierarchyRequest);
            _rabbitHandler.Subscribe(typeof(RemoveTagsRequest).ToString(), OnRemoveTagsRequest);
            _rabbitHandler.Subscribe(typeof(AddTagsRequest).ToString(), OnAddTagsRequest);
            _rabbitHandler.Subscribe(typeof(AddTagParentWithChildrenRequest).ToString(), OnAddTagParentWithChildrenRequest);
            _rabbitHandler.Subscribe(typeof(GetTagHierarchyRequest).ToString(), OnGetTagHierarchyRequest);
            _rabbitHandler.Subscribe(typeof(UpdateTagRequest).ToString(), OnUpdateTagRequest);
            _rabbitHandler.Subscribe(typeof(OrphanChildTagsRequest).ToString(), OnOrphanChildTagsRequest);
            _rabbitHandler.Subscribe(typeof(RemoveParentRequest).ToString(), OnRemoveParentRequest);
            _rabbitHandler.Subscribe(typeof(SyncSystemTagsRequest).ToString(), OnSyncSystemTagsRequest);
            _rabbitHandler.Subscribe(typeof(DeleteSystemTagsRequest).ToString(), OnDeleteSystemTagsRequest);
            // There are seventeen subscriptions. A new request type needs a line here as well as a
            // handler; without the line, messages of that type reach no method in this class.
            _rabbitHandler.Subscribe(typeof(DeleteTagsRequest).ToString(), OnDeleteTagsRequest);
        }


        /// <summary>
        /// Every handler follows this shape. The type argument to OnRequestResponse must match the
        /// subscribed request type, and the type argument to SendResponse must match what the
        /// wrapper returns. The original tm is passed back in with the response.
        /// </summary>
        private void OnAssociateEntitiesWithTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<AssociateEntitiesWithTagsRequest>(tm);
            var response = this.AssociateEntitiesWithTags(request.EntityTagsList, request.EntityType);
            _rabbitHandler.SendResponse<AssociateEntitiesWithTagsResponse>(response, tm);
        }

        private void OnDeleteEntitiesTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<DeleteEntitiesTagsRequest>(tm);
            var response = this.DeleteEntities(request.EntityIDList, request.EntityType);
            _rabbitHandler.SendResponse<DeleteEntitiesTagsResponse>(response, tm);
        }

        private void OnGetAllRequest(TransportMessage tm)
        {
            // GetAll needs nothing from the request, so the typed result is dropped and only the
            // conversion call is kept.
            _rabbitHandler.OnRequestResponse<GetAllRequest>(tm);

            var response = this.GetAll();
            _rabbitHandler.SendResponse<GetAllResponse>(response, tm);
        }

        private void OnGetEntitiesByIDsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetEntityTagsRequest>(tm);
            // The request's EntityIDList ends up in TagsFile.GetEntitiesByIDs through the
            // differently named wrapper GetEntityByID.
            var response = this.GetEntityByID(request.EntityIDList);
            _rabbitHandler.SendResponse<GetEntityTagsResponse>(response, tm);
        }
        private void OnGetEntitiesByTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetEntitiesByTagsRequest>(tm);
            var response = this.GetEntitiesByTags(request.TagList);
            _rabbitHandler.SendResponse<GetEntitiesByTagsResponse>(response, tm);
        }

        private void OnGetByEntitiesAndTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetByEntitiesAndTagsRequest>(tm);
            // Both lists go to TagsFile together. How an empty list on either side narrows the
            // result is decided there.
            var response = this.GetByEntitiesAndTags(request.EntityIDList, request.TagList);
            _rabbitHandler.SendResponse<GetByEntitiesAndTagsResponse>(response, tm);
        }

        private void OnRemoveTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<RemoveTagsRequest>(tm);
            // Unlike the other list operations, this one takes a single EntityID with a list of
            // tags.
            var response = this.RemoveTags(request.EntityID, request.TagList, request.EntityType);
            _rabbitHandler.SendResponse<RemoveTagsResponse>(response, tm);
        }

        private void OnGetEntitiesByTagHierarchyRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetEntityByTagHierarchyRequest>(tm);
            // NumLevels is passed through unchecked. What zero or a negative value does is decided
            // by TagsFile.GetEntitiesByTagHierarchy.
            var response = this.GetEntitiesByTagHierarchy(request.Tag, request.NumLevels);
            _rabbitHandler.SendResponse<GetEntitiesByTagHierarchyResponse>(response, tm);
        }

        private void OnAddTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<AddTagsRequest>(tm);
            var response = this.AddTags(request.NameList);
            _rabbitHandler.SendResponse<AddTagsResponse>(response, tm);
        }

        private void OnAddTagParentWithChildrenRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<AddTagParentWithChildrenRequest>(tm);
            // The parent and its child list are forwarded as received; nothing here checks that
            // they are distinct.
            var response = this.AddTagParentWithChildren(request.ParentTag, request.ChildTagList);
            _rabbitHandler.SendResponse<AddTagParentWithChildrenResponse>(response, tm);
        }

        private void OnGetTagHierarchyRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetTagHierarchyRequest>(tm);
            var response = this.GetTagHierarchy(request.Tag);
            _rabbitHandler.SendResponse<GetTagHierarchyResponse>(response, tm);
        }

        private void OnUpdateTagRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<UpdateTagRequest>(tm);
            var response = this.UpdateTag(request.Tag, request.Name);
            _rabbitHandler.SendResponse<UpdateTagResponse>(response, tm);
        }

        private void OnOrphanChildTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<OrphanChildTagsRequest>(tm);
            var response = this.OrphanChildTags(request.TagList);
            _rabbitHandler.SendResponse<OrphanChildTagsResponse>(response, tm);
        }

        private void OnRemoveParentRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<RemoveParentRequest>(tm);
            var response = this.RemoveParent(request.ParentTag);
            _rabbitHandler.SendResponse<RemoveParentResponse>(response, tm);
        }

        private void OnSyncSystemTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SyncSystemTagsRequest>(tm);
            var response = this.SyncSystemTags(request.EntityTagsList, request.EntityType);
            _rabbitHandler.SendResponse<SyncSystemTagsResponse>(response, tm);
        }

        private void OnDeleteSystemTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<DeleteSystemTagsRequest>(tm);
            var response = this.DeleteSystemTags(request.EntityIDList, request.EntityType);
            _rabbitHandler.SendResponse<DeleteSystemTagsResponse>(response, tm);
        }

        private void OnDeleteTagsRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<DeleteTagsRequest>(tm);
            // SystemRequest is forwarded unchanged as the boolean second argument of
            // TagsFile.DeleteTags.
            var response = this.DeleteTags(request.TagList, request.SystemRequest);
            _rabbitHandler.SendResponse<DeleteTagsResponse>(response, tm);
        }
                   
        /// <summary>
        /// The wrappers below add no logic. Each returns the TagsFile result as is, so empty lists,
        /// nulls and duplicates are handled entirely by TagsFile. Once TagsFile is null after
        /// Dispose, any of these calls throws a NullReferenceException.
        /// </summary>
        private AssociateEntitiesWithTagsResponse AssociateEntitiesWithTags(List<EntityTagsObject> entityTagList, Messages.Enums.EntityTypeEnum entityType)
        {
            return this.TagsFile.AssociateEntitiesWithTags(entityTagList, entityType);
        }    
        
        private DeleteEntitiesTagsResponse DeleteEntities(List<string> entityIDList, Messages.Enums.EntityTypeEnum entityType)
        {
            return this.TagsFile.DeleteEntities(entityIDList, entityType);
        }
        
        private GetAllResponse GetAll()
        {
            return this.TagsFile.GetAll();
        }        

        /// <summary>
        /// The wrapper's name differs from the TagsFile method it calls, GetEntitiesByIDs.
        /// </summary>
        private GetEntityTagsResponse GetEntityByID(List<string> entityIDList)
        {
            return this.TagsFile.GetEntitiesByIDs(entityIDList);
        }
        
        private GetEntitiesByTagsResponse GetEntitiesByTags(List<TagObject> tagList)
        {
            return this.TagsFile.GetEntitiesByTags(tagList);
        }

        private GetByEntitiesAndTagsResponse GetByEntitiesAndTags(List<string> entityIDList, List<TagObject> tagList)
        {
            return this.TagsFile.GetByEntitiesAndTags(entityIDList, tagList);
        }

        private GetEntitiesByTagHierarchyResponse GetEntitiesByTagHierarchy(TagObject tag, int numLevels)
        {
            return this.TagsFile.GetEntitiesByTagHierarchy(tag, numLevels);
        }
        
        private RemoveTagsResponse RemoveTags(string entityID, List<TagObject> tagList, Messages.Enums.EntityTypeEnum entityType)
        {
            return this.TagsFile.RemoveTags(entityID, tagList, entityType);
        }

        private AddTagsResponse AddTags(List<string> tagNameList)
        {
            return this.TagsFile.AddTags(tagNameList);
        }

        private AddTagParentWithChildrenResponse AddTagParentWithChildren(TagObject parentTag, List<TagObject> childTagList)
        {
            return this.TagsFile.AddTagParentWithChildren(parentTag, childTagList);
        }        

        private GetTagHierarchyResponse GetTagHierarchy(TagObject tag)
        {
            return this.TagsFile.GetTagHierarchy(tag);
        }        

        private UpdateTagResponse UpdateTag(TagObject tag, string newTagName)
        {
            return this.TagsFile.UpdateTag(tag, newTagName);
        }

        private OrphanChildTagsResponse OrphanChildTags(List<TagObject> tagList)
        {
            return this.TagsFile.OrphanChildTags(tagList);
        }

        private RemoveParentResponse RemoveParent(TagObject parentTag)
        {
            return this.TagsFile.RemoveParent(parentTag);
        }

        private SyncSystemTagsResponse SyncSystemTags(List<EntityTagsObject> entityTagsList, Messages.Enums.EntityTypeEnum entityType)
        {
            return this.TagsFile.SyncSystemTags(entityTagsList, entityType);
        }

        private DeleteSystemTagsResponse DeleteSystemTags(List<string> entityIDList, Messages.Enums.EntityTypeEnum entityType)
        {
            return this.TagsFile.DeleteSystemTags(entityIDList, entityType);
        }

        private DeleteTagsResponse DeleteTags(List<TagObject> tagList, bool systemRequest)
        {
            // The flag reaches TagsFile exactly as it arrived in the request.
            return this.TagsFile.DeleteTags(tagList, systemRequest);
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Makes cleanup run at most once, whether it is reached through Dispose or the finalizer.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed members are touched only on an explicit Dispose call. When the finalizer
                // runs they may already have been finalized, so they are left alone.
                if (disposing)
                {
                    if(_rabbitHandler != null)
                    {
                        // The handler is released before TagsFile. Each field is set to null so
                        // that later reads see nothing left to release.
                        _rabbitHandler.Dispose();
                        _rabbitHandler = null;
                    }

                    if(TagsFile != null)
                    {
                        TagsFile.Dispose();
                        TagsFile = null;
                    }
                }

                // The flag is set even when disposing is false, so a later Dispose call after
                // finalization does nothing.
                disposedValue = true;
            }
        }
        
        /// <summary>
        /// Runs only if Dispose was never called. It passes false, so only the flag is set.
        /// </summary>
        ~TagRepository()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }
        
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Cleanup has already run, so the finalizer is suppressed and Dispose(false) is not
            // called again.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
