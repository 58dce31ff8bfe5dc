/*
 * Lists the outcomes a controller exchange can report, from plain acknowledgements through command
 * errors, crashes, timeouts and halts.
 */
namespace ScratchOperatingSoftware
{
	public enum ControllerResponse
	{
		ACK,
		NAK,
		CommandComplete,
		CommandInProgress,
		HeadCrash,
		GeneratorCrash,
		LoadLimitExceeded,
		ParseError,
		TimeOut,
		EmergencyHalt,
		Data,
		CommandError,
		TimeOutFinally,
		ShortPacket,
		ApplicationExit,
		EnclosureHalt,
	}
}
