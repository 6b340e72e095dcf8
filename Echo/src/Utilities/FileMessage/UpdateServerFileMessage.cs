/*
 * Records an update step and an optional message, empty by default; Error is pinned to 999, so its
 * serialized number stays fixed even if steps are added before it. ToString emits the object as
 * JSON.
 */
using Newtonsoft.Json;

namespace Echo.Utilities.FileMessage
{
    public class UpdateServerFileMessage
    {
        public enum Step
        {
            None,
            PerformUpdate,
            CompleteNoUpdate,
            ValidationComplete,
            Error = 999,
        }

        public Step CurrentStep;
        public string Message;

        public UpdateServerFileMessage(Step currentStep, string message = "")
        {
            CurrentStep = currentStep;
            Message = message;
        }
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
