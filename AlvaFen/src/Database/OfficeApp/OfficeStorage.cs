/*
 * Declares an empty class whose only constructor takes no arguments and does nothing.
 */
namespace AlvaFen.Database.OfficeApp
{
	public class OfficeStorage
	{
		public OfficeStorage()
		{
		}
	}
}
