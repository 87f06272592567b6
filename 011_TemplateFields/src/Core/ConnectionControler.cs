using AlvaFen.Core;
using AlvaFen.Database.Torlevia;

namespace TemplateFields.Core
{
  /// <summary>
  /// Connects the base class access delegates to the pipeline storage the field templates read.
  /// </summary>
  public class ConnectionControler : ConnectionControlerBase
  {
    public ConnectionControler() { }

    /// <summary>
    /// Whether a disconnect rolls back the open transaction.
    /// </summary>
    protected bool Rollback = false;

    public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName)
    {
      // The Office storages are not used by the templates: their access always succeeds.
      OfficeAddinStorageAccess = _accesstoofficeaddinstorage;
      OfficeStorageAccess = _accesstoofficeappstorage;
      TorleviaStorageAccess = _accesstopippelinerstorage;
      OfficeAddinStorageRemoveAccess = _removeaccesstoofficeaddinstorage;
      TorleviaStorageRemoveAccess = _removeaccesstopippelinerstorage;
    }

    /// <summary>
    /// Access succeeds only when a TorleviaStorage was built; it is left in DataSources.PStorage.
    /// </summary>
    private bool _accesstopippelinerstorage()
    {
      DataSources.PStorage = torleviaStorageAccess();
      return DataSources.PStorage != null;
    }
    private bool _accesstoofficeaddinstorage()
    {
      return true;
    }
    private bool _accesstoofficeappstorage()
    {
      return true;
    }
    private bool _removeaccesstopippelinerstorage()
    {
      return connectionControlers.PConnection.AutoDisconnect(Rollback);
    }
    private bool _removeaccesstoofficeaddinstorage()
    {
      return connectionControlers.OAConnection.AutoDisconnect();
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
