/*
 * Union takes another IUnionable and returns void, so any result lands in object state.
 */
namespace Echo.Messages.Icron.Responses
{
    public interface IUnionable
    {
        void Union(IUnionable u);
    }
}
