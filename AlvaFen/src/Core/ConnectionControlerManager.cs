using System;
using System.Collections.Generic;
using System.Linq;
using AlvaFen.Utils;
using System.Diagnostics;
using System.Data.Linq;
using System.Data.SQLite;
using NLog;

namespace AlvaFen.Core
{
    /// <summary>
    /// This class take care about ConnectionControler manipulation.
    /// The class is keeping every ConnectionControler in one list, write methods to filling the list,
    /// access the list, synchronize the list and data access.    
    /// </summary>
    /// <typeparam name="T">Type of Database implementation</typeparam>
    public class ConnectionControlerManager<T> where T : ConnectionControlerBase, new()
    {
        //this property determine when to stop looking for a new pipeline database and close ConnectionControler manager
        public Func<bool> StopConditionOnAccess;
        public Exception RaisedException { get; set; }
        public Token token { get; set; }

        public bool NoPopUps = true;

        private readonly List<T> connectioncontrolers;
        private readonly Stopwatch TokenAge = new Stopwatch();
        /// <summary>
        /// Static in a generic class, so it is one lock for all managers with the same T. Monitor
        /// locks are re-entrant, so the nested calls through BeFreshAndClean and WrappToAccess do
        /// not deadlock.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Default constructor
        /// </summary>
        public ConnectionControlerManager()
        {
            connectioncontrolers = new List<T>();
            // By default, any token failure closes and drops every controller.
            StopConditionOnAccess = () => { return true; };
            TokenAge = new Stopwatch();
        }

        /// <summary>
        /// Constructor with custom StopCondition delegate
        /// </summary>
        /// <param name="stopConditionOnAccess"></param>
        public ConnectionControlerManager(Func<bool> stopConditionOnAccess)
        {
            connectioncontrolers = new List<T>();
            StopConditionOnAccess = stopConditionOnAccess;
            TokenAge = new Stopwatch();
        }

        /// <summary>
        /// This function will get a new Token if the token is older than 5000 ms.
        /// </summary>
        private void refreshToken()
        {
            if (TokenAge.IsRunning == false || TokenAge.ElapsedMilliseconds >= 5000 || token == null)
            {
                token = null;
                token = (new TokenManager()).GetToken();
                if (TokenAge.IsRunning == false) { TokenAge.Start(); }
                else { TokenAge.Restart(); }
            }
        }

        /// <summary>
        /// This function will refresh token if it is make sense and reset all links to databases.
        /// Databases has been given just a temp statement as ConnectionSring, because ClientID;Access was not confirmed at the moment.
        /// </summary>
        /// <returns></returns>
        public Token GetToken()
        {
            // Cleared first, so null is returned when access is refused or the fetch fails.
            token = null;
            WrappToAccess(() =>
            {
                refreshToken();
                return;
            }, () => { return; });
            return token;
        }

