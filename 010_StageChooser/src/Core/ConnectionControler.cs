using AlvaFen.Core;
using AlvaFen.Database.Torlevia;

namespace StageChooser.Core
{
  /// <summary>
  /// Connects the base class access delegates to the pipeline database the stage chooser saves
  /// to; the Office storages need nothing here.
  /// </summary>
  public class ConnectionControler : ConnectionControlerBase
  {
    public ConnectionControler() { }

    public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName)
    {
      // Both Office storage accesses always succeed and open nothing.
      OfficeAddinStorageAccess = _accesstoofficestorage;
      OfficeStorageAccess = _accesstoofficestorage;
      TorleviaStorageAccess = _accesstopippelinerstorage;
      OfficeAddinStorageRemoveAccess = _accesstoofficestorage;
      TorleviaStorageRemoveAccess = _removeaccesstopippelinerstorage;
    }

    /// <summary>
    /// Access succeeds only when a TorleviaStorage was built; its result is left in
    /// DataSources.PStorage.
    /// </summary>
    private bool _accesstopippelinerstorage()
    {
      DataSources.PStorage = torleviaStorageAccess();
      return DataSources.PStorage != null;
    }
    private bool _accesstoofficestorage()
    {
      return true;
    }
    private bool _removeaccesstopippelinerstorage()
    {
      // Nothing the stage chooser writes is rolled back.
      return connectionControlers.PConnection.AutoDisconnect(false);
    }
    private TorleviaStorage torleviaStorageAccess()
    {
      // A missing database file gives null, so no connection attempt is made.
      if (!connectionControlers.PConnection.DBfileExists)
        return null;
      if (connectionControlers.PConnection.AutoConnect())
        return new TorleviaStorage(connectionControlers.PConnection);
      return null;
    }
  }
}
