// Stand-in for the desktop CRM application, run as its own program:
//   mono Desktop.exe --user NAME [--user-id N] [--pipeline NAME]...
// signs NAME in, creates a pipeline database for each --pipeline, publishes the token and serves
// the lock pipe until stdin closes or Ctrl-C in a terminal; the line "ping" pings the client
// holding the lock.
// On the way out the token and the databases it created are removed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using AlvaFen.Database.Torlevia;
using AlvaFen.Utils;

namespace Desktop
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string user = null;
            int userId = 1;
            var pipelineNames = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--user": user = args[i + 1]; break;
                    case "--user-id": if (!int.TryParse(args[i + 1], out userId)) return usage(); break;
                    case "--pipeline": pipelineNames.Add(args[i + 1]); break;
                    default: return usage();
                }
            }
            if (user == null || args.Length % 2 != 0)
                return usage();

            var created = new List<string>();
            using (var desktop = new DesktopApplication(user, userId))
            {
                foreach (string name in pipelineNames)
                {
                    string dbGuid = desktop.CreatePipeline(name);
                    created.Add(dbGuid);
                    Console.WriteLine("pipeline {0}: {1} (expired, trial)", name, TorleviaConnectionControler.GetDBFilePath(dbGuid));
                }
                desktop.Start();
                Console.WriteLine("user {0} (id {1}) signed in, token: {2}", user, userId, DesktopApplication.TokenPath);
                Console.WriteLine("serving pipe {0}; stdin: \"ping\" pings the lock holder, end of input or Ctrl-C stops", TorleviaPipeLock.PipeName);

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                var input = new Thread(() =>
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        if (line.Trim() != "ping")
                            continue;
                        Guid? holder = desktop.LockHolder;
                        Console.WriteLine(holder == null ? "nobody holds the lock" : String.Format("ping {0}: {1}", holder, desktop.PingClient(holder.Value)));
                    }
                    stop.Set();
                });
                input.IsBackground = true;
                input.Start();
                stop.WaitOne();
            }
            foreach (string dbGuid in created)
                File.Delete(TorleviaConnectionControler.GetDBFilePath(dbGuid));
            Console.WriteLine("stopped");
            return 0;
        }

        private static int usage()
        {
            Console.Error.WriteLine("usage: Desktop.exe --user NAME [--user-id N] [--pipeline NAME]...");
            return 2;
        }
    }
}
