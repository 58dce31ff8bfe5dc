namespace ScratchOperatingSoftware
{
    /// <summary>
    /// What an operation's worker thread is started with: the window to report to and the
    /// operation's numbers, in the order that each handler reads them.
    /// </summary>
    public struct ThreadParams
    {
        public Primary control;
        public double[] Data;
    }
}
