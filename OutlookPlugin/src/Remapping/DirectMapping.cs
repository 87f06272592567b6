/*
 * Builds new lead records of type UpTimeOpPtY from Outlook mail items and contacts. Both ToLead
 * overloads copy the item's fields and convert its timestamps to UTC. They draw two fresh
 * identifiers, rank the item by its importance through ConvertImportanceToRanking, and set stage
 * "0" with the archive and delete flags cleared. For mail, the sender details come from the
 * sender's linked contact if it has one, and the address of an Exchange sender is resolved through
 * GetExchangeUserAddress.
 */
using System;
using OutlookDB = Microsoft.Office.Interop.Outlook;
using Torlevia = AlvaFen;

namespace OutlookPlugin.Remapping
{

    internal class DirectMapping : Torlevia.Remapping.DirectMappingBase
    {

        /// <summary>
        /// High importance maps to 5, low to 1, and normal or any other value keeps the default 3.
        /// </summary>
        public static int ConvertImportanceToRanking(OutlookDB.OlImportance _importance)
        {
            int ranking = 3;
            if (_importance == OutlookDB.OlImportance.olImportanceHigh)
                ranking = 5;
            else if (_importance == OutlookDB.OlImportance.olImportanceLow)
                ranking = 1;
            else if (_importance == OutlookDB.OlImportance.olImportanceNormal)
                ranking = 3;

            // Scales the rank by 20, so the only possible results are 20, 60 and 100 (high: 5 * 20
            // = 100).
            ranking = ranking * 20;

            return ranking;
        }
        

        
        /// <summary>
        /// The owner ID may be null and is copied to the lead unchanged.
        /// </summary>
        public static Torlevia.Database.EntityModel.UpTimeOpPtY ToLead(OutlookDB.MailItem _email, Nullable<int> _currentTorleviaOwnerID, string _salesUnitID)
        {
            var lead = new Torlevia.Database.EntityModel.UpTimeOpPtY();

            Torlevia.Remapping.DirectMappingBase.Person senderInfo = new Torlevia.Remapping.DirectMappingBase.Person();
            // With no sender, the account, contact name and phone stay unset.
            if (_email.Sender != null)
            {
                OutlookDB.ContactItem contact = _email.Sender.GetContact();
                if (contact != null)
                {
                    lead.QuickAccountName = contact.CompanyName;
                    lead.QuickContactName = (new Torlevia.Utils.Formatter.HumanName(contact.FirstName, contact.LastName)).ToString();
                    lead.QuickPhone = contact.BusinessTelephoneNumber;
                }
                else
                {
                    // With no linked contact, only the contact name is filled, from the sender's
                    // display name; account and phone stay unset.
                    senderInfo = ExtractNamesFromSenderName(_email.SenderName);
                    lead.QuickContactName = (new Torlevia.Utils.Formatter.HumanName(senderInfo.FirstName, senderInfo.LastName)).ToString();
                }
            }
            lead.Created = _email.CreationTime.ToUniversalTime();
            lead.OpportunityDescription = LocalContent.GetConverter().OutlookStringToInternal(_email.Body);
            // A sender of type "EX" is resolved through GetExchangeUserAddress, which gives an
            // empty string if Sender is null. Any other type uses SenderEmailAddress as it is.
            lead.QuickEmail = ((_email.SenderEmailType != "EX") ? _email.SenderEmailAddress : GetExchangeUserAddress(_email.Sender));
            lead.ID = Torlevia.LocalContent.GetpGuid().NewGuid();
            // OpPtYAudit gets its own new identifier, separate from the record ID.
            lead.OpPtYAudit = Torlevia.LocalContent.GetpGuid().NewGuid();
            lead.Modified = _email.LastModificationTime.ToUniversalTime();
            lead.OpportunityName = _email.Subject;


            lead.Ranking = ConvertImportanceToRanking(_email.Importance);

            lead.SalesUnitID = _salesUnitID;
            lead.OwnerID = _currentTorleviaOwnerID;

            lead.Stage = "0";// Stage: Lead;
            lead.IsArchive = 0;
            lead.IsDeleted = 0;
            // A new lead counts as last moved when the mail was created.
            lead.LastMoveDate = _email.CreationTime.ToUniversalTime();
            return lead;
        }

        /// <summary>
        /// Returns an empty string for null. An "EX" entry that resolves to an ExchangeUser gives
        /// its PrimarySmtpAddress. Any other entry gives its raw Address.
        /// </summary>
        public static string GetExchangeUserAddress(OutlookDB.AddressEntry addrEntry)
        {
            if (addrEntry == null)
                return string.Empty;

            if (addrEntry.Type == "EX")
            {
                OutlookDB.ExchangeUser exUser = addrEntry.GetExchangeUser();

                if (exUser != null)
                    return exUser.PrimarySmtpAddress;
            }

            return addrEntry.Address;
        }

        /// <summary>
        /// Unlike the mail overload, the owner ID here cannot be null, and the contact's
        /// Email1Address is used with no Exchange lookup.
        /// </summary>
        public static Torlevia.Database.EntityModel.UpTimeOpPtY ToLead(OutlookDB.ContactItem _contact, int _currentTorleviaOwnerID, string _salesUnitID)
        {
            var lead = new Torlevia.Database.EntityModel.UpTimeOpPtY
            {
                QuickAccountName = _contact.CompanyName,
                QuickContactName = (new Torlevia.Utils.Formatter.HumanName(_contact.FirstName, _contact.LastName)).ToString(),
                QuickPhone = _contact.BusinessTelephoneNumber,
                Created = _contact.CreationTime.ToUniversalTime(),
                OpportunityDescription = LocalContent.GetConverter().OutlookStringToInternal(_contact.Body),
                QuickEmail = _contact.Email1Address,
                ID = Torlevia.LocalContent.GetpGuid().NewGuid(),
                Modified = _contact.LastModificationTime.ToUniversalTime(),
                OpportunityName = _contact.Subject,
                Ranking = ConvertImportanceToRanking(_contact.Importance),
                SalesUnitID = _salesUnitID,
                OpPtYAudit = Torlevia.LocalContent.GetpGuid().NewGuid(),
                OwnerID = _currentTorleviaOwnerID,
                Stage = "0",
                IsArchive = 0,
                IsDeleted = 0,
                LastMoveDate = _contact.CreationTime.ToUniversalTime()
            };

            return lead;
        }

    }
};
