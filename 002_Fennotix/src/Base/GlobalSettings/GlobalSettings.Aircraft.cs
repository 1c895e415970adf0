using Fennotix.AMOffice.Base.OpTime;

namespace Fennotix.Base.GlobalSettings
{
    /// <summary>
    /// The company's defaults for aircraft.
    /// </summary>
    public partial class GlobalSettings
    {
        /// <summary>
        /// The warning limit a new aircraft starts with: a warning 10 hours, 10 landings and 10
        /// cycles or counter units before a maturity.
        /// </summary>
        public static OperationTimeInterval GetDefaultWarnLimit()
        {
            return new OperationTimeInterval { Hours = 10, Landings = 10, Cycle1 = 10, Cycle2 = 10, Cycle3 = 10, Cycle4 = 10, Counter1 = 10, Counter2 = 10, Counter3 = 10, Counter4 = 10 };
        }
    }
}
