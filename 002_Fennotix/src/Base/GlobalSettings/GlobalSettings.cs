namespace Fennotix.Base.GlobalSettings
{
    /// <summary>
    /// The settings that hold for every user of the company (Session.GlobalSettings).
    /// </summary>
    public partial class GlobalSettings
    {
        #region Fields

        private bool _ShowATANoWithHyphen = true;

        #endregion

        #region Properties

        /// <summary>
        /// True when ATA numbers are shown as formatted (21-30-00); false shows them without
        /// hyphens.
        /// </summary>
        public bool ShowATANoWithHyphen
        {
            get { return _ShowATANoWithHyphen; }
            set { _ShowATANoWithHyphen = value; }
        }

        #endregion
    }
}
