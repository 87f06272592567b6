/*
 * Gives each droppable field a display name. A static table maps field names such as
 * OPPORTUNITY_NAME or LAST_FEED_MESSAGE_SUBJECT to language-resource keys, and LocalizedName
 * passes the matching key to the language helper's GetExternalText. The static constructor fills
 * the table once, and every instance shares it and only reads it. Name is both the lookup key and
 * the fallback text, and UseLang decides whether the table is consulted at all. Fields with no
 * entry, or with UseLang off, show their raw Name.
 */
using System;
using System.Collections.Generic;

namespace AlvaFen.Database.Torlevia
{
	/// <summary>
	/// Holds the description of one field. Nothing here validates or links its properties, so
	/// callers set Name and UseLang before reading LocalizedName.
	/// </summary>
	public class DroppableField
	{
		/// <summary>
		/// Keys are field names and values are resource keys. Lookups use the default string
		/// comparer, so they are exact and case-sensitive: Name "stage" finds nothing while "STAGE"
		/// finds TV_stage. Many keys share one value; for example ACCOUNT, ACCOUNT_ID, COMPANY and
		/// the ACCOUNT_NAME variants all resolve to AccountLabel.
		/// </summary>
		static readonly Dictionary<string,string> langMap=
			new Dictionary<string, string>();
		
