/*
 * Holds five flags recording whether the site, contact, info, endorsement and details tab pages
 * have been loaded. Callers set the flags through the properties and clear them all with
 * ResetTabPages. The constructor calls ResetTabPages, so a new instance starts with every tab
 * marked unloaded.
 */
#region Using

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web;
using Welririx.UI.Web.Controls;

#endregion

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// The class has no link to ViewState or Session, so its flags last only as long as the
    /// instance that holds them.
    /// </summary>
    public class TabPageState
    {
        private bool _SiteIsLoaded;
        private bool _ContactIsLoaded;
        private bool _InfoIsLoaded;
        private bool _EndorsementIsLoaded;
        private bool _DetailsIsLoaded;

        public TabPageState()
        {
            ResetTabPages();
        }

        #region friend Members

        public bool SiteIsLoaded
        {
            get { return _SiteIsLoaded; }
            set { _SiteIsLoaded = value; }
        }

        public bool ContactIsLoaded
        {
            get { return _ContactIsLoaded; }
            set { _ContactIsLoaded = value; }
        }

        public bool InfoIsLoaded
        {
            get { return _InfoIsLoaded; }
            set { _InfoIsLoaded = value; }
        }

        public bool EndorsementIsLoaded
        {
            get { return _EndorsementIsLoaded; }
            set { _EndorsementIsLoaded = value; }
        }

        public bool DetailsIsLoaded
        {
            get { return _DetailsIsLoaded; }
            set { _DetailsIsLoaded = value; }
        }

        /// <summary>
        /// A new tab flag needs its own line here too, or a reset would leave it set.
        /// </summary>
        public void ResetTabPages()
        {
            _SiteIsLoaded = false;
            _ContactIsLoaded = false;
            _InfoIsLoaded = false;
            _EndorsementIsLoaded = false;
            _DetailsIsLoaded = false;
        }
        #endregion
    }
}
