/*
 * Declares the Office ribbon and custom task pane COM types this add-in uses. The three interfaces
 * read a ribbon control's Id, return custom UI markup for a ribbon ID through GetCustomUI, and
 * refresh the ribbon with Invalidate. The two enumerations give task pane dock positions and
 * docking restrictions. TypeIdentifier marks these as embedded interop types, which the runtime
 * matches to the Office type library by GUID, or by scope GUID and type name.
 */
namespace Microsoft.Office.Core
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.Versioning;

  [ComImport, TypeIdentifier, Guid("000C0395-0000-0000-C000-000000000046")]
  public interface IRibbonControl
  {
    string Id { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }
  }

  [TypeIdentifier, ComImport, Guid("000C0396-0000-0000-C000-000000000046")]
  public interface IRibbonExtensibility
  {
    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(1)]
    string GetCustomUI([In, MarshalAs(UnmanagedType.BStr)] string RibbonID);
  }

  [TypeIdentifier, Guid("000C03A7-0000-0000-C000-000000000046"), ComImport]
  public interface IRibbonUI
  {
    [DispId(1)]
    void Invalidate();
  }

  [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPosition")]
public enum MsoCTPDockPosition
  {
    /// <summary>
    /// The explicit values must equal the numeric values of the COM enumeration, since only the
    /// number crosses the COM boundary.
    /// </summary>
    msoCTPDockPositionLeft = 0,
    msoCTPDockPositionTop = 1,
    msoCTPDockPositionRight = 2,
    msoCTPDockPositionBottom = 3,
    msoCTPDockPositionFloating = 4
  }

  [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPositionRestrict")]
public enum MsoCTPDockPositionRestrict
  {
    /// <summary>
    /// Like the dock positions, these constants are passed to Office as plain integers, so their
    /// values cannot be renumbered.
    /// </summary>
    msoCTPDockPositionRestrictNone = 0,
    msoCTPDockPositionRestrictNoChange = 1,
    msoCTPDockPositionRestrictNoHorizontal = 2,
    msoCTPDockPositionRestrictNoVertical = 3
  }
}
