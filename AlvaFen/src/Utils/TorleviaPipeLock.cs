using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using NLog;

using AlvaFen.Messaging;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Client of the desktop application's lock on its pipeline databases, over the named pipe
    /// PipeName. Each call is one connection that carries one request line and one answer line:
    /// &lt;invoke name="getAccess|removeAccess|ping" returntype="xml"&gt;&lt;arguments&gt;&lt;string&gt;ClientID&lt;/string&gt;&lt;/arguments&gt;&lt;/invoke&gt;
    /// answered by &lt;invoke name="..."&gt;&lt;arguments&gt;&lt;string&gt;ClientID&lt;/string&gt;&lt;true/&gt;&lt;/arguments&gt;&lt;/invoke&gt;
    /// (or &lt;false/&gt;). While this client holds the lock the desktop application can ping it the
    /// same way on the pipe PipeName + "." + ClientID.
    /// </summary>
    public class TorleviaPipeLock
    {
        public const string PipeName = "torlevia.pipelock";

        /// <summary>
        /// How long a call waits for the desktop application's pipe.
        /// </summary>
        private const int ConnectTimeout = 1000;

        private static readonly Encoding encoding = new UTF8Encoding(false);

        private readonly object pingLock = new object();
        private CancellationTokenSource pingListening = null;

        /// <summary>
        /// Identifies this add-in instance to the desktop application.
        /// </summary>
        public Guid ClientID { get; private set; }

        /// <summary>
        /// Raised when the desktop application pings this client.
        /// </summary>
        public event EventHandler<PingEventArgs> OnPing;

        /// <summary>
        /// Raised when the desktop application answers Ping.
        /// </summary>
        public event EventHandler<PingEventArgs> OnPong;

        public TorleviaPipeLock()
        {
            ClientID = Guid.NewGuid();
        }

        /// <summary>
        /// Asks the desktop application for its lock; false when another client holds it or the
        /// application does not answer. Once granted, the application may ping this client.
        /// </summary>
        public bool GetAccess()
        {
            bool granted = call("getAccess");
            if (granted)
                listenForPings();
            return granted;
        }

        public bool RemoveAccess()
        {
            return call("removeAccess");
        }

        /// <summary>
        /// Pings the desktop application; OnPong is raised when it answers.
        /// </summary>
        public void Ping()
        {
            if (call("ping") && OnPong != null)
                OnPong(this, new PingEventArgs());
        }

        /// <summary>
        /// Stops answering the desktop application's pings (until access is granted again).
        /// </summary>
        public void CancelPinging()
        {
            lock (pingLock)
            {
                if (pingListening == null)
                    return;
                pingListening.Cancel();
                pingListening = null;
            }
            // The listener waits for a connection and can not be cancelled otherwise on every
            // platform, so it is woken by connecting to it.
            try
            {
                using (var wake = new NamedPipeClientStream(".", pingPipeName(), PipeDirection.InOut))
                    wake.Connect(ConnectTimeout);
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Warn);
            }
        }

        private string request(string method)
        {
            return String.Format("<invoke name=\"{0}\" returntype=\"xml\"><arguments><string>{1}</string></arguments></invoke>", method, ClientID);
        }

        private string answer(string method, bool result)
        {
            return String.Format("<invoke name=\"{0}\"><arguments><string>{1}</string><{2}/></arguments></invoke>", method, ClientID, result ? "true" : "false");
        }

        /// <summary>
        /// Sends one request to the desktop application; true when it answers the same method with
        /// true. Failures (no application, broken answer) are logged and give false.
        /// </summary>
        private bool call(string method)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    pipe.Connect(ConnectTimeout);
                    var writer = new StreamWriter(pipe, encoding) { AutoFlush = true };
                    var reader = new StreamReader(pipe, encoding);
                    writer.WriteLine(request(method));
                    string response = reader.ReadLine();
                    if (String.IsNullOrEmpty(response))
                        return false;

                    string methodName;
                    bool result;
                    XmlMessage.XmlTorleviaPipeMiniparser(response, out methodName, out result);
                    return result && String.Equals(methodName, method, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(method + ": " + ex.Message, LogLevel.Warn);
                return false;
            }
        }

        private string pingPipeName()
        {
            return PipeName + "." + ClientID;
        }

        private void listenForPings()
        {
            lock (pingLock)
            {
                if (pingListening != null)
                    return;
                var listening = pingListening = new CancellationTokenSource();
                var listener = new Thread(() => pingLoop(listening.Token));
                // A background thread, so a listener left waiting never keeps the host alive.
                listener.IsBackground = true;
                listener.Start();
            }
        }

        /// <summary>
        /// Answers one message of the desktop application: true to ping, false to anything else.
        /// </summary>
        private void answerPing(NamedPipeServerStream connection)
        {
            var reader = new StreamReader(connection, encoding);
            var writer = new StreamWriter(connection, encoding) { AutoFlush = true };
            string message = reader.ReadLine();
            if (String.IsNullOrEmpty(message))
                return;

            string methodName;
            string argument;
            XmlMessage.XmlTorleviaMiniparser(message, out methodName, out argument);
            bool isPing = String.Equals(methodName, "ping", StringComparison.OrdinalIgnoreCase);
            writer.WriteLine(answer(methodName, isPing));
            if (isPing && OnPing != null)
                OnPing(this, new PingEventArgs());
        }

        private NamedPipeServerStream newPingServer()
        {
            return new NamedPipeServerStream(pingPipeName(), PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
        }

        /// <summary>
        /// Answers pings until cancelled. The next server instance is made before the answered
        /// one is closed, so a caller right behind is not refused.
        /// </summary>
        private void pingLoop(CancellationToken cancel)
        {
            NamedPipeServerStream next = null;
            try
            {
                next = newPingServer();
                while (true)
                {
                    var current = next;
                    next = null;
                    using (current)
                    {
                        current.WaitForConnection();
                        if (cancel.IsCancellationRequested)
                            return;
                        next = newPingServer();
                        try
                        {
                            answerPing(current);
                        }
                        catch (Exception ex)
                        {
                            LocalContent.GetLogger().LogIt(ex, LogLevel.Warn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Warn);
            }
            finally
            {
                if (next != null)
                    next.Dispose();
                lock (pingLock)
                {
                    // A listener that failed is forgotten, so the next grant starts a new one.
                    if (pingListening != null && pingListening.Token == cancel)
                        pingListening = null;
                }
            }
        }
    }
}
