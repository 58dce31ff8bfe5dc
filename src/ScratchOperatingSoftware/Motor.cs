namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The two motors whose screw lead, speed and encoder settings Scratch4Primitive converts with.
    /// </summary>
    public enum Motor
    {
        LateralMotor,
        GeneratorMotor,
    }
}