        /// <summary>
        /// Decorator for method that will be WrappedToAccess.
        /// This Decorator is taking care about locks and unlocks primarily.
        /// Decorator is taking care about some common mistakes and better feedback throw LogMan to find an error in code.
        /// </summary>
        /// <param name="mainAction"></param>
        /// <param name="OnException"></param>
        /// <returns></returns>
        public bool WrappToAccess(Action mainAction, Action OnException)
        {
            lock (locker)
            {
                bool result;
                try
                {
                    if ((result = LocalContent.GetTorleviaAccess().AccessAttempt()))
                    {
                        mainAction.Invoke();
                    }
                    else
                    {
                        if (false == NoPopUps)
                        {
                            LocalContent.GetPopups().ShowMessageTorleviaIsBusy();
                        }
                    }
                    RaisedException = null;
                    return result;
                }
                catch (Exception exception)
                {
                    RaisedException = exception;
                    OnException.Invoke();
                    // For all three token failures the token is dropped, so the next refreshToken
                    // fetches a new one whatever its age.
                    if (exception is EmptyToken)
                    {
                        if (StopConditionOnAccess.Invoke())
                        {
                            CloseAll();
                            connectioncontrolers.Clear();
                        }
                        token = null;
                        LocalContent.GetLogger().LogIt(exception, LogLevel.Error);
                        if (false == NoPopUps)
                        { LocalContent.GetPopups().ShowMessageTorleviaIsBusy(); }
                        return false;
                    }
                    if (exception is TokenExpired)
                    {
                        if (StopConditionOnAccess.Invoke())
                        {
                            CloseAll();
                            connectioncontrolers.Clear();
                        }
                        token = null;
                        LocalContent.GetLogger().LogIt(exception, LogLevel.Error);
                        if (false == NoPopUps)
                        { LocalContent.GetPopups().ShowMessageLoginTokenExpired(); }
                        return false;
                    }
                    if (exception is TokenIncompatible)
                    {
                        if (StopConditionOnAccess.Invoke())
                        {
                            CloseAll();
                            connectioncontrolers.Clear();
                        }
                        token = null;
                        LocalContent.GetLogger().LogIt(exception, LogLevel.Fatal);
                        if (false == NoPopUps)
                        { LocalContent.GetPopups().ShowMessageTokenIncompatible(); }
                        return false;
                    }

                    // Any other exception leaves the controller list and token as they are.
                    LocalContent.GetLogger().LogIt(exception, LogLevel.Fatal);
                    if (false == NoPopUps)
                    { LocalContent.GetPopups().ShowMessageTokenError(); }
                    return false;
                }
                finally
                {
                    // Runs on every path so each AccessAttempt is balanced; extra releases are
                    // absorbed by the clamp at zero.
                    LocalContent.GetTorleviaAccess().ReleaseAttempt();
                }
            }
        }

        /// <summary>
        /// Init shows popups on failure and InitSilently does not. The flag stays set for every
        /// later call on this manager.
        /// </summary>
        public bool Init()
        {
            NoPopUps = false;
            return refreshControlers(() => { return; });
        }

        public bool InitSilently()
        {
            NoPopUps = true;
            return refreshControlers(() => { return; });
        }

        /// <summary>
        /// Making list of Database ConnectionControlers that is actualised with fresh Token.
        /// </summary>
        /// <param name="onExcp"></param>
        /// <returns></returns>
        private bool refreshControlers(Action onExcp)
        {
            return this.WrappToAccess(() =>
            {
                refreshToken();
                connectioncontrolers.RemoveAll(x => { return x.connectionControlers.PConnection.DBfileExists == false; });
                foreach (var pipeline in token.teamPipelines)
                {
                    var tcontroler = connectioncontrolers.Where(x => { return x.dbID == pipeline.dbGuid; }).FirstOrDefault();
                    if (pipeline.dbFileExists && pipeline.expired == false)
                    {
                        if (tcontroler == null)
                        {
                            // Needs a T constructor taking (dbGuid, displayName); the new()
                            // constraint alone does not ensure one, and a missing one throws here
                            // and ends up in WrappToAccess.
                            object controler = Activator.CreateInstance(typeof(T), pipeline.dbGuid, pipeline.displayName);
                            connectioncontrolers.Add((T)controler);
                            var added = connectioncontrolers.Last();
                            // Init runs after the controller is already in the list, so a failing
                            // Init leaves it listed but possibly uninitialized. GetControlers
                            // skips such entries through IsInitialized.
                            added.Init();
                        }
                    }
                    else
                    {
                        if (tcontroler != null)
                        {
                            tcontroler.RemoveDBAccess(ConnectionControlerBase.AccessTo.AllStorages);
                            connectioncontrolers.Remove(tcontroler);
                        }
                    }
                }
                return;
            }, () => { return; });
        }

        /// <summary>
        /// Decorator - Metohd Template based on Wrapper to Acces decorator method. This decorator is handling public methods.
        /// This Decorator is taking care about locks and unlocks primarily.
        /// Decorator is taking care about some common mistakes and better feedback throw LogMan to find an error in code.
        /// </summary>
        /// <typeparam name="V">Returned object type</typeparam>
        /// <param name="method">Method that will return one object after refresh token and refresh controlers</param>
        private V BeFreshAndClean<V>(Func<V> method)
        {
            V result;
            lock (locker)
            {
                refreshControlers(() => { });
                dynamic res = method.Invoke();
                if (typeof(V) == typeof(List<V>))
                {
                    res.TrimExcess();
                }
                result = (V)res;
            }
            
            return result;
        }

