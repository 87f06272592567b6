namespace OutlookPlugin.Export
{
    /// <summary>
    /// The kind of message shown in the desktop application's pane movie.
    /// </summary>
    public enum torleviaMiniMessageType
    {
        OK
    }
}
