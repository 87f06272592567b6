/*
 * Builds HTML strings for an info panel by taking HTML templates from resources and replacing
 * their marker tokens with localized text and with file URLs of images written to the temp folder.
 * The base class renders a not-linked page, a loading page and an error page. Derived classes
 * override GetContent to render an entity for a given connection controller. TryGetDbId searches
 * the connection controllers for one whose storage maps an entity ID. AddressBookInfo resolves its
 * linked ID as an account or a contact and hands rendering to AccountInfo or ContactInfo.
 */
using System;
using OutlookPlugin.Properties;
using AlvaFen;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Security;

namespace OutlookPlugin.Forms.LinkedInfo
{
    class EntityInfoBase
    {
        protected string oLinkedId;
        /// <summary>
        /// Set only by the three-argument constructor; AddressBookInfo uses it as the key for its
        /// PStorage lookups.
        /// </summary>
        protected string pLinkedId;
        public EntityInfoBase()
        {
        }
        public EntityInfoBase(string dbID, string plinkedId, string olinkedId)
        {
            this.dbID = dbID;
            this.pLinkedId = plinkedId;
            this.oLinkedId = olinkedId;
        }
        /// <summary>
        /// Left null by the parameterless constructor, which the not-linked fallback uses.
        /// </summary>
        public string dbID { get; private set; }
        /// <summary>
        /// Return null for null argument or ID not found in mapping table and db id string in other case
        /// </summary>
        /// <param name="EntityId"></param>
        /// <returns></returns>
        public static string TryGetDbId(string EntityId)
        {
            // Returns before any controller is touched, so a null ID never acquires database
            // access.
            if (EntityId == null)
                return null;
            //do for all controlers
            foreach (Core.ConnectionControler cnController in LocalContent.GetCCManager().GetControlers())
            {
                // Access is taken before the try so that the finally releases it even when the
                // match returns from inside the try.
                cnController.GetDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.DBStorage);
                try
                {   // get O..->P.. mappings item
                    // The first controller in GetControlers order whose OAStorage maps the ID
                    // wins; controllers without OAStorage are skipped.
                    if (cnController.DataSources.OAStorage != null && cnController.DataSources.OAStorage.GetMappingsItemByID(EntityId) != null)
                    {
                        //Record found (not empty)
                        return cnController.dbID;
                    }
                }
                finally
                {
                    cnController.RemoveDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.DBStorage);
                }
            }
            // Reached when there are no controllers or none of them maps the ID.
            return null;
        }
        /// <summary>
        /// Return info for not loaded condition
        /// </summary>
        /// <returns></returns>
        protected string GetNotLinked()
        {
            var markers = new HtmlMarkers();
            // Fills the not-linked template with the localized panel title and default text.
            return Resources.webSchemaInfo
                .Replace(markers.titlevalue, AlvaFen.LocalContent.GetLanguageHelper().GetText("TorleviaInfoPanelTitle"))
                .Replace(markers.defaulttext, AlvaFen.LocalContent.GetLanguageHelper().GetText("defaulttext"));
        }
        /// <summary>
        /// Loader html
        /// </summary>
        /// <returns></returns>
        public string GetLoader()
        {
            var markers = new HtmlMarkers();
            // The loader GIF is written to the temp folder first, so the template receives a file
            // URL rather than embedded image data.
            var content = Resources.webSchemaLoading
                .Replace(markers.whiteLoader, saveImgFromResxToTemp(Resources.white_loader, "white_loader", "gif"))
                .Replace(markers.titlevalue, AlvaFen.LocalContent.GetLanguageHelper().GetText("TorleviaInfoPanelTitle"))
                .Replace(markers.loadingtext, AlvaFen.LocalContent.GetLanguageHelper().GetText(NameOf<HtmlMarkers>.Property(x => x.loadingtext)));
            return content;
        }
        protected string GetError()
        {
            var markers = new HtmlMarkers();

            // Fills the error template with the panel title and the localized loading-failure
            // text.
            var content = Resources.webSchemaError
                .Replace(markers.titlevalue, LocalContent.GetLanguageHelper().GetText("TorleviaInfoPanelTitle"))
                .Replace(markers.errorText, LocalContent.GetLanguageHelper().GetText("loadingFailed"));
            return content;
        }
        protected string PostProcessText(string text)
        {
            // Null, empty or whitespace-only text becomes the localized "Empty" text, and the
            // result is then escaped with SecurityElement.Escape, so "  " gives the "Empty" text
            // and "a<b" gives "a&lt;b".
            return escape_html(string.IsNullOrEmpty(text) ? AlvaFen.LocalContent.GetLanguageHelper().GetText("Empty") : (string.IsNullOrEmpty(text.Trim()) ? AlvaFen.LocalContent.GetLanguageHelper().GetText("Empty") : text));
        }
        private string escape_html(string str)
        {
            return SecurityElement.Escape(str);
        }
        public virtual string GetContent(Core.ConnectionControler cControler)
        {
            return this.GetNotLinked();
        }
        private string MarkerReplace(string source, string mark, string value)
        {
            return source.Replace(mark, value);
        }
        private string textPostProcess(string text)
        {
            // Same "Empty" substitution as PostProcessText, but the result is returned without
            // HTML escaping.
            if (string.IsNullOrEmpty(text))
            {
                return AlvaFen.LocalContent.GetLanguageHelper().GetText("Empty");
            }
            if (string.IsNullOrEmpty(text.Trim()))
            {
                return AlvaFen.LocalContent.GetLanguageHelper().GetText("Empty");
            }
            return text;
        }
        
        /// <summary>
        /// The document is passed by ref so the caller's string is replaced. Each marker gets the
        /// URL of a PNG named after its enum member, for example "ranking0.png".
        /// </summary>
        protected void ReplaceImageMarkers(ref  string htmlDoc)
        {
            var markers = new HtmlMarkers();
            htmlDoc = htmlDoc
                .Replace(markers.imgpath0, saveImgFromResxToTemp(Resources.ranking_0, Enum.GetName(typeof(RankingStars), RankingStars.ranking0), "png"))
                .Replace(markers.imgpath1, saveImgFromResxToTemp(Resources.ranking_1, Enum.GetName(typeof(RankingStars), RankingStars.ranking1), "png"))
                .Replace(markers.imgpath2, saveImgFromResxToTemp(Resources.ranking_2, Enum.GetName(typeof(RankingStars), RankingStars.ranking2), "png"))
                .Replace(markers.imgpath3, saveImgFromResxToTemp(Resources.ranking_3, Enum.GetName(typeof(RankingStars), RankingStars.ranking3), "png"))
                .Replace(markers.imgpath4, saveImgFromResxToTemp(Resources.ranking_4, Enum.GetName(typeof(RankingStars), RankingStars.ranking4), "png"))
                .Replace(markers.imgpath5, saveImgFromResxToTemp(Resources.ranking_5, Enum.GetName(typeof(RankingStars), RankingStars.ranking5), "png"));
        }
        private string FillImages(string content, bool showLoader)
        {
            var markers = new HtmlMarkers();
            // An empty string leaves the loader visible, and "hidden" hides it.
            content = content.Replace(markers.loaderEnabled, showLoader ? string.Empty : "hidden");
            content = content.Replace(markers.loaderimgpath, saveImgFromResxToTemp(Resources.loader, "loader", "gif"));
            content = content.Replace(markers.imgpathbg, saveImgFromResxToTemp(Resources.bg_body, "bg_body", "png"));
            return content;
        }

        protected string saveImgFromResxToTemp(Image img, string name, string extension = "png")
        {
            // Path.GetTempPath ends with a directory separator, so name and extension append
            // directly, for example "%TEMP%\loader.gif".
            string path = string.Format("{0}{1}.{2}", Path.GetTempPath(), name, extension);
            // An existing file is reused and not overwritten, so whichever image was first saved
            // under a name stays in use.
            if (!LocalContent.GetFileHelper().FileExists(path))
                img.Save(path);

            return string.Format("{0}{1}",
                  @"file:///",
                  path.Replace("\\", "/")
              );
        }

        /// <summary>
        /// Default size pair (1000, 550), which derived classes may override.
        /// </summary>
        public virtual Tuple<int, int> GetDimensions()
        {
            return new Tuple<int, int>(1000, 550);
        }

        public class NameOf<Entity>
        {
            public static string Property<TProp>(Expression<Func<Entity, TProp>> expression)
            {
                // Only a direct member access works. A body such as a method call is not a
                // MemberExpression and throws ArgumentException.
                var member = expression.Body as MemberExpression;
                if (member == null)
                    throw new ArgumentException("'expression' should be a member expression");
                return member.Member.Name;
            }
        }
    }

    class AddressBookInfo : EntityInfoBase
    {
        /// <summary>
        /// The private constructor means an AddressBookInfo can only be created with an ID.
        /// </summary>
        private AddressBookInfo() { }
        public AddressBookInfo(string dbID, string pLinkedId) : base(dbID, pLinkedId, null) { }
        public override string GetContent(Core.ConnectionControler cController)
        {
            // Restore all indirect fields
            if (!string.IsNullOrEmpty(pLinkedId))
            {
                // get Account
                var account = cController.DataSources.PStorage.GetAccount(this.pLinkedId);
                // The account lookup runs first, so an ID that resolves as both an account and a
                // contact renders as an account.
                if (account != null)
                    return new AccountInfo(this.dbID, pLinkedId).GetContent(cController);
                // get Contact
                var contact = cController.DataSources.PStorage.GetContact(this.pLinkedId);
                // When neither lookup matches, or the linked ID is empty, a plain EntityInfoBase
                // renders the not-linked page.
                if (contact != null)
                    return new ContactInfo(this.dbID, pLinkedId).GetContent(cController);
                // Do not render for empty
                return new EntityInfoBase().GetContent(cController);
            }

            // Do not render for empty
            return new EntityInfoBase().GetContent(cController);
        }
    }
}
