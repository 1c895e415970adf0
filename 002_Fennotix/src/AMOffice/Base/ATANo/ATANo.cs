namespace Fennotix.AMOffice.Base.ATANo
{
    /// <summary>
    /// ATA chapter numbers ("xx-xx-xx").
    /// </summary>
    public class ATANo
    {
        /// <summary>
        /// The number in the form "xx-xx-xx": the digits are taken in pairs, missing pairs become
        /// "00". Text without digits stays as it is (trimmed); null gives "".
        /// </summary>
        public static string FormatATANo(string ataNo)
        {
            string digits = string.Concat((ataNo ?? string.Empty).Where(char.IsDigit));
            if (digits.Length == 0)
                return (ataNo ?? string.Empty).Trim();
            digits = digits.PadRight(6, '0');
            return digits.Substring(0, 2) + "-" + digits.Substring(2, 2) + "-" + digits.Substring(4);
        }
    }
}