        /// <summary>
        /// Make all controlers return back all connections they have established.
        /// </summary>
        public void CloseAll()
        {
            lock (locker)
            {
                // More than four controllers are released in parallel; fewer run in sequence to
                // avoid PLINQ overhead.
                if (this.connectioncontrolers.Count > 4)
                {
                    this.connectioncontrolers.AsParallel()
                        .ForAll(x => { x.RemoveDBAccess(ConnectionControlerBase.AccessTo.AllStorages); });
                }
                else
                {
                    this.connectioncontrolers
                        .All(x => { x.RemoveDBAccess(ConnectionControlerBase.AccessTo.AllStorages); return true; });
                }
            }
        }

        /// <summary>
        /// Return all controlers that refreshed and clean controlers from legacy stuff
        /// </summary>
        /// <returns></returns>
        public List<T> GetControlers()
        {
            return BeFreshAndClean(() =>
            {
                return this.connectioncontrolers.Where(x => { return x.IsInitialized; }).ToList(); 
            });
        }

        /// <summary>
        /// This function will return all controlers that are actualised (dirty)
        /// </summary>
        /// <returns></returns>
        public List<T> GetControlersUnfresh()
        {
            try
            {
                return this.connectioncontrolers.Where(x => { return x.IsInitialized; }).ToList();
            }
            catch(Exception exc)
            {
                Trace.TraceError("Getting controlers (dirty method) throw an exception." +
                    Environment.NewLine +
                    exc.StackTrace);
                return new List<T>();
            }
        }

        /// <summary>
        /// Return a controler by dbID and return a fresh controler
        /// </summary>
        /// <param name="dbID"></param>
        /// <returns></returns>
        public T GetControlerByDbId(string dbID)
        {
            return BeFreshAndClean(delegate()
            {
                return this.connectioncontrolers.Where(x => { return x.dbID.Equals(dbID); }).FirstOrDefault();
            });
        }

        /// <summary>
        /// Return a controler by dbID and return a dirty controler
        /// </summary>
        /// <param name="dbID"></param>
        /// <returns></returns>
        public T GetControlerByDbIdUnfresh(string dbID)
        {
            return this.connectioncontrolers.Where(x => { return x.dbID.Equals(dbID); }).FirstOrDefault();
        }        

        /// <summary>
        /// This function is filling ClientID when obsolete add-in instance is opened
        /// </summary>
        public void FillControlersEntryIDList()
        {
            if (this.connectioncontrolers.Count > 4)
            {
                this.connectioncontrolers.AsParallel().ForAll(
                    x => { x.GetDBAccess(ConnectionControlerBase.AccessTo.OfficeAddInStorage | ConnectionControlerBase.AccessTo.OfficeStorage); }
                );
                this.connectioncontrolers.AsParallel().ForAll(
                    x => { x.RemoveDBAccess(ConnectionControlerBase.AccessTo.OfficeAddInStorage | ConnectionControlerBase.AccessTo.OfficeStorage); }
                );
            }
            else
            {
                this.connectioncontrolers.All(x => { x.GetDBAccess(ConnectionControlerBase.AccessTo.OfficeAddInStorage | ConnectionControlerBase.AccessTo.OfficeStorage); return true; });
                this.connectioncontrolers.All(x => { x.RemoveDBAccess(ConnectionControlerBase.AccessTo.OfficeAddInStorage | ConnectionControlerBase.AccessTo.OfficeStorage); return true; });
            }
        }

        /// <summary>
        /// This function will clear generic list of connection controlers
        /// </summary>
        public void ClearCControlers()
        {
            this.connectioncontrolers.Clear();
        }
    }
}
