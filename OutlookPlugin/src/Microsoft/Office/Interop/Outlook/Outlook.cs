/*
 * Declares the part of the Outlook object model this add-in calls through COM: address entries,
 * attachments, item properties and the delegate types for application, explorer, folder and
 * inspector events. Each interface member carries the DispId and marshalling that Outlook expects,
 * so calls go straight to the matching COM member. Strings are marshalled as BSTR. Objects passed
 * by value, such as collection indexes and optional arguments, are marshalled as VARIANT. The
 * TypeIdentifier GUIDs tie each embedded type to the Outlook type library, so these declarations
 * stand in for a full interop assembly.
 */
namespace Microsoft.Office.Interop.Outlook
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.CompilerServices;
  using Microsoft.Office.Core;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;

  [Guid("0006304B-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
  public interface AddressEntry
  {
    /// <summary>
    /// Address and Type are read-write, and the getter and setter share one DispId, as COM property
    /// get/put pairs do.
    /// </summary>
    string Address { [DispId(0x3003)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    string Type { [DispId(0x3002)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3002)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    /// <summary>
    /// Each method returns an interface pointer marshalled as a COM interface, and this returns the
    /// entry as a contact item.
    /// </summary>
    [DispId(0xfaf0)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ContactItem GetContact();
    [DispId(0xfaf1)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ExchangeUser GetExchangeUser();
  }

  /// <summary>
  /// Handler signature for the event raised when an attachment context menu is shown; both
  /// arguments arrive as COM interface pointers.
  /// </summary>
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_AttachmentContextMenuDisplayEventHandler")]
public delegate void ApplicationEvents_11_AttachmentContextMenuDisplayEventHandler([In, MarshalAs(UnmanagedType.Interface)] CommandBar CommandBar, [In, MarshalAs(UnmanagedType.Interface)] AttachmentSelection Attachments);

  [TypeIdentifier, Guid("00063007-0000-0000-C000-000000000046"), ComImport]
  public interface Attachment
  {
    string FileName { [DispId(0x3704)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(0x68)]
    void SaveAsFile([In, MarshalAs(UnmanagedType.BStr)] string Path);
  }

  /// <summary>
  /// Deriving from IEnumerable lets callers enumerate attachments with foreach through the COM
  /// enumerator.
  /// </summary>
  [Guid("0006303C-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
  public interface Attachments : IEnumerable
  {
    int Count { [DispId(80)] get; }
    /// <summary>
    /// The index is an object marshalled as VARIANT, so a number or a name can be passed; Outlook
    /// collections count from 1, so the first attachment is at index 1. DispId 0 makes this the
    /// collection's default member.
    /// </summary>
    Attachment this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  /// <summary>
  /// The folder switch and selection change handlers take no arguments, so a handler must read the
  /// current folder or selection from the explorer itself.
  /// </summary>
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_FolderSwitchEventHandler")]
public delegate void ExplorerEvents_10_FolderSwitchEventHandler();

  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_SelectionChangeEventHandler")]
public delegate void ExplorerEvents_10_SelectionChangeEventHandler();

  /// <summary>
  /// Handlers for new explorers, added folders and new inspectors each receive the newly created
  /// object as a COM interface.
  /// </summary>
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler")]
public delegate void ExplorersEvents_NewExplorerEventHandler([In, MarshalAs(UnmanagedType.Interface)] Explorer Explorer);

  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.FoldersEvents_FolderAddEventHandler")]
public delegate void FoldersEvents_FolderAddEventHandler([In, MarshalAs(UnmanagedType.Interface)] MAPIFolder Folder);

  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.InspectorsEvents_NewInspectorEventHandler")]
public delegate void InspectorsEvents_NewInspectorEventHandler([In, MarshalAs(UnmanagedType.Interface)] Inspector Inspector);

  [TypeIdentifier, ComImport, Guid("000630A8-0000-0000-C000-000000000046")]
  public interface ItemProperties : IEnumerable
  {
    ItemProperty this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    /// <summary>
    /// The two trailing parameters are optional VARIANTs, so C# callers may leave them out and COM
    /// receives them as missing arguments.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [DispId(0x66)]
    ItemProperty Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] OlUserPropertyType Type, [MarshalAs(UnmanagedType.Struct), In, Optional] object AddToFolderFields, [In, Optional, MarshalAs(UnmanagedType.Struct)] object DisplayFormat);
  }
}
