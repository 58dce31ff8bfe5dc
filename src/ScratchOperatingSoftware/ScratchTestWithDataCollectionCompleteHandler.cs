namespace ScratchOperatingSoftware
{
    /// <summary>
    /// Raised on the main window's thread once a test has ended and its data is captured.
    /// </summary>
    public delegate void ScratchTestWithDataCollectionCompleteHandler();
}
