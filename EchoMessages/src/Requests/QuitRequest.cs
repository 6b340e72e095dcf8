/*
 * Quit request that carries no data of its own.
 */
namespace Echo.Messages.Requests
{
    public class QuitRequest
    {
        public QuitRequest()
        {

        }
    }
}
