/*
 * Single-bit masks that name switch inputs, so values can be combined.
 */
namespace ScratchOperatingSoftware
{
	public enum LimitSwitch
	{
		HeadLeft = 0x1,
		HeadRight = 0x2,

		GeneratorHigh = 0x4,
		GeneratorLow = 0x8,

		Puncture = 0x10,

		MachineOn = 0x20,
		/// <summary>
		/// Uses the same bit as MachineOn, so the two names compare equal.
		/// </summary>
		Interlock = 0x20,

		DIO7 = 0x40,
		DIO8 = 0x80
	}
}
