// Stand-in for the desktop CRM application (the process "torlevia"), the host that the add-ins
// talk to: it holds the pipeline databases in its local store folder, publishes the signed-in
// user's token there and grants its lock over the named pipe. It is not a CRM: a pipeline
// database is made from PipelineSchema.sql and holds only who the user is and the user's rights.
// Every pipeline is reported expired and trial until a test's own call to SetLicence says
// otherwise.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml.Linq;

using AlvaFen;
using AlvaFen.Database.Torlevia;
using AlvaFen.Messaging;
using AlvaFen.Utils;

namespace Desktop
{
    public class DesktopApplication : IDisposable
    {
        private class Pipeline
        {
            public string DbGuid;
            public string DisplayName;
            public bool Expired = true;
            public bool IsTrial = true;
            public DateTime Expires;
        }

        private const int ConnectTimeout = 1000;
        private static readonly Encoding encoding = new UTF8Encoding(false);

        private readonly object state = new object();
        private readonly List<Pipeline> pipelines = new List<Pipeline>();
        private readonly string userName;
        private readonly int userId;
        private string lastOpenedDbGuid;
        private Guid? lockHolder;
        private Thread server;
        private volatile bool stopping;

        /// <summary>
        /// The application with userName signed in; userId is the user's client ID in the
        /// pipeline databases.
        /// </summary>
        public DesktopApplication(string userName, int userId = 1)
        {
            this.userName = userName;
            this.userId = userId;
        }

        public static string LocalStorePath
        {
            get { return LocalContent.GetFileHelper().GetLocalStorePath(); }
        }

        public static string TokenPath
        {
            get { return Path.Combine(LocalStorePath, TokenManager.TokenFileName); }
        }

        /// <summary>
        /// The client that holds the lock, if any.
        /// </summary>
        public Guid? LockHolder
        {
            get { lock (state) return lockHolder; }
        }

