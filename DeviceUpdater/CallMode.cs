namespace DeviceUpdater
{
    /// <summary>
    /// How the program was started: with no argument (the window), with a .dup package, or with
    /// /dump and a file name.
    /// </summary>
    public enum CallMode
    {
        Normal,
        Dup,
        Dump
    }
}