		/// <summary>
		/// Runs once, before the first use of the class, and is the only place the table is
		/// written. Dictionary.Add throws ArgumentException on a repeated key, and an exception
		/// here surfaces as TypeInitializationException on every later use of DroppableField. A new
		/// entry must therefore use a key not already listed, and an existing entry should be
		/// changed in place.
		/// </summary>
		static DroppableField()
		{
			langMap.Add("OPPORTUNITY_NAME",		"OpportunityName");
			langMap.Add("OPPORTUNITY_VALUE_FOREGIN",	"OpptyValue");
			langMap.Add("CLOSING_DATE",			"ClosingDate");
			langMap.Add("OWNER_ID",				"C_OWNER_NAME");
			langMap.Add("STAGE", 				"TV_stage" );
			langMap.Add("OPPORTUNITY_DESCRIPTION",		"OpportunityDescription" );
			langMap.Add("CUSTOMER_ACCOUNT", 		"AccountLabel" );
			langMap.Add("KEYCUSTOMER_CONTACT",		"KeyCustomerContact" );
			langMap.Add("SALES_UNIT_ID", 			"Visibility_C_SALES_UNIT" );
			langMap.Add("SALES_TEAM",			"salesteamLabel" );
			langMap.Add("CREATED", 				"DG_CreatedOnLabel" );
			langMap.Add("MODIFIED", 			"taskGridCol_MODIFIED" );
			langMap.Add("RANKING", 				"C_OPPTY_RANKING" );
			langMap.Add("REASON_OF_CLOSE_DESCRIPTION",	"CloseDescriptionLabel" );
			langMap.Add("REASON_OF_CLOSE_ID", 		"ReasonOfCloseLabel" );
			langMap.Add("PRODUCT_ID", 			"C_PRODUCTS_AND_SERVICES" );
			langMap.Add("HISTORY_OF_RELATIONSHIP",		"AccountHistoryOfRelationship" );
			langMap.Add("ACCOUNT_OVERVIEW",			"AccountOverview" );
			langMap.Add("ACCOUNT_STRATEGY",			"AccountStrategy" );
			langMap.Add("INDUSTRY_DRIVERS",			"ACCOUNT_INDUSTRY_DRIVER_FIELD" );
			langMap.Add("WATCHERS", 			"Watchers" );
			langMap.Add("ACCOUNT_PRIMARY_EMAIL",		"AddressBook_email1" );
			langMap.Add("ACCOUNT_PRIMARY_PHONE",		"AddressBook_telephone1" );
			langMap.Add("FIRST_NAME", 			"AddressBook_detailFirstName" );
			langMap.Add("SURNAME",				"AddressBook_detailLastName" );
			langMap.Add("PHONE1", 				"print_CMP_PHONE" );
			langMap.Add("EMAIL1", 				"print_HTML_EMAIL" );
			langMap.Add("POSITION", 			"print_T_POSITION" );
			langMap.Add("COMPANY", 				"AccountLabel" );
			langMap.Add("ACCOUNT_ID",			"AccountLabel" );
			langMap.Add("CITY", 				"print_CITY" );
			langMap.Add("COUNTRY",				"print_CMP_COUNTRY" );
			langMap.Add("ADDRESS", 				"print_ADDRESS" );
			langMap.Add("COMMENTS", 			"AddressBook_detailComents" );
			langMap.Add("EMAIL2", 				"AddressBook_email2" );
			langMap.Add("EMAIL3", 				"AddressBook_email3" );
			langMap.Add("EMAIL4", 				"AddressBook_email4" );
			langMap.Add("EMAIL5", 				"AddressBook_email5" );
			langMap.Add("GENDER", 				"AddressBook_detailGender" );
			langMap.Add("MIDDLE_NAME", 			"print_MIDDLE_NAME" );
			langMap.Add("PHONE2", 				"AddressBook_telephone2" );
			langMap.Add("PHONE3", 				"AddressBook_fax" );
			langMap.Add("PHONE4", 				"AddressBook_mobile" );
			langMap.Add("PHONE5", 				"AddressBook_address_telephone_1" );
			langMap.Add("STATE_PROVINCE", 			"AddressBook_detailStateProvince" );
			langMap.Add("TITLE",				"NotificationReminderTitle" );
			langMap.Add("ZIP_CODE", 			"AddressBook_detailZIP" );
			langMap.Add("ORGANIZATION", 			"OpportunityName" );
			langMap.Add("ACCOUNT_CLASS", 			"AddressBook_AccountClass" );
			langMap.Add("ACCOUNT_TYPE_ID", 			"AddressBook_AccountType" );
			langMap.Add("HOME_PAGE", 			"AddressBook_detailHomePage" );
			langMap.Add("INDUSTRIES_ID", 			"AddressBook_detailIndustry" );
			langMap.Add("STAGE_PROBABILITY", 		"C_PROBABILITY" );
			langMap.Add("WEIGHTED_VALUE", 			"Visibility_C_AMOUNT" );
			langMap.Add("RANKED_VALUE", 			"Visibility_C_OPPTY_RANKED_VALUE" );
			langMap.Add("STATUS", 				"Visibility_C_ACHIEVED" );
			langMap.Add("STATUS_LEAD",			"Visibility_C_ACHIEVED_Lead" );
			langMap.Add("DAYS_IN_QUEUE", 			"LeadStorageFilter_SortBy_2" );
			langMap.Add("TARGET_CONTRIBUTION",		"TARGET_CONTRIBUTION");
			langMap.Add("ACCOUNT_NAME", 			"AccountLabel" );
			langMap.Add("OPPTY_ACCOUNT_NAME", 		"AccountLabel" );
			langMap.Add("CONTACT_ACCOUNT_NAME",		"AccountLabel" );
			langMap.Add("OPPTY_ACCOUNT_CLASS",		"AddressBook_AccountClass" );
			langMap.Add("CONTACT_ACCOUNT_CLASS",		"AddressBook_AccountClass" );
			langMap.Add("CONTACT_NAME",			"KeyCustomerContact" );
			langMap.Add("CONTACT_PRIMARY_EMAIL",		"C_CONTACT_EMAIL" );
			langMap.Add("CONTACT_PRIMARY_PHONE",		"C_CONTACT_PHONE" );
			langMap.Add("OPPTY_CONTACT_NAME",		"KeyCustomerContact" );
			langMap.Add("OPPTY_CONTACT_PRIMARY_EMAIL",	"C_CONTACT_EMAIL" );
			langMap.Add("OPPTY_CONTACT_PRIMARY_PHONE",	"C_CONTACT_PHONE" );
			langMap.Add("ACTIVITY_SUBJECT",			"SUBJECT" );
			langMap.Add("ACTIVITY_TYPE",			"print_ACTIVITY_TYPES" );
			langMap.Add("ACTIVITY_PRIORITY",		"Priority" );
			langMap.Add("ACTIVITY_OWNER",			"Owner" );
			langMap.Add("ACTIVITY_CREATED",			"DG_CreatedOnLabel" );
			langMap.Add("ACTIVITY_MODIFIED",		"modified" );
			langMap.Add("ACTIVITY_LAST_COMMENT_SUBJECT",	"LastComment" );
			langMap.Add("ACTIVITY_LAST_COMMENT_OWNER",	"LastCommentedBy" );
			langMap.Add("ACTIVITY_LAST_COMMENT_DATE",	"LastCommented" );
			langMap.Add("ACTIVITY_LINKED_ENTITY_NAME",	"LinkedEntityName" );
			langMap.Add("ACTIVITY_LINKED_ENTITY_TYPE",	"LinkedEntityType" );
			langMap.Add("ACTIVITY_DATE",			"Date" );
			langMap.Add("ACTIVITY_STATUS",			"STATUS" );
			langMap.Add("ACTIVITY_FINISHED_AT",		"Finished" );
			langMap.Add("RELATED_OPPTIES_COUNT_OPEN",	"open" );
			langMap.Add("RELATED_OPPTIES_COUNT_LOST",	"lost" );
			langMap.Add("RELATED_OPPTIES_COUNT_WON",	"won" );
			langMap.Add("RELATED_CONTACT_COUNT",		"CountDataTipLabel" );
			langMap.Add("RELATED_ACTIVITY_COUNT_DEFERRED",	"TaskStatusDeferred" );
			langMap.Add("RELATED_ACTIVITY_COUNT_NOT_STARTED", 	"TaskStatusNotStarted" );
			langMap.Add("RELATED_ACTIVITY_COUNT_WAITING",		"TaskStatusWaiting" );
			langMap.Add("RELATED_ACTIVITY_COUNT_FINISHED",		"TaskStatusCompleted" );
			langMap.Add("RELATED_ACTIVITY_COUNT_IN_PROGRESS",	"TaskStatusInProgress" );
			langMap.Add("RELATED_ACTIVITY_COUNT_OVERDUE",		"DATE_OVERDUE" );
			// The LAST_FINISHED_ACTIVITY_, UPCOMING_ACTIVITY_ and LAST_FEED_MESSAGE_ groups reuse
			// the resource keys of the plain ACTIVITY_ entries, so one translation serves every
			// prefix. For instance, ACTIVITY_CREATED, LAST_FINISHED_ACTIVITY_CREATED and
			// UPCOMING_ACTIVITY_CREATED all give DG_CreatedOnLabel.
			langMap.Add("LAST_FINISHED_ACTIVITY_CREATED", 			"DG_CreatedOnLabel" );
			langMap.Add("LAST_FINISHED_ACTIVITY_FINISHED_AT",		"Finished" );
			langMap.Add("LAST_FINISHED_ACTIVITY_LAST_COMMENT_DATE",		"LastCommented" );
			langMap.Add("LAST_FINISHED_ACTIVITY_LAST_COMMENT_OWNER_NAME",	"LastCommentedBy" );
			langMap.Add("LAST_FINISHED_ACTIVITY_LAST_COMMENT_SUBJECT", 	"LastComment" );
			langMap.Add("LAST_FINISHED_ACTIVITY_MODIFIED",			"modified" );
			langMap.Add("LAST_FINISHED_ACTIVITY_OWNER_NAME",		"Owner" );
			langMap.Add("LAST_FINISHED_ACTIVITY_PRIORITY",			"Priority" );
			langMap.Add("LAST_FINISHED_ACTIVITY_SUBJECT",			"SUBJECT" );
			langMap.Add("LAST_FINISHED_ACTIVITY_TYPE",			"print_ACTIVITY_TYPES" );
			langMap.Add("UPCOMING_ACTIVITY_CREATED",			"DG_CreatedOnLabel" );
			langMap.Add("UPCOMING_ACTIVITY_DATE",				"Date" );
			langMap.Add("UPCOMING_ACTIVITY_LAST_COMMENT_DATE",		"LastCommented" );
			langMap.Add("UPCOMING_ACTIVITY_LAST_COMMENT_OWNER_NAME",	"LastCommentedBy" );
			langMap.Add("UPCOMING_ACTIVITY_LAST_COMMENT_SUBJECT",		"LastComment" );
			langMap.Add("UPCOMING_ACTIVITY_MODIFIED",			"modified" );
			langMap.Add("UPCOMING_ACTIVITY_OWNER_NAME",			"Owner" );
			langMap.Add("UPCOMING_ACTIVITY_PRIORITY",			"Priority" );
			langMap.Add("UPCOMING_ACTIVITY_STATUS",				"STATUS" );
			langMap.Add("UPCOMING_ACTIVITY_SUBJECT",			"SUBJECT" );
			langMap.Add("UPCOMING_ACTIVITY_TYPE",				"print_ACTIVITY_TYPES" );
			langMap.Add("LAST_FEED_MESSAGE_CREATED", 			"DG_CreatedOnLabel" );
			langMap.Add("LAST_FEED_MESSAGE_LAST_COMMENT_DATE",		"LastCommented" );
			langMap.Add("LAST_FEED_MESSAGE_LAST_COMMENT_OWNER_NAME",	"LastCommentedBy" );
			langMap.Add("LAST_FEED_MESSAGE_LAST_COMMENT_SUBJECT",		"LastComment" );
			langMap.Add("LAST_FEED_MESSAGE_OWNER_NAME",			"Owner" );
			langMap.Add("LAST_FEED_MESSAGE_SUBJECT",			"SUBJECT" );
			// Entries from here use the bare entity names, separate from their prefixed field keys
			// above. So LAST_FINISHED_ACTIVITY resolves to LastActivityInfoBox, while
			// LAST_FINISHED_ACTIVITY_SUBJECT resolves to SUBJECT.
			langMap.Add("LEAD", 				"LeadStage" );
			langMap.Add("OPPTY_LEAD",			"OpportunityLead" );
			langMap.Add("ACCOUNT",				"AccountLabel" );
			langMap.Add("CONTACT",				"KeyCustomerContact" );
			langMap.Add("ACTIVITY",				"TypePlan" );
			langMap.Add("LAST_FINISHED_ACTIVITY", 		"LastActivityInfoBox" );
			langMap.Add("UPCOMING_ACTIVITY",		"UpcomingActivityInfoBox" );
			langMap.Add("LAST_FEED_MESSAGE", 		"LastMessageInfoBox" );
			langMap.Add("RELATED_ACTIVITY",			"RelatedActivity" );
			langMap.Add("RELATED_OPPTY",			"RelatedOppty" );
			langMap.Add("RELATED_CONTACT",			"RelatedContact" );
		}
		
