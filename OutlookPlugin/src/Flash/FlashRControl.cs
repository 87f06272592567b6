using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AlvaFen.Messaging;
using FlashPlayer;
using OutlookPlugin.Export;

namespace OutlookPlugin.Flash
{
    /// <summary>
    /// Drives the desktop application's pane movie, which plays in the Flash player the host puts
    /// into its pane container (the add-in object's flashContainer). The movie file ships with the
    /// desktop application. Calls into the movie use the invoke XML of the player's external
    /// interface; the movie's calls out reach PluginInit.TorleviaToOpenCall through the host.
    /// </summary>
    public class FlashRControl
    {
        public const string MovieFileName = "torlevia-mini.swf";

        private readonly dynamic addIn;
        private FlashPlayerControl player;

        public FlashRControl(ref dynamic addIn)
        {
            this.addIn = addIn;
        }

        /// <summary>
        /// Loads the movie into the container's player; false when there is no container, no
        /// player in it or no movie file.
        /// </summary>
        public bool FlashInit()
        {
            Control container = addIn.flashContainer;
            if (container == null)
                return false;
            player = container.Controls.OfType<FlashPlayerControl>().FirstOrDefault();
            string movie = Path.Combine(LocalContent.GetFileHelper().GetPreloaderPath(), MovieFileName);
            if (player == null || !File.Exists(movie))
                return false;
            player.LoadMovie(0, movie);
            return true;
        }

        public bool isReady()
        {
            return player.ReadyState == FlashPlayerControl.Complete;
        }

        /// <summary>
        /// The desktop application pinged this add-in: the movie shows it is connected.
        /// </summary>
        public void locker_OnPing(object sender, PingEventArgs e)
        {
            callMovie("ping", e.configuration);
        }

        /// <summary>
        /// The desktop application answered this add-in's ping.
        /// </summary>
        public void locker_OnPong(object sender, PingEventArgs e)
        {
            callMovie("pong", e.configuration);
        }

        public void SendMessage(string title, string text, torleviaMiniMessageType messageType)
        {
            callMovie("showMessage", title, text, messageType.ToString());
        }

        private void callMovie(string functionName, params string[] arguments)
        {
            string request = new XElement("invoke",
                new XAttribute("name", functionName),
                new XAttribute("returntype", "xml"),
                new XElement("arguments", arguments.Select(x => new XElement("string", x ?? string.Empty)))).ToString(SaveOptions.DisableFormatting);
            // Messages come from worker threads as well; the player is called on its own thread.
            if (player.InvokeRequired)
                player.Invoke(new MethodInvoker(() => player.CallFunction(request)));
            else
                player.CallFunction(request);
        }
    }
}
