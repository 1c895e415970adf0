using AMOfficeShared.Base.BasicObjects;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// The operation times of an aircraft or a part on a day: hours and minutes, landings, four
    /// cycle counts and four counters.
    /// </summary>
    public class OperationTime : BasicObject
    {
        #region Fields

        private DateTime _Dated;
        private int _Hours;
        private int _Minutes;
        private int _Landings;
        private float _Cycles1;
        private float _Cycles2;
        private float _Cycles3;
        private float _Cycles4;
        private float _Counter1;
        private float _Counter2;
        private float _Counter3;
        private float _Counter4;
        private int _CreatedBy;
        private int _EditedBy;
        private bool _WasAnnualInspection;
        private int _Type;

        #endregion

        #region Properties

        /// <summary>
        /// The day the times were recorded.
        /// </summary>
        public DateTime Dated
        {
            get { return _Dated; }
            set { _Dated = value; }
        }

        public int Hours
        {
            get { return _Hours; }
            set { _Hours = value; }
        }

        public int Minutes
        {
            get { return _Minutes; }
            set { _Minutes = value; }
        }

        public int Landings
        {
            get { return _Landings; }
            set { _Landings = value; }
        }

        public float Cycles1
        {
            get { return _Cycles1; }
            set { _Cycles1 = value; }
        }

        public float Cycles2
        {
            get { return _Cycles2; }
            set { _Cycles2 = value; }
        }

        public float Cycles3
        {
            get { return _Cycles3; }
            set { _Cycles3 = value; }
        }

        public float Cycles4
        {
            get { return _Cycles4; }
            set { _Cycles4 = value; }
        }

        public float Counter1
        {
            get { return _Counter1; }
            set { _Counter1 = value; }
        }

        public float Counter2
        {
            get { return _Counter2; }
            set { _Counter2 = value; }
        }

        public float Counter3
        {
            get { return _Counter3; }
            set { _Counter3 = value; }
        }

        public float Counter4
        {
            get { return _Counter4; }
            set { _Counter4 = value; }
        }

        /// <summary>
        /// Id of the user who created the record.
        /// </summary>
        public int CreatedBy
        {
            get { return _CreatedBy; }
            set { _CreatedBy = value; }
        }

        /// <summary>
        /// Id of the user who last changed the record.
        /// </summary>
        public int EditedBy
        {
            get { return _EditedBy; }
            set { _EditedBy = value; }
        }

        public bool WasAnnualInspection
        {
            get { return _WasAnnualInspection; }
            set { _WasAnnualInspection = value; }
        }

        /// <summary>
        /// Type of the user who created the record.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        #endregion
    }
}
