/*
 * Exposes the application's database as a DbLinq DataContext. Each public property returns the
 * typed Table<T> for one mapped entity class. Callers build LINQ queries, inserts and deletes
 * against those tables, and the base context translates them into SQL for the vendor it was given.
 * The constructors accept different combinations of a connection string, an open IDbConnection, a
 * MappingSource and an IVendor. The class keeps no state of its own: the connection, mapping and
 * change tracking all live in the base DataContext, so pending changes reach the database only
 * through the base SubmitChanges.
 */
using DbLinq;
using DbLinq.Data.Linq;
using DbLinq.Vendor;
using System.Data;
using System.Data.Linq.Mapping;

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// Every table property shares its name with its entity type. Inside this class,
	/// Table&lt;Data&gt; and similar generic arguments still refer to the entity classes, while
	/// member access through this refers to the properties.
	/// </summary>
	public class TorleviaStorageEm : DataContext
	{
		/// <summary>
		/// No vendor is passed here, so choosing the SQL dialect is left to the base DataContext.
		/// The single-connection constructor further down, by contrast, fixes the dialect to
		/// SQLite.
		/// </summary>
		public TorleviaStorageEm(string connectionString) : 
				base(connectionString)
		{
		}

		/// <summary>
		/// The MappingSource supplies the table and column mapping, for example an
		/// XmlMappingSource, in place of the default mapping the base context would build for the
		/// entity classes.
		/// </summary>
		public TorleviaStorageEm(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Reuses a connection the caller has already created, so the same IDbConnection can also
		/// serve other contexts or raw commands. The mapping comes from the given MappingSource
		/// rather than the default.
		/// </summary>
		public TorleviaStorageEm(IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Each property below calls GetTable&lt;T&gt; on every access instead of caching the
		/// result in a field. The Table&lt;T&gt; it returns is the root for LINQ queries on that
		/// entity type and for queuing inserts and deletes that run on the next SubmitChanges.
		/// </summary>
		public Table<AccountType> AccountType
		{
			get
			{
				return base.GetTable<AccountType>();
			}
		}

		public Table<ActivityTypes> ActivityTypes
		{
			get
			{
				return base.GetTable<ActivityTypes>();
			}
		}

		/// <summary>
		/// The AddressBook-prefixed tables differ only in their entity type; all of them use the
		/// same forwarding pattern as the other properties.
		/// </summary>
		public Table<AddressBookAudit> AddressBookAudit
		{
			get
			{
				return base.GetTable<AddressBookAudit>();
			}
		}

		public Table<AddressBookEx> AddressBookEx
		{
			get
			{
				return base.GetTable<AddressBookEx>();
			}
		}

		public Table<AddressBookRelations> AddressBookRelations
		{
			get
			{
				return base.GetTable<AddressBookRelations>();
			}
		}

		public Table<AddressBookSalesTeam> AddressBookSalesTeam
		{
			get
			{
				return base.GetTable<AddressBookSalesTeam>();
			}
		}

		public Table<ClientSettings> ClientSettings
		{
			get
			{
				return base.GetTable<ClientSettings>();
			}
		}

		public Table<Collaboration> Collaboration
		{
			get
			{
				return base.GetTable<Collaboration>();
			}
		}

		/// <summary>
		/// The property and its entity are both named Data. The generic argument binds to the
		/// entity type, so the call still asks the base context for the Data table.
		/// </summary>
		public Table<Data> Data
		{
			get
			{
				return base.GetTable<Data>();
			}
		}

		public Table<Email> Email
		{
			get
			{
				return base.GetTable<Email>();
			}
		}

		public Table<Field> Field
		{
			get
			{
				return base.GetTable<Field>();
			}
		}

		public Table<Form> Form
		{
			get
			{
				return base.GetTable<Form>();
			}
		}

		public Table<ImportMappingMask> ImportMappingMask
		{
			get
			{
				return base.GetTable<ImportMappingMask>();
			}
		}

		public Table<ManagementReports> ManagementReports
		{
			get
			{
				return base.GetTable<ManagementReports>();
			}
		}

		public Table<ManagementReportsFavorites> ManagementReportsFavorites
		{
			get
			{
				return base.GetTable<ManagementReportsFavorites>();
			}
		}

		public Table<ManagementReportsSalesTeam> ManagementReportsSalesTeam
		{
			get
			{
				return base.GetTable<ManagementReportsSalesTeam>();
			}
		}

		public Table<ManagementReportsSalesUnit> ManagementReportsSalesUnit
		{
			get
			{
				return base.GetTable<ManagementReportsSalesUnit>();
			}
		}

		public Table<MasterRights> MasterRights
		{
			get
			{
				return base.GetTable<MasterRights>();
			}
		}

		/// <summary>
		/// The Message-prefixed properties each forward to their own entity table. Any joins
		/// between those tables are expressed in caller queries, not here.
		/// </summary>
		public Table<Message> Message
		{
			get
			{
				return base.GetTable<Message>();
			}
		}

		public Table<MessageActivity> MessageActivity
		{
			get
			{
				return base.GetTable<MessageActivity>();
			}
		}

		public Table<MessageAppointment> MessageAppointment
		{
			get
			{
				return base.GetTable<MessageAppointment>();
			}
		}

		public Table<MessageComment> MessageComment
		{
			get
			{
				return base.GetTable<MessageComment>();
			}
		}

		public Table<MessageFollowers> MessageFollowers
		{
			get
			{
				return base.GetTable<MessageFollowers>();
			}
		}

		public Table<MessageStatus> MessageStatus
		{
			get
			{
				return base.GetTable<MessageStatus>();
			}
		}

		public Table<Note> Note
		{
			get
			{
				return base.GetTable<Note>();
			}
		}

		/// <summary>
		/// Same forwarding pattern as the other properties, applied to the OpPtYeX entity type.
		/// </summary>
		public Table<OpPtYeX> OpPtYeX
		{
			get
			{
				return base.GetTable<OpPtYeX>();
			}
		}

		public Table<ReasonOfClose> ReasonOfClose
		{
			get
			{
				return base.GetTable<ReasonOfClose>();
			}
		}

		public Table<RecipientAddressBook> RecipientAddressBook
		{
			get
			{
				return base.GetTable<RecipientAddressBook>();
			}
		}

		public Table<RecipientClient> RecipientClient
		{
			get
			{
				return base.GetTable<RecipientClient>();
			}
		}

		public Table<RecipientEmail> RecipientEmail
		{
			get
			{
				return base.GetTable<RecipientEmail>();
			}
		}

		public Table<RecipientSalesUnit> RecipientSalesUnit
		{
			get
			{
				return base.GetTable<RecipientSalesUnit>();
			}
		}

		public Table<RecipientSResponses> RecipientSResponses
		{
			get
			{
				return base.GetTable<RecipientSResponses>();
			}
		}

		public Table<RelationTypes> RelationTypes
		{
			get
			{
				return base.GetTable<RelationTypes>();
			}
		}

		public Table<Reminder> Reminder
		{
			get
			{
				return base.GetTable<Reminder>();
			}
		}

		public Table<Revisions> Revisions
		{
			get
			{
				return base.GetTable<Revisions>();
			}
		}

		public Table<SavedFiltersFavorites> SavedFiltersFavorites
		{
			get
			{
				return base.GetTable<SavedFiltersFavorites>();
			}
		}

		public Table<SavedFiltersSalesTeam> SavedFiltersSalesTeam
		{
			get
			{
				return base.GetTable<SavedFiltersSalesTeam>();
			}
		}

		public Table<SavedFiltersSalesUnit> SavedFiltersSalesUnit
		{
			get
			{
				return base.GetTable<SavedFiltersSalesUnit>();
			}
		}

		public Table<TabSettings> TabSettings
		{
			get
			{
				return base.GetTable<TabSettings>();
			}
		}

		public Table<TimeFrame> TimeFrame
		{
			get
			{
				return base.GetTable<TimeFrame>();
			}
		}

		public Table<TimeFrameNotification> TimeFrameNotification
		{
			get
			{
				return base.GetTable<TimeFrameNotification>();
			}
		}

		/// <summary>
		/// The UpTime-prefixed properties start here. They follow the identical GetTable pattern,
		/// and the order of the properties has no effect on behavior.
		/// </summary>
		public Table<UpTimeAddressBook> UpTimeAddressBook
		{
			get
			{
				return base.GetTable<UpTimeAddressBook>();
			}
		}

		public Table<UpTimeAttitudes> UpTimeAttitudes
		{
			get
			{
				return base.GetTable<UpTimeAttitudes>();
			}
		}

		public Table<UpTimeAttitudesRelation> UpTimeAttitudesRelation
		{
			get
			{
				return base.GetTable<UpTimeAttitudesRelation>();
			}
		}

		public Table<UpTimeClients> UpTimeClients
		{
			get
			{
				return base.GetTable<UpTimeClients>();
			}
		}

		public Table<UpTimeCurrency> UpTimeCurrency
		{
			get
			{
				return base.GetTable<UpTimeCurrency>();
			}
		}

		public Table<UpTimeDocuments> UpTimeDocuments
		{
			get
			{
				return base.GetTable<UpTimeDocuments>();
			}
		}

		public Table<UpTimeExchangeRatesList> UpTimeExchangeRatesList
		{
			get
			{
				return base.GetTable<UpTimeExchangeRatesList>();
			}
		}

		public Table<UpTimeFiles> UpTimeFiles
		{
			get
			{
				return base.GetTable<UpTimeFiles>();
			}
		}

		public Table<UpTimeIndustries> UpTimeIndustries
		{
			get
			{
				return base.GetTable<UpTimeIndustries>();
			}
		}

		public Table<UpTimeIntegrationEnV> UpTimeIntegrationEnV
		{
			get
			{
				return base.GetTable<UpTimeIntegrationEnV>();
			}
		}

		public Table<UpTimeLocalSettings> UpTimeLocalSettings
		{
			get
			{
				return base.GetTable<UpTimeLocalSettings>();
			}
		}

		/// <summary>
		/// UpTimeOpPtY and its Audit and LocalData companions are separate tables. Querying one of
		/// them does not load rows from the others unless the caller joins them.
		/// </summary>
		public Table<UpTimeOpPtY> UpTimeOpPtY
		{
			get
			{
				return base.GetTable<UpTimeOpPtY>();
			}
		}

		public Table<UpTimeOpPtYAudit> UpTimeOpPtYAudit
		{
			get
			{
				return base.GetTable<UpTimeOpPtYAudit>();
			}
		}

		public Table<UpTimeOpPtYLocalData> UpTimeOpPtYLocalData
		{
			get
			{
				return base.GetTable<UpTimeOpPtYLocalData>();
			}
		}

		public Table<UpTimePpMDiagram> UpTimePpMDiagram
		{
			get
			{
				return base.GetTable<UpTimePpMDiagram>();
			}
		}

		public Table<UpTimePpMedGe> UpTimePpMedGe
		{
			get
			{
				return base.GetTable<UpTimePpMedGe>();
			}
		}

		public Table<UpTimeProductsAndServices> UpTimeProductsAndServices
		{
			get
			{
				return base.GetTable<UpTimeProductsAndServices>();
			}
		}

		public Table<UpTimeProductsAndServicesRelation> UpTimeProductsAndServicesRelation
		{
			get
			{
				return base.GetTable<UpTimeProductsAndServicesRelation>();
			}
		}

		public Table<UpTimeProjectRelevance> UpTimeProjectRelevance
		{
			get
			{
				return base.GetTable<UpTimeProjectRelevance>();
			}
		}

		public Table<UpTimeProjectRelevanceRelation> UpTimeProjectRelevanceRelation
		{
			get
			{
				return base.GetTable<UpTimeProjectRelevanceRelation>();
			}
		}

		public Table<UpTimeRepSandCoverage> UpTimeRepSandCoverage
		{
			get
			{
				return base.GetTable<UpTimeRepSandCoverage>();
			}
		}

		public Table<UpTimeRepSandCoverageRelation> UpTimeRepSandCoverageRelation
		{
			get
			{
				return base.GetTable<UpTimeRepSandCoverageRelation>();
			}
		}

		public Table<UpTimeSalesTeam> UpTimeSalesTeam
		{
			get
			{
				return base.GetTable<UpTimeSalesTeam>();
			}
		}

		public Table<UpTimeSalesUnit> UpTimeSalesUnit
		{
			get
			{
				return base.GetTable<UpTimeSalesUnit>();
			}
		}

		public Table<UpTimeSalesUnitMembers> UpTimeSalesUnitMembers
		{
			get
			{
				return base.GetTable<UpTimeSalesUnitMembers>();
			}
		}

		public Table<UpTimeSavedFilters> UpTimeSavedFilters
		{
			get
			{
				return base.GetTable<UpTimeSavedFilters>();
			}
		}

		public Table<UpTimeSettings> UpTimeSettings
		{
			get
			{
				return base.GetTable<UpTimeSettings>();
			}
		}

		/// <summary>
		/// UpTimeSettingsBlob is exposed through the same Table&lt;T&gt; mechanism as
		/// UpTimeSettings above; the two are separate entity types with their own tables.
		/// </summary>
		public Table<UpTimeSettingsBlob> UpTimeSettingsBlob
		{
			get
			{
				return base.GetTable<UpTimeSettingsBlob>();
			}
		}

		public Table<UpTimeStage> UpTimeStage
		{
			get
			{
				return base.GetTable<UpTimeStage>();
			}
		}

		/// <summary>
		/// Hard-wires the SQLite vendor, so every query from this instance is generated in SQLite's
		/// dialect whatever database the connection actually points at. A connection to another
		/// engine should use one of the overloads that take an IVendor.
		/// </summary>
		public TorleviaStorageEm(IDbConnection connection) : 
				base(connection, ((IVendor)(new DbLinq.Sqlite.SqliteVendor())))
		{
		}

		/// <summary>
		/// The caller chooses the SQL dialect through sqlDialect, while the mapping comes from the
		/// base context's default.
		/// </summary>
		public TorleviaStorageEm(IDbConnection connection, IVendor sqlDialect) : 
				base(connection, sqlDialect)
		{
		}

		/// <summary>
		/// The most explicit form: the connection, the mapping and the SQL dialect are all supplied
		/// by the caller, and nothing is left to the base context's defaults.
		/// </summary>
		public TorleviaStorageEm(IDbConnection connection, MappingSource mappingSource, IVendor sqlDialect) : 
				base(connection, mappingSource, sqlDialect)
		{
		}
	}
}
