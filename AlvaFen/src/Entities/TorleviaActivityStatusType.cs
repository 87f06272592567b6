namespace AlvaFen.Enums
{
    /// <summary>
    /// Values of MESSAGE_STATUS.STATUS, a user's own state of a task or appointment.
    /// </summary>
    public enum TorleviaActivityStatusType
    {
        /// <summary>
        /// The user no longer follows the message; the sync treats it as deleted for that user.
        /// </summary>
        NotFollow = 2
    }
}