        /// <summary>
        /// Makes a new pipeline database from PipelineSchema.sql (beside this assembly), records
        /// the user in it and lists it in the token; returns its dbGuid.
        /// </summary>
        public string CreatePipeline(string displayName)
        {
            string dbGuid = Guid.NewGuid().ToString();
            LocalContent.GetFileHelper().CreateDir(LocalStorePath);
            string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DesktopApplication).Assembly.Location), "PipelineSchema.sql"));
            using (var connection = new SQLiteConnection("Data Source=\"" + TorleviaConnectionControler.GetDBFilePath(dbGuid) + "\""))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = new SQLiteCommand(schema, connection, transaction))
                        command.ExecuteNonQuery();
                    recordUser(connection, transaction, dbGuid);
                    transaction.Commit();
                }
            }
            lock (state)
            {
                pipelines.Add(new Pipeline { DbGuid = dbGuid, DisplayName = displayName, Expires = DateTime.UtcNow });
                lastOpenedDbGuid = dbGuid;
            }
            writeToken();
            return dbGuid;
        }

        private void recordUser(SQLiteConnection connection, SQLiteTransaction transaction, string dbGuid)
        {
            // Dates are Julian day numbers, as in the schema.
            execute(connection, transaction,
                "INSERT INTO UPTIME_LOCAL_SETTINGS (ID, NAME, VALUE, OWNER_ID, CREATED, MODIFIED) VALUES (@id, 'currentDatabaseId', @value, @owner, julianday('now'), julianday('now'))",
                new SQLiteParameter("@id", Guid.NewGuid().ToString()), new SQLiteParameter("@value", dbGuid),
                new SQLiteParameter("@owner", userId));
            execute(connection, transaction,
                "INSERT INTO UPTIME_SETTINGS (NAME, VALUE, CREATED, MODIFIED) VALUES ('ce_client_id', @value, julianday('now'), julianday('now'))",
                new SQLiteParameter("@value", userId.ToString()));
            // The user owns the pipeline: every right at its highest level (2, read and write).
            string rightsId = Guid.NewGuid().ToString();
            execute(connection, transaction,
                "INSERT INTO MASTER_RIGHTS (ID, UPTIME_CLIENT_ID, ACCESS_ACCOUNTS_AND_CONTACTS, ACCESS_PRIVATE_ACCOUNTS_AND_CONTACTS, ACCESS_DOCUMENTS_EXT, ACCESS_PUBLIC_OPPTYS) VALUES (@id, @client, 2, 2, 2, 2)",
                new SQLiteParameter("@id", rightsId), new SQLiteParameter("@client", userId.ToString()));
            execute(connection, transaction,
                "INSERT INTO UPTIME_CLIENTS (ID, FIRSTNAME, LASTNAME, EMAIL, MASTER_RIGHT_ID, IS_DELETED, CREATED, MODIFIED) VALUES (@id, @name, '', '', @rights, 0, julianday('now'), julianday('now'))",
                new SQLiteParameter("@id", userId), new SQLiteParameter("@name", userName), new SQLiteParameter("@rights", rightsId));
        }

        private static void execute(SQLiteConnection connection, SQLiteTransaction transaction, string sql, params SQLiteParameter[] parameters)
        {
            using (var command = new SQLiteCommand(sql, connection, transaction))
            {
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The licence state of a pipeline, for tests: only this call makes a pipeline unexpired
        /// or not trial.
        /// </summary>
        public void SetLicence(string dbGuid, bool expired, bool isTrial, DateTime expires)
        {
            lock (state)
            {
                Pipeline pipeline = pipelines.Single(x => x.DbGuid == dbGuid);
                pipeline.Expired = expired;
                pipeline.IsTrial = isTrial;
                pipeline.Expires = expires;
            }
            writeToken();
        }

        /// <summary>
        /// Publishes the token: the user, valid for a day from now, with every pipeline this
        /// application holds; dbFileExists is read from the file system now.
        /// </summary>
        private void writeToken()
        {
            Token token;
            lock (state)
            {
                token = new Token
                {
                    expires = DateTime.UtcNow.AddDays(1),
                    lastOpenedDbGuid = lastOpenedDbGuid,
                    expired = false,
                    productFamily = LocalContent.TargetProductFamily,
                    userProfile = new UserProfile { firstname = userName, user_id = userId },
                    teamPipelines = pipelines.Select(x => new TeamPipeline
                    {
                        displayName = x.DisplayName,
                        isTrial = x.IsTrial,
                        dbGuid = x.DbGuid,
                        expired = x.Expired,
                        dbFileExists = File.Exists(TorleviaConnectionControler.GetDBFilePath(x.DbGuid)),
                        expires = x.Expires,
                    }).ToList(),
                };
            }
            LocalContent.GetFileHelper().CreateDir(LocalStorePath);
            File.WriteAllText(TokenPath, new JavaScriptSerializer().Serialize(token), encoding);
        }

        /// <summary>
        /// Publishes the token and starts serving the lock pipe.
        /// </summary>
        public void Start()
        {
            writeToken();
            stopping = false;
            server = new Thread(serve);
            server.IsBackground = true;
            server.Start();
        }

        /// <summary>
        /// Stops the pipe and signs the user out (removes the token); the databases stay.
        /// </summary>
        public void Dispose()
        {
            if (server != null)
            {
                stopping = true;
                // A waiting pipe server can not be cancelled on every platform, so it is woken by
                // connecting to it.
                try
                {
                    using (var wake = new NamedPipeClientStream(".", TorleviaPipeLock.PipeName, PipeDirection.InOut))
                        wake.Connect(ConnectTimeout);
                }
                catch (TimeoutException)
                {
                }
                server.Join(ConnectTimeout);
                server = null;
            }
            if (File.Exists(TokenPath))
                File.Delete(TokenPath);
        }

        /// <summary>
        /// Pings an add-in client that holds (or held) the lock; true when it answers.
        /// </summary>
        public bool PingClient(Guid clientId)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", TorleviaPipeLock.PipeName + "." + clientId, PipeDirection.InOut))
                {
                    pipe.Connect(ConnectTimeout);
                    var writer = new StreamWriter(pipe, encoding) { AutoFlush = true };
                    var reader = new StreamReader(pipe, encoding);
                    writer.WriteLine(String.Format("<invoke name=\"ping\" returntype=\"xml\"><arguments><string>{0}</string></arguments></invoke>", clientId));
                    string answer = reader.ReadLine();
                    if (String.IsNullOrEmpty(answer))
                        return false;
                    string methodName;
                    bool result;
                    XmlMessage.XmlTorleviaPipeMiniparser(answer, out methodName, out result);
                    return result && methodName == "ping";
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ping " + clientId + ": " + ex.Message);
                return false;
            }
        }

        private NamedPipeServerStream newServer()
        {
            return new NamedPipeServerStream(TorleviaPipeLock.PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
        }

        /// <summary>
        /// One request per connection, answered in turn. The next server instance is made before
        /// the answered one is closed, so a client right behind is not refused.
        /// </summary>
        private void serve()
        {
            NamedPipeServerStream next = newServer();
            try
            {
                while (true)
                {
                    var current = next;
                    next = null;
                    using (current)
                    {
                        current.WaitForConnection();
                        if (stopping)
                            return;
                        next = newServer();
                        try
                        {
                            answer(current);
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("pipe: " + ex.Message);
                        }
                    }
                }
            }
            finally
            {
                if (next != null)
                    next.Dispose();
            }
        }

        private void answer(NamedPipeServerStream connection)
        {
            var reader = new StreamReader(connection, encoding);
            var writer = new StreamWriter(connection, encoding) { AutoFlush = true };
            string request = reader.ReadLine();
            if (String.IsNullOrEmpty(request))
                return;

            XElement invoke = XDocument.Parse(request).Root;
            string method = (string)invoke.Attribute("name");
            string client = (string)invoke.Element("arguments").Element("string");
            Guid clientId;
            bool result = Guid.TryParse(client, out clientId) && handle(method, clientId);
            writer.WriteLine(String.Format("<invoke name=\"{0}\"><arguments><string>{1}</string><{2}/></arguments></invoke>", method, client, result ? "true" : "false"));
        }

        /// <summary>
        /// The lock goes to one client at a time: getAccess is granted when it is free or already
        /// the caller's, removeAccess frees it unless another client holds it.
        /// </summary>
        private bool handle(string method, Guid clientId)
        {
            lock (state)
            {
                switch (method)
                {
                    case "getAccess":
                        if (lockHolder != null && lockHolder != clientId)
                            return false;
                        lockHolder = clientId;
                        return true;
                    case "removeAccess":
                        if (lockHolder != null && lockHolder != clientId)
                            return false;
                        lockHolder = null;
                        return true;
                    case "ping":
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
