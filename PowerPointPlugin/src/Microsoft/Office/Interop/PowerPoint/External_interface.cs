/*
 * Declares local COM interop types for PowerPoint, matched to the host's own types by GUID and
 * name: the handler type for window activation, which receives the presentation and its window,
 * and the presentations collection, which exposes only its count.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_WindowActivateEventHandler")]
    public delegate void EApplication_WindowActivateEventHandler(
        [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Presentation Pres,
        [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] DocumentWindow Wn);

    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.GuidAttribute("91493462-5A91-11CF-8700-00AA0060263B")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    public interface Presentations : Collection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Read through dispatch ID 11; the Ribbon compares it with zero to tell whether any
        /// presentation is open.
        /// </summary>
        int Count { [System.Runtime.InteropServices.DispIdAttribute(11)]get; }
    }
}
