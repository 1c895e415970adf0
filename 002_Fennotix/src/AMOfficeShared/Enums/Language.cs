namespace AMOfficeShared.Enums
{
    /// <summary>
    /// The language of the program's texts. The files spell German in several ways; all of them
    /// are the one value 0, as GlobalFunctions.SetLanguage numbers it.
    /// </summary>
    public enum Language
    {
        German = 0,
        GERMAN = German,
        de = German,
        deDE = German,
        English = 1,
        ENGLISH = English,
        en = English,
        enUS = English
    }
}
