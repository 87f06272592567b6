namespace AlvaFen.Enums
{
    /// <summary>
    /// Values of UPTIME_ADDRESSBOOK.TYPE.
    /// </summary>
    public enum TorleviaContactType
    {
        Contact = 0,
        Account = 1
    }
}
