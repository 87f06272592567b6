/*
 * Fixed settings: a product family number and the allowed add-in and Office version strings.
 */
namespace AlvaFen
{
    class Config
    {
		public static int TargetProductFamily
		{
			get { return 12;  }
		}

		/// <summary>
		/// Each read builds a new array, so a caller that changes it does not affect later reads.
		/// </summary>
		public static string[] AddinAlowedVersions
		{
			get
			{
				return new string[] { "2.3.0", "2.4.0", "6.0.0" };
			}
		}

		public static string[] OfficeAlowedVersions
		{
			get
			{
				return new string[] { "15", "14", "-14"};
			}
		}
    }
}
