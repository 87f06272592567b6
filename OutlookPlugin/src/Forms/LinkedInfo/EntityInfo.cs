/*
 * Supplies the fixed panel states for linked info and the placeholder tokens that HTML templates
 * use. Three subclasses of EntityInfoBase each return one prebuilt block of markup from the base
 * class. The error, not-linked and loading states do not use the ConnectionControler passed in.
 * HtmlMarkers exposes each token as a read-only property returning a constant string of the form
 * {!#key#!}. It holds no state, so any instance yields the same tokens.
 */
using OutlookPlugin.Core;

namespace OutlookPlugin.Forms.LinkedInfo
{
    /// <summary>
    /// Content is the base class's error markup no matter what the connection state is.
    /// </summary>
    internal class ErrorInfo : EntityInfoBase
    {

        public override string GetContent(ConnectionControler cControler)
        {
            return GetError();
        }
    }

    /// <summary>
    /// Content is the base class's not-linked markup. The controller argument is ignored.
    /// </summary>
    internal class NotLinkedInfo : EntityInfoBase
    {

        public override string GetContent(ConnectionControler cControler)
        {
            return GetNotLinked();
        }
    }

    /// <summary>
    /// Content is the base class's loader markup. It needs no data from the controller.
    /// </summary>
    internal class LoaderInfo : EntityInfoBase
    {

        public override string GetContent(ConnectionControler cControler)
        {
            return GetLoader(); 
        }
    }

    /// <summary>
    /// Every property returns a literal token wrapped in {!# and #!}. Code that builds or fills a
    /// template must use the token text, not the property name, since the two differ in several
    /// places below.
    /// </summary>
    public class HtmlMarkers
    {
        /// <summary>
        /// Label tokens like these pair with a matching Value token further down, one token for the
        /// caption and one for the data.
        /// </summary>
        public string name { get { return "{!#name#!}"; } }
        public string value { get { return "{!#value#!}"; } }
        public string country { get { return "{!#country#!}"; } }
        public string primaryPhone { get { return "{!#primaryPhone#!}"; } }
        public string primaryEmail { get { return "{!#primaryEmail#!}"; } }
        public string position { get { return "{!#position#!}"; } }
        public string owner { get { return "{!#owner#!}"; } }
        public string salesUnit { get { return "{!#salesUnit#!}"; } }

        /// <summary>
        /// Value tokens for the fields labelled above. Their keys repeat the label key with a Value
        /// suffix.
        /// </summary>
        public string countryValue { get { return "{!#countryValue#!}"; } }
        public string primaryPhoneValue { get { return "{!#primaryPhoneValue#!}"; } }
        public string primaryEmailValue { get { return "{!#primaryEmailValue#!}"; } }
        public string positionValue { get { return "{!#positionValue#!}"; } }
        public string ownerValue { get { return "{!#ownerValue#!}"; } }
        public string salesUnitValue { get { return "{!#salesUnitValue#!}"; } }

        /// <summary>
        /// Title keys start with a capital letter, for example OpptyAccountTitle, even though the
        /// properties use lower camel case.
        /// </summary>
        public string opptyAccountTitle { get { return "{!#OpptyAccountTitle#!}"; } }
        public string opptyContactTitle { get { return "{!#OpptyContactTitle#!}"; } }
        public string leadAccountTitle { get { return "{!#LeadAccountTitle#!}"; } }
        public string leadContactTitle { get { return "{!#LeadContactTitle#!}"; } }
        public string contactAccountTitle { get { return "{!#ContactAccountTitle#!}"; } }



        public string account { get { return "{!#account#!}"; } }
        public string accountPhone { get { return "{!#accountPhone#!}"; } }
        public string accountEmail { get { return "{!#accountEmail#!}"; } }
        public string contactName { get { return "{!#contactName#!}"; } }
        public string contactPhone { get { return "{!#contactPhone#!}"; } }
        public string contactEmail { get { return "{!#contactEmail#!}"; } }

        public string contactNameValue { get { return "{!#contactNameValue#!}"; } }
        public string contactPhoneValue { get { return "{!#contactPhoneValue#!}"; } }
        public string contactEmailValue { get { return "{!#contactEmailValue#!}"; } }

        public string state { get { return "{!#state#!}"; } }
        /// <summary>
        /// The property is spelled salestep, but its token key is salesstep.
        /// </summary>
        public string salestep { get { return "{!#salesstep#!}"; } }
        public string closingdate { get { return "{!#closingdate#!}"; } }
        public string description { get { return "{!#description#!}"; } }
        public string contact { get { return "{!#contact#!}"; } }
        public string email { get { return "{!#email#!}"; } }
        public string phone { get { return "{!#phone#!}"; } }




        public string ranking { get { return "{!#ranking#!}"; } }

        public string titlevalue { get { return "{!#titlevalue#!}"; } }
        public string entitytypevalue { get { return "{!#entitytypevalue#!}"; } }
        public string namevalue { get { return "{!#namevalue#!}"; } }
        public string valuevalue { get { return "{!#valuevalue#!}"; } }

        public string accountvalue { get { return "{!#accountvalue#!}"; } }
        /// <summary>
        /// These two keys end in lowercase "value", for example accountPhonevalue, while the
        /// property names end in "Value".
        /// </summary>
        public string accountPhoneValue { get { return "{!#accountPhonevalue#!}"; } }
        public string accountEmailValue { get { return "{!#accountEmailvalue#!}"; } }
        public string contactvalue { get { return "{!#contactvalue#!}"; } }

        public string statevalue { get { return "{!#statevalue#!}"; } }
        public string salesstepvalue { get { return "{!#salesstepvalue#!}"; } }
        public string closingdatevalue { get { return "{!#closingdatevalue#!}"; } }
        public string descriptionvalue { get { return "{!#descriptionvalue#!}"; } }
        public string emailvalue { get { return "{!#emailvalue#!}"; } }
        public string phonevalue { get { return "{!#phonevalue#!}"; } }

        public string rankingvalue { get { return "{!#rankingvalue#!}"; } }

        public string defaulttext { get { return "{!#defaulttext#!}"; } }
        public string loadingtext { get { return "{!#loadingtext#!}"; } }
        public string errorText { get { return "{!#errorText#!}"; } }
        /// <summary>
        /// The property loaderEnabled returns the token keyed loaderhidden.
        /// </summary>
        public string loaderEnabled { get { return "{!#loaderhidden#!}"; } }
        public string whiteLoader { get { return "{!#whiteLoader#!}"; } }


        /// <summary>
        /// Six numbered image-path tokens, 0 to 5, plus a separate one for the logo.
        /// </summary>
        public string imgpath0 { get { return "{!#imgpath0#!}"; } }
        public string imgpath1 { get { return "{!#imgpath1#!}"; } }
        public string imgpath2 { get { return "{!#imgpath2#!}"; } }
        public string imgpath3 { get { return "{!#imgpath3#!}"; } }
        public string imgpath4 { get { return "{!#imgpath4#!}"; } }
        public string imgpath5 { get { return "{!#imgpath5#!}"; } }
        public string imgpathlogo { get { return "{!#imgpathlogo#!}"; } }

        public string loaderimgpath { get { return "{!#loaderimgpath#!}"; } }

        public string imgpathbg { get { return "{!#imgpathbg#!}"; } }

        public string industryValue { get { return "{!#industryValue#!}"; } }
        public string industry { get { return "{!#industry#!}"; } }

        public string city { get { return "{!#city#!}"; } }
        public string cityValue { get { return "{!#cityValue#!}"; } }
    }

}
