using System.Text.RegularExpressions;

namespace Fennotix.AMOffice.Base.ATANo
{
    /// <summary>
    /// ATA numbers (chapter, section, subject), e.g. 21-30-00.
    /// </summary>
    public static class ATANo
    {
        /// <summary>
        /// Writes an ATA number as chapter-section-subject: the digits in pairs joined by hyphens,
        /// the rest in the last part ("213000" and "21 30 00" give "21-30-00", "2130001" gives
        /// "21-30-001"). A text with other characters than digits, blanks, dots and hyphens stays
        /// as it is, trimmed; null gives "".
        /// </summary>
        public static string FormatATANo(string atano)
        {
            if (atano == null)
            {
                return string.Empty;
            }
            atano = atano.Trim();
            if (!Regex.IsMatch(atano, @"^[\d\s.\-]*$"))
            {
                return atano;
            }
            string digits = Regex.Replace(atano, @"\D", "");
            List<string> parts = new List<string>();
            for (int i = 0; i < digits.Length; i += 2)
            {
                parts.Add(parts.Count == 2 ? digits.Substring(i) : digits.Substring(i, Math.Min(2, digits.Length - i)));
                if (parts.Count == 3)
                {
                    break;
                }
            }
            return string.Join("-", parts);
        }
    }
}
