using AlvaFen.Addins;

namespace DocumentManager
{
    /// <summary>
    /// What a caller hands to MainWindow(DocManagerSettings): the language, the file to save
    /// (DocumentPack, or else Path), the text the pages search for first, what choosing a record
    /// does, and whether the active database of the token is used without asking.
    /// </summary>
    public class DocManagerSettings
    {
        public int LCID { get; set; }
        public DocumentPackage DocumentPack { get; set; }
        public string Path { get; set; }
        public string SearchText { get; set; }
        public MainWindow.FunctionTargetType FunctionTarget { get; set; }
        public bool UseActiveDB { get; set; }
    }
}
