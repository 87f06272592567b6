using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using AlvaFen.Core;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.OfficeApp;
using AlvaFen.Database.Torlevia;
using OutlookPlugin.Database.OfficeApp;

namespace OutlookPlugin.Core
{
	//klasa służąca do weryfikacji połażeń do baz danych, udostępnia instancje baz danych
	public class ConnectionControler : ConnectionControlerBase
    {

		/// <summary>
		/// Passed to AutoDisconnect when the Torlevia database closes; false keeps the changes,
		/// true rolls them back.
		/// </summary>
		protected Boolean Rollback = false; //flaga wskazujaca czy zamykać baze danych Torleviaa z rollbackiem (true) czy bez (false)

		public VerbosityMode verbosity = VerbosityMode.VERBOSE; //flaga wskazująca czy ma wyświetlać się komunikat o braku istniejącej bazy lub nie (tryb cichy) - tyczy się tylko bazy do samej aplikacji, reszta baz działa automatycznie w tle.

		//konstruktory

		public ConnectionControler() { }

		/// <summary>
		/// Both lists are created only here; the parameterless constructor leaves them null, so the
		/// access handlers would fail on Count.
		/// </summary>
		public ConnectionControler(string dbID, string clientSpaceName) : base(dbID, clientSpaceName)
		{ 
			FoldersNames = new List<string>();
			FoldersEntryIDs = new List<string>();

			//przypisanie metod do handlerów

			//spowoduje udostępnienie bazy OAStorage (ExtendedPipeline)
			OfficeAddinStorageAccess = _accesstoofficeaddinstorage;

			//spowoduje udostępnienie bazy OStorage (outlookstorage)
			OfficeStorageAccess = _accesstoofficeappstorage;

			//spowoduje udostępnienie bazy PStorage (dbbx)
			TorleviaStorageAccess = _accesstopippelinerstorage;


			//handler do wykonywania procedury o zamknięciu bazy EXTENDEDPIPELINE
			OfficeAddinStorageRemoveAccess = _removeaccesstoofficeaddinstorage;


			//handler do wykonywania procedury o zamknięciu bazy dbbx
			TorleviaStorageRemoveAccess = _removeaccesstopippelinerstorage;




		}


		///////////////////////////DEFs///////////////////////////  

		//lista przechowująca ID folderów wbudowanych do OStorage
		public List<string> FoldersEntryIDs { get; private set; }


		//lista przechowująca nazwy folderów wbudowanych do OStorage
		public List<string> FoldersNames { get; private set; }

