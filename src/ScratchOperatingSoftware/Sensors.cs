/*
 * Sensor identifiers numbered consecutively from zero, covering load, position, non-contact and
 * index readings.
 */
namespace ScratchOperatingSoftware
{
	public enum Sensors
	{
        XLoad = 0x0000,
        ZLoad = 0x0001,
        XPosition = 0x0002,
        ZPosition = 0x0003,
        ZNonContact = 0x0004,
        ZPositionIndex = 0x0005,
        ZNCPositionIndex = 0x0006,
	}
}
