/*
 * Holds one maintenance interval: its unit type, its length and where it begins, and turns these
 * into display text. Both view properties and ToString append the same unit text, which the Unit
 * property derives from the stored type.
 */
using AMOfficeShared.Base.BasicObjects;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// A maintenance interval: every Interval units of its type, beginning at IntervalBegin.
    /// </summary>
    public partial class MaintenanceInterval : BasicObject
    {
        #region Enums

        /// <summary>
        /// The unit an interval counts in. Cycles and counters are 8 to 15.
        /// </summary>
        public enum IntervalTypes
        {
            HOURS = 1,
            LANDINGS = 2,
            DAYS = 3,
            MONTHS = 4,
            YEARS = 5,
            CYCLES1 = 8,
            CYCLES2 = 9,
            CYCLES3 = 10,
            CYCLES4 = 11,
            COUNTER1 = 12,
            COUNTER2 = 13,
            COUNTER3 = 14,
            COUNTER4 = 15
        }

        #endregion

        #region Fields

        /// <summary>
        /// Stored as a plain int rather than as IntervalTypes, so any number can be held, including
        /// 6 and 7, which have no enum member.
        /// </summary>
        private int _Type;
        private float _Interval;
        private float _IntervalBegin;

        #endregion

        #region Constructor

        public MaintenanceInterval()
        {
        }

        /// <summary>
        /// Fills the fields directly and so never calls DataChange; only the Type setter flags a
        /// change.
        /// </summary>
        public MaintenanceInterval(int type, float interval, float intervalBegin)
        {
            _Type = type;
            _Interval = interval;
            _IntervalBegin = intervalBegin;
        }

        #endregion

        #region Properties

        /// <summary>
        /// An IntervalTypes value.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            // Calls DataChange on every set, even when the value does not change.
            set
            {
                _Type = value;
                DataChange();
            }
        }

        /// <summary>
        /// The interval with its unit, e.g. "100 h".
        /// </summary>
        public string ViewInterval
        {
            // Uses float.ToString() with the current culture, so 1.5 can show as "1,5 h" under a
            // culture that uses a decimal comma.
            get { return _Interval.ToString() + " " + Unit; }
        }

        /// <summary>
        /// The begin with its unit.
        /// </summary>
        public string ViewIntervalBegin
        {
            get { return _IntervalBegin.ToString() + " " + Unit; }
        }

        private string Unit
        {
            get
            {
                switch ((IntervalTypes)_Type)
                {
                    case IntervalTypes.HOURS: return "h";
                    case IntervalTypes.LANDINGS: return "Ldg";
                    case IntervalTypes.DAYS: return "d";
                    case IntervalTypes.MONTHS: return "M";
                    case IntervalTypes.YEARS: return "Y";
                    // Cycles and counters show their enum name, so type 8 with interval 500 gives
                    // "500 CYCLES1". An undefined type such as 6 shows as the number "6".
                    default: return ((IntervalTypes)_Type).ToString();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Joins the interval and the begin, both with their unit; type 1 with 100 and 0 gives "100
        /// h / 0 h".
        /// </summary>
        public override string ToString()
        {
            return ViewInterval + " / " + ViewIntervalBegin;
        }

        #endregion
    }
}
