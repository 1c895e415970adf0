using System.Globalization;

namespace AMOfficeShared
{
    /// <summary>
    /// Helpers shared by the server, the CLI and the library.
    /// </summary>
    public static class GlobalFunctions
    {
        #region Exceptions

        /// <summary>
        /// Returns the message of the exception followed by the messages of all inner exceptions.
        /// </summary>
        public static string GetCompleteExceptionMessage(Exception ex)
        {
            string message = ex.Message;
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                message += " " + ex.Message;
            }
            return message;
        }

        #endregion

        #region Dates

        /// <summary>
        /// True when the value holds a real date: not null and after 1900-01-01, so the
        /// DateTime.MinValue that stands for "not set" is not valid.
        /// </summary>
        public static bool IsValidDate(DateTime? date)
        {
            return date.HasValue && date.Value > new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// True when the date is valid and another day than today.
        /// </summary>
        public static bool IsValidDateAndNotToday(DateTime date)
        {
            return IsValidDate(date) && date.Date != DateTime.Today;
        }

        /// <summary>
        /// The duration as seconds with milliseconds, e.g. "1.250 s".
        /// </summary>
        public static string FormatMilliseconds(TimeSpan duration)
        {
            return duration.TotalSeconds.ToString("0.000", CultureInfo.InvariantCulture) + " s";
        }

        #endregion

        #region Paths

        /// <summary>
        /// The path without the characters a path may not hold.
        /// </summary>
        public static string GetValidPathName(string path)
        {
            return string.Concat(path.Where(c => !Path.GetInvalidPathChars().Contains(c)));
        }

        /// <summary>
        /// The name with every character a file name may not hold replaced by "_".
        /// </summary>
        public static string GetValidFileName(string name)
        {
            return string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c));
        }

        #endregion

        #region Environment

        /// <summary>
        /// Sets the UI culture the resources are read in: 0 German, any other value English.
        /// </summary>
        public static void SetLanguage(int language)
        {
            CultureInfo culture = new CultureInfo(language == (int)Enums.Language.German ? "de-DE" : "en-US");
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// True when the process runs with root (administrator) rights.
        /// </summary>
        public static bool IsRootUser()
        {
            return Environment.IsPrivilegedProcess;
        }

        #endregion

        #region String extensions

        /// <summary>
        /// True when the text is a time of day in the given format. An hour may have one digit,
        /// so "7:00:00" passes "HH:mm:ss" as "07:00:00" does.
        /// </summary>
        public static bool IsValidTimeString(this string s, string format)
        {
            return DateTime.TryParseExact(s, format.Replace("HH", "H"), CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// True when a file can be created in the folder. An empty folder stands for the current
        /// directory, as Path.GetDirectoryName gives it for a bare file name.
        /// </summary>
        public static bool IsFolderWritable(this string? path)
        {
            try
            {
                string testFile = Path.Combine(string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() : path, Path.GetRandomFileName());
                using (File.Create(testFile, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cuts the text to at most maxLength characters.
        /// </summary>
        public static string TruncateString(this string s, int maxLength)
        {
            return s.Length <= maxLength ? s : s.Substring(0, maxLength);
        }

        #endregion
    }
}
