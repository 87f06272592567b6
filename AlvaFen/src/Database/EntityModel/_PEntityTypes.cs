namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Entity types of the mappings (MAPPINGS.ENTITY_TYPE) as the Outlook side reads them back.
	/// The values are those OAStorage.EntityType stores: contacts are saved as 0 and accounts as
	/// 1, tasks as 3 and appointments as 4.
	/// </summary>
	public enum _PEntityTypes
	{
		/// <summary>
		/// An account's mapping; its Outlook item is written one way only and not read back.
		/// </summary>
		AddressBook = 1,
		/// <summary>
		/// A contact's mapping.
		/// </summary>
		SysUser = 0,
		Appointment = 4,
		Task = 3
	}
}
