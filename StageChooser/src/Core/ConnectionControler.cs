using AlvaFen.Core;

namespace StageChooser.Core
{
  /// <summary>
  /// Keeps the base class's access to the pipeline database the stage chooser saves to; the
  /// Office storages need nothing here.
  /// </summary>
  public class ConnectionControler : ConnectionControlerBase
  {
    public ConnectionControler() { }

    public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName)
    {
      // Both Office storage accesses always succeed and open nothing.
      OfficeAddinStorageAccess = _accesstoofficestorage;
      OfficeStorageAccess = _accesstoofficestorage;
      OfficeAddinStorageRemoveAccess = _accesstoofficestorage;
    }

    private bool _accesstoofficestorage()
    {
      return true;
    }
  }
}
