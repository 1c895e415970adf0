using AMOfficeShared.Base.BasicObjects;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// A holiday of the company's own as the server sends it.
    /// </summary>
    public class ClientCustomHoliday : BasicObject
    {
        #region Constructor

        public ClientCustomHoliday(grpc.CustomHoliday holiday)
        {
            Guid = Guid.Parse(holiday.Guid);
            NameDe = holiday.NameDe;
            NameEn = holiday.NameEn;
            // The server sends the date as midnight UTC of that date.
            Date = DateOnly.FromDateTime(holiday.Date.ToDateTime());
        }

        #endregion

        #region Properties

        public string NameDe { get; set; }

        public string NameEn { get; set; }

        public DateOnly Date { get; set; }

        #endregion
    }
}
