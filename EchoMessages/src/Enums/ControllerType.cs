/*
 * Controller states numbered 0 to 11 without gaps. Hex and decimal literals are mixed, but they
 * continue one sequence.
 */
namespace Echo.Messages.Enums
{
    public enum ControllerType
    {

        NOT_CONFIGURED = 0x0,
        CONFIGURING = 0x01,
        ACTIVE = 0x02,
        REDUNDANT = 0x03,

        RESTARTING = 0x04,
        STARTING = 0x05,
        SHUTTING_DOWN = 0x06,
        STOPPING = 0x07,
        UPDATING = 0x08,

        OFFLINE = 9,
        ERROR = 10,
	VALIDATING = 11

    }
}
