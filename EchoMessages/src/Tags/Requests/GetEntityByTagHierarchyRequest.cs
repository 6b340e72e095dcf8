namespace Echo.Messages.Tags.Requests
{
    /// <summary>
    /// Starts from one tag and walks down its children to find tagged entities.
    /// </summary>
    public class GetEntityByTagHierarchyRequest
    {
        public TagObject Tag;
        public int NumLevels; //number of child levels to traverse.   -1 = get all.  0 = get only this tag.   1 = get this tag plus immediate children, etc
 

        /// <summary>
        /// Omitting numLevels gives -1, so by default the whole subtree is traversed.
        /// </summary>
        public GetEntityByTagHierarchyRequest( TagObject tag, int numLevels = -1)
        {
            Tag = tag;
            NumLevels = numLevels;
        }
    }
}