		/// <summary>
		/// ID, EntityName and Type are plain stored values; LocalizedName does not read them.
		/// </summary>
		public string ID {get;set;}
		public string EntityName {get;set;}
		public string Type {get;set;}
		/// <summary>
		/// Must be non-null when UseLang is true, since ContainsKey throws ArgumentNullException
		/// for a null key. With UseLang false, a null Name is simply returned.
		/// </summary>
		public string Name {get;set;}
		/// <summary>
		/// When false, LocalizedName skips the table and returns Name unchanged, even if Name has
		/// an entry.
		/// </summary>
		public bool UseLang {get; set;}
		/// <summary>
		/// Localized name.
		/// </summary>
		public string LocalizedName
		{
			// Computed on every read with no caching, so the table is consulted and the language
			// helper called each time.
			get {
				// The && short-circuits, so the table is only searched when UseLang is true.
				// Trace: with UseLang true, Name "CITY" gives GetExternalText("print_CITY"), while
				// Name "CITY_NAME" has no entry and falls through.
				if(UseLang && langMap.ContainsKey(Name))
					return LocalContent.GetLanguageHelper()
						.GetExternalText(langMap[Name]);
				// Fallback for UseLang off or an unmapped name, so the caller gets Name itself
				// rather than an empty or missing label.
				return Name;
			}
		}
	}
}