		//dla bazy PStorage (dbbx)
		new Boolean _accesstopippelinerstorage()
		{
			//metoda dodaje nowe połączenie do bazy danych Torleviaa
			DataSources.PStorage = torleviaStorageAccess();
			// Success is judged by the stored instance, so a missing database file and a failed
			// connection both report false.
			return DataSources.PStorage != null;
		}
		//dla bazy OAStorage (ExtendedPipeline)
		new Boolean _accesstoofficeaddinstorage()
		{
			//udostępnia bazę OA i pobiera ID aktywnych folderów dla każdego typu encji
			Boolean flag = true;
			String tmpEntryFolderID;
			DataSources.OAStorage = outlookAddInStorageAccess();                //pobieranie instancji bazy danych OfficeAddinStorage

			if (DataSources.OAStorage == null) flag = false;
			else
			{
				//pobranie nazw i ID'ów kolekcji - mimo, że później pobrane zostaną tylko nazwy na ich podstawie,
				//to ze względu na to iż często brane będą tylko ID to lepiej pobrać je tutaj od razu.
				if (FoldersEntryIDs.Count == 0)
				{
					// The check before the lock lets two callers both pass it and fill the list
					// twice; only the additions themselves are serialised by locker.
					lock (locker)
					{
						//pętla na wszystko wartości OAStorage.EntityType do wydobycia ilości i nazw kolekcji - foldrów przechowujących plany
						foreach (OAStorage.EntityType entity in Enum.GetValues(typeof(OAStorage.EntityType)))
						{
							// Entity types without an active folder give a null or empty ID and
							// are left out, so the list holds one ID per type that has a folder,
							// never more.
							tmpEntryFolderID = DataSources.OAStorage.GetActiveFolderID(entity);
							if (!String.IsNullOrEmpty(tmpEntryFolderID))
							{
								FoldersEntryIDs.Add(tmpEntryFolderID);
							}
						}
					}
				}
			}

			return flag;
		}
		//dla bazy OStorage (OutlookStorage)
		new Boolean _accesstoofficeappstorage()
		{
            //pobieranie instancji bazy danych zasobów Outlooka
			Boolean flag = true;
			// The folder names below are looked up from FoldersEntryIDs, so the add-in storage
			// access must run first; if it has not, the list is empty and no names are collected.
			DataSources.OStorage = (OfficeStorage)outlookStorageAccess();           //pobieranie instancji bazy danych OfficeAStorage

			Microsoft.Office.Interop.Outlook.Folder  tmpfolder;
			if (DataSources.OStorage == null) flag = false;
			else
			{
				//pobranie nazw folderów na podstawie wcześniej pobranych ID
				if (FoldersNames.Count == 0)
				{
					lock (locker)
					{
						//pętla po ID folderów do wydobycia nazw kolekcji - foldrów przechowujących plany
						foreach (String item in FoldersEntryIDs)
						{
							// IDs whose folder is not found are skipped, so FoldersNames can be
							// shorter than FoldersEntryIDs and its positions need not match.
							tmpfolder = ((OutlookStorage)DataSources.OStorage).GetFolder(item);
							if (tmpfolder != null)
							{
								FoldersNames.Add(tmpfolder.Name);
								// Each folder is a COM object; releasing it right after reading
								// its name keeps Outlook from holding a reference for every plan
								// folder.
								System.Runtime.InteropServices.Marshal.ReleaseComObject(tmpfolder);
								tmpfolder = null;
							}
						}
					}
				}
			}

			return flag;
		}

		//handlery do usuwania dostępu do poszczególnych baz

		Boolean _removeaccesstopippelinerstorage()
		{
			//metoda zamykająca połączenie w sposób automatyczny jeśli nie istnieje aktywne połaczenie z bazą 
			return connectionControlers.PConnection.AutoDisconnect(Rollback);
		}
		/// <summary>
		/// Unlike the Torlevia handler, this one takes no Rollback flag.
		/// </summary>
		Boolean _removeaccesstoofficeaddinstorage()
		{
			//metoda uwalnia połączenie z bazą XA (w przeciwieństwie do TorleviaStotrage nie wspiera rollbacks)
			return connectionControlers.OAConnection.AutoDisconnect();
		}


		///////////////////////////METHODS///////////////////////////

		//metody dodające połączenia do poszczególnych baz

		private TorleviaStorage torleviaStorageAccess()
		{
			//na początek sprawdza czy bazy istnieją
			if (!connectionControlers.PConnection.DBfileExists) return null;

			//połączenie do bazy torlevia standardowe połączenie dodane w obiekcie base.ConnectionControler
			if (connectionControlers.PConnection.AutoConnect()) return new TorleviaStorage(connectionControlers.PConnection);

			// Reached when the database file exists but AutoConnect fails; callers treat null as
			// no access.
			return null;
		}

		private OAStorage outlookAddInStorageAccess()
		{
			//połączenie do bazy OA standardowe połączenie dodane w obiekcie base.ConnectionControler
			if (connectionControlers.OAConnection.AutoConnect()) return new OAStorage(connectionControlers.OAConnection);

			return null;
		}

		private OutlookStorage outlookStorageAccess()
		{
			return new OutlookStorage();
		}

	

	}
}
