/*
 * Connects the base controller's storage-access and release delegates to local methods; only the
 * two-argument constructor assigns them. Opening Torlevia storage needs the database file to exist
 * and AutoConnect to succeed, and the resulting storage is kept in DataSources.PStorage. Opening
 * the two Office storages always reports success. Releasing calls AutoDisconnect on the matching
 * connection, and the Torlevia side also passes the Rollback flag.
 */
using AlvaFen.Core;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.Torlevia;

namespace DocumentManager.Core
{
  public class ConnectionControler : ConnectionControlerBase
  {
    /// <summary>
    /// Leaves every access delegate unassigned, unlike the other constructor.
    /// </summary>
    public ConnectionControler() { }

    /// <summary>
    /// внешняя переменная для настройки необходимости отката транзакций 
    /// </summary>
    protected bool Rollback = false;
    /// <summary>
    /// регулировка уровня подробности отдачи сообщений
    /// </summary>
    public VerbosityMode verbosity = VerbosityMode.Ennhanced;    // подробная настройка

    public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName)
    {
      OfficeAddinStorageAccess = _accesstoofficeaddinstorage;
      OfficeStorageAccess = _accesstoofficeappstorage;
      TorleviaStorageAccess = _accesstopippelinerstorage;
      OfficeAddinStorageRemoveAccess = _removeaccesstoofficeaddinstorage;
      TorleviaStorageRemoveAccess = _removeaccesstopippelinerstorage;
    }

    /// <summary>
    /// Access succeeds only when a TorleviaStorage was built; its result is left in
    /// DataSources.PStorage.
    /// </summary>
    private bool _accesstopippelinerstorage()
    {
      DataSources.PStorage = torleviaStorageAccess();
      return DataSources.PStorage != null ? true : false;
    }
    private bool _accesstoofficeaddinstorage()
    {
      bool isok = true;
      return isok;
    }
    private bool _accesstoofficeappstorage()
    {
      bool isok = true;
      return isok;
    }
    private bool _removeaccesstopippelinerstorage()
    {
      // Rollback is passed through, so subclasses that set it control what happens to pending work
      // on disconnect.
      return connectionControlers.PConnection.AutoDisconnect(Rollback);
    }
    private bool _removeaccesstoofficeaddinstorage()
    {
      return connectionControlers.OAConnection.AutoDisconnect();
    }
    private TorleviaStorage torleviaStorageAccess()
    {
      // A missing database file returns null without trying to connect, so the access method above
      // reports false.
      if (!connectionControlers.PConnection.DBfileExists)
        return null;
      if (connectionControlers.PConnection.AutoConnect())
        return new TorleviaStorage(connectionControlers.PConnection);
      return null;
    }
    private OAStorage outlookAddInStorageAccess()
    {
      if (connectionControlers.OAConnection.AutoConnect())
        return new OAStorage(connectionControlers.OAConnection);
      return null;
    }
  }
}
