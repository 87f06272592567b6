namespace TemplateFields.Core
{
  /// <summary>
  /// The field templates reach the pipeline storage as the document manager does: the Office
  /// storages always succeed, the pipeline storage is opened when its database file exists.
  /// </summary>
  public class ConnectionControler : DocumentManager.Core.ConnectionControler
  {
    public ConnectionControler() { }

    public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName) { }
  }
}
