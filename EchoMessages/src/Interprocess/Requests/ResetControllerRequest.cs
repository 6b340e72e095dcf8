/*
 * Two independent flags, ResetRedundantController and KeepInitialSettings, set only by the
 * constructor. All four true/false combinations are accepted.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class ResetControllerRequest
    {

        public bool ResetRedundantController;
        public bool KeepInitialSettings;

        public ResetControllerRequest(bool resetRedundantController, bool keepInitialSettings)
        {
            ResetRedundantController = resetRedundantController;
            KeepInitialSettings = keepInitialSettings;
        }

    }
}
