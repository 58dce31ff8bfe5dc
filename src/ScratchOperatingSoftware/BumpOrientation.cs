namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The direction in which a load limit trips: High at or above the limit, Low at or below it.
    /// </summary>
    public enum BumpOrientation
    {
        High,
        Low,
    }
}
