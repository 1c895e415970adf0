using System.Collections.Concurrent;
using ERP.Article;

namespace Fennotix.Base.Iam
{
    /// <summary>
    /// What the session knows about aircraft: the edition its licence allows and the aircraft
    /// changed in it.
    /// </summary>
    public static partial class Session
    {
        #region Fields

        private static Dictionary<Guid, Article> _DictOfArticle;

        #endregion

        #region Licence

        /// <summary>
        /// True while the session holds no full licence. Licences are granted only by the vendor's
        /// licence server (WebserviceUrl, amos setlicense), and it grants none here (its stand-in
        /// refuses every request), so the session is the limited aircraft edition: only aircraft
        /// flagged as limited edition are listed.
        /// </summary>
        public static bool IsLimitedAircraftEdition
        {
            get { return true; }
        }

        /// <summary>
        /// True when the licence includes the ERP module; without a licence it does not.
        /// </summary>
        public static bool IsERPLicensed
        {
            get { return false; }
        }

        #endregion

        #region Aircraft

        /// <summary>
        /// The ERP articles by guid, loaded once; empty without the ERP licence.
        /// </summary>
        public static Dictionary<Guid, Article> DictOfArticle
        {
            get
            {
                if (_DictOfArticle == null)
                    _DictOfArticle = IsERPLicensed ? Article.LoadDictionary() : new Dictionary<Guid, Article>();
                return _DictOfArticle;
            }
        }

        /// <summary>
        /// The flag last set per registration ("1": changed) since the session started; views of
        /// an aircraft read it to know they must reload.
        /// </summary>
        public static ConcurrentDictionary<string, string> ChangedAircraft { get; } = new ConcurrentDictionary<string, string>();

        public static void SetAircraftChanged(string registration, string flag)
        {
            ChangedAircraft[registration ?? string.Empty] = flag;
        }

        #endregion
    }
}
