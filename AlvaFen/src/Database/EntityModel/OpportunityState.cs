namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// State of an opportunity as kept in the cache (TORLEVIACACHE.OPPORTUNITY_STATE).
	/// </summary>
	public enum OpportunityState
	{
		Current = 0,
		/// <summary>
		/// Archived before reaching the last stage.
		/// </summary>
		Arcwon = 1,
		/// <summary>
		/// In the last stage.
		/// </summary>
		Won = 2
	}
}
