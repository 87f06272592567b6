/*
 * Maps sender and opportunity data onto application records. ExtractNamesFromSenderName splits a
 * display name or email-style token into first and last names. ToTorleviaCache folds an
 * opportunity and its related records into one TorleViacAche, then sets its opportunity state and
 * owner.
 */
using System;
using System.Linq;
using AlvaFen.Database.EntityModel;
using AlvaFen.Languages;

namespace AlvaFen.Remapping
{
    public class DirectMappingBase
    {
        public struct Person
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
        }

        public static Person ExtractNamesFromSenderName(string senderName)
        {

            // Spaces split first: "Anna Maria Lopez" gives "Anna" and "Lopez", and middle words
            // are dropped.
            var parts = senderName.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            // A single token is cut at "@" and split on dots, underscores and hyphens, so
            // "ann.lee" before the "@" gives "ann" and "lee".
            if (parts.Count() == 1)
            {
                var tmp = senderName.Split(new[] { "@" }, StringSplitOptions.RemoveEmptyEntries).First();
                parts = tmp.Split(new[] { ".", "_", "-" }, StringSplitOptions.RemoveEmptyEntries);
            }
            var name = new Person();

            name.FirstName = parts.FirstOrDefault();
            
            // One part leaves LastName null; an empty or blank name leaves both names null.
            if (parts.Count() > 1)
            {
                try
                {
                    name.LastName = parts.LastOrDefault();
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Warn);
                    
                }
            }
            

            return name;
        }
        
        public static TorleViacAche ToTorleviaCache(UpTimeOpPtY oppty, UpTimeAddressBook contact, UpTimeAddressBook account, UpTimeCurrency currency, UpTimeStage stage, UpTimeSalesUnit salesUnit,string maxStageID,int currentUserID)
        {
            // Each call's result is the next call's target, so the sources apply in this order,
            // starting from null.
            TorleViacAche torleviaRCache =  GenericRemapp.SimpleEntityToEntity(oppty, (TorleViacAche)null);
             torleviaRCache = GenericRemapp.SimpleEntityToEntity(contact, torleviaRCache);
             torleviaRCache = GenericRemapp.SimpleEntityToEntity(account, torleviaRCache);
             torleviaRCache = GenericRemapp.SimpleEntityToEntity(currency, torleviaRCache);
             torleviaRCache = GenericRemapp.SimpleEntityToEntity(stage, torleviaRCache);
             torleviaRCache = GenericRemapp.SimpleEntityToEntity(salesUnit, torleviaRCache);

             if (oppty!=null)
             {
                 // Reaching the final stage gives Won even when archived; otherwise archived gives
                 // Arcwon, else Current; none of this runs without an opportunity.
                 if (oppty.Stage == maxStageID)
                 {
                     torleviaRCache.OpportunityState = ((int)AlvaFen.Database.EntityModel.OpportunityState.Won);
                 }
                 else if (oppty.IsArchive == 1 & oppty.Stage != maxStageID)
                 {
                     torleviaRCache.OpportunityState = ((int)AlvaFen.Database.EntityModel.OpportunityState.Arcwon);
                 }
                 else
                 {
                     torleviaRCache.OpportunityState = ((int)AlvaFen.Database.EntityModel.OpportunityState.Current); 
                 }
                 // With currentUserID 7, OwnerID 7 stays 7 but OwnerID 9 becomes null.
                 torleviaRCache.OwnerID = ((currentUserID == oppty.OwnerID) ? oppty.OwnerID : default(Nullable<int>));
                                                                         
             }

             return torleviaRCache;
         }
    }
}
