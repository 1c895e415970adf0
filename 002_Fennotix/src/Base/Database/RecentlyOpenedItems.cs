namespace Fennotix.Base.Database
{
    /// <summary>
    /// The records the program's user opened last: the table name without its "TT_" prefix and
    /// the record's guid, newest first.
    /// </summary>
    public static class RecentlyOpenedItems
    {
        #region Fields

        private static readonly List<KeyValuePair<string, Guid>> _Items = new List<KeyValuePair<string, Guid>>();

        #endregion

        #region Properties

        public static List<KeyValuePair<string, Guid>> Items
        {
            get { return _Items; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes a deleted record out of the list.
        /// </summary>
        public static void DeleteItem(string table, Guid guid)
        {
            lock (_Items)
            {
                _Items.RemoveAll(i => i.Key == table && i.Value == guid);
            }
        }

        #endregion
    }
}
