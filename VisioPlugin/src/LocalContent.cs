/*
 * Reads the host language code from the add-in object stored in Globals.
 */
using Microsoft.Office.Interop.Visio;

namespace VisioPlugin
{
	public class LocalContent : AlvaFen.LocalContent{
		public static int GetLCID(){
			return Globals.ThisAddIn.lcid;
		}
	}
}
