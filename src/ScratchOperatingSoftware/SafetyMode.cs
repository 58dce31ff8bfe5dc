/*
 * Safety modes with fixed integer values; None is zero, the default value.
 */
namespace ScratchOperatingSoftware
{
	public enum SafetyMode : int
	{
        None = 0,
        Keyboard = 1,
        Enclosure = 2,
	}
}
