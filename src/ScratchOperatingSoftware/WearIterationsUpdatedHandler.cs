namespace ScratchOperatingSoftware
{
    /// <summary>
    /// Raised from the wear test's thread with the strokes completed so far.
    /// </summary>
    public delegate void WearIterationsUpdatedHandler(int steps_completed);
}
