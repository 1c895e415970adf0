namespace Fennotix.AMOffice.Base
{
    /// <summary>
    /// The forms of an aircraft.
    /// </summary>
    public class Form
    {
        /// <summary>
        /// Form types (FormHeader.TypeId) the library refers to by name.
        /// </summary>
        public enum Types
        {
            ADSBOverview = 7
        }
    }
}
