using System.Reflection;

namespace AMOfficeShared
{
    /// <summary>
    /// The configuration of the program as the library sees it: its version.
    /// </summary>
    public class BaseConfiguration : IDisposable
    {
        #region Properties

        /// <summary>
        /// Version of the AMOffice library.
        /// </summary>
        public string AMOVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
