/*
 * Reads the host's language code through the dynamic add-in object.
 */
namespace ProjectPlugin
{
    public class LocalContent : AlvaFen.LocalContent
    {
        public static int GetLCID()
        {
            return Globals.ThisAddIn.lcid;
        }
    }
}
