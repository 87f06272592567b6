/*
 * Keeps the add-in object untyped and reaches Visio's application through it, null until set.
 */
using Microsoft.Office.Interop.Visio;

namespace VisioPlugin
{
	public class Globals{
		public static dynamic ThisAddIn;
		public static Application application {
			get {
				if (ThisAddIn != null) {
					return (Application) ThisAddIn.application;
				}
				return null;
			}
		}
	}
}
