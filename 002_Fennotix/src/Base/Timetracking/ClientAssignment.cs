using AMOfficeShared.Base.BasicObjects;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// An assignment (a job a stamp can be booked on) as the server sends it.
    /// </summary>
    public class ClientAssignment : BasicObject
    {
        #region Constructor

        public ClientAssignment(grpc.Assignment assignment)
        {
            Guid = Guid.Parse(assignment.Guid);
            NameDe = assignment.NameDe;
            NameEn = assignment.NameEn;
            Active = assignment.Active;
        }

        #endregion

        #region Properties

        public string NameDe { get; set; }

        public string NameEn { get; set; }

        public bool Active { get; set; }

        #endregion
    }
}
