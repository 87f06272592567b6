// Stand-in for the Flash player control (an ActiveX control on Windows) in which the Outlook
// host shows the desktop application's pane movie. No movie runs here: the control loads a movie
// file and keeps every function call the container makes into the movie (ExternalInterface XML,
// <invoke name=".."><arguments>..</arguments></invoke>).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FlashPlayer
{
    public class FlashPlayerControl : Control
    {
        /// <summary>
        /// 4 once a movie is loaded completely, 0 before.
        /// </summary>
        public const int Complete = 4;

        private readonly List<string> calls = new List<string>();

        public int ReadyState { get; private set; }

        /// <summary>
        /// The function calls made into the movie, oldest first.
        /// </summary>
        public IList<string> Calls
        {
            get
            {
                lock (calls)
                    return calls.ToList();
            }
        }

        public void LoadMovie(int layer, string url)
        {
            if (!File.Exists(url))
                throw new FileNotFoundException("Movie not found", url);
            ReadyState = Complete;
        }

        /// <summary>
        /// Calls a function of the loaded movie. Without a movie the call fails as the player's
        /// does; the answer of a function that returns nothing is &lt;undefined/&gt;.
        /// </summary>
        public string CallFunction(string request)
        {
            if (ReadyState != Complete)
                throw new COMException("Error HRESULT E_FAIL has been returned from a call to a COM component.", unchecked((int)0x80004005));
            XElement invoke = XElement.Parse(request);
            if (invoke.Name != "invoke" || invoke.Attribute("name") == null)
                throw new COMException("Error HRESULT E_FAIL has been returned from a call to a COM component.", unchecked((int)0x80004005));
            lock (calls)
                calls.Add(request);
            return "<undefined/>";
        }
    }
}
