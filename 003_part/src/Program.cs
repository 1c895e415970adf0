/*
 * Runs a command-line tool that reads one command word and its options, checks them, and then
 * either runs the matching server or database job or prints a usage text. Main works in a fixed
 * order: set the language, parse the arguments, check the per-command arguments, check root rights
 * and config readability, start logging, open and test the local database link, and finally
 * dispatch. Long jobs run on the shared bgWorker, and Main waits for them. Jobs send negative
 * progress codes to BackgroundWorker_ProgressChanged, which turns them into console lines. Two of
 * those codes start and stop a second worker that draws a spinner, using the shared
 * _stopInfiniteProgress and _isMinus flags.
 */
using AMOfficeDBConnector;
using AMOfficeShared;
using AMOfficeShared.Enums;
using static AMOfficeShared.Logging;
using AMODBServerApps;
using AMOServerCLI;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;

class Program
{
    /// <summary>
    /// Runs the one selected job off the main thread, and its events are wired in Main just before
    /// dispatch. Jobs that run synchronously in Main never start it, so Main's wait loop ends at
    /// once for them.
    /// </summary>
    private static readonly BackgroundWorker bgWorker = new BackgroundWorker();
    /// <summary>
    /// Runs only the spinner loop. It is started and stopped from BackgroundWorker_ProgressChanged
    /// when a job reports codes -7/-25 and -9.
    /// </summary>
    private static readonly BackgroundWorker bgWorkerInfiniteProgress = new BackgroundWorker();
    /// <summary>
    /// Chooses which of the two spinner frames is drawn next. It is read and flipped only inside
    /// the spinner loop.
    /// </summary>
    private static bool _isMinus = true;
    /// <summary>
    /// Maps two-letter day names to one bit per day, from Sunday = 1 up to Saturday = 64. German
    /// and English names for the same day share a bit, so a full week ORs to 127. Lookups use the
    /// default comparer, which is case-sensitive, so "mo" is rejected while "Mo" is accepted.
    /// </summary>
    private static readonly Dictionary<string, int> DictWeekdays = new Dictionary<string, int>
    {
        { "So", 1 },
        { "Mo", 2 },
        { "Di", 4 },
        { "Tu", 4 },
        { "Mi", 8 },
        { "We", 8 },
        { "Do", 16 },
        { "Th", 16 },
        { "Fr", 32 },
        { "Sa", 64 }
    };

    /// <summary>
    /// AMOS Commands
    /// </summary>
    private enum AMOS_FUNCTIONS
    {
        /// <summary>
        /// These values are held as a plain int in amosFunction and travel that way inside the
        /// worker argument array. Zero means no command word was seen, and every later switch then
        /// skips it.
        /// </summary>
        AMOS_NOTHING = 0,
        AMOS_STATUS = 1,
        AMOS_START = 2,
        AMOS_RESTART = 3,
        AMOS_STOP = 4,

        AMOS_DBCREATE = 10,
        AMOS_DBBACKUP = 11,
        AMOS_DBRESTORE = 12,
        AMOS_DBCLEANUP = 13,
        AMOS_DBPASSWORD = 14,
        AMOS_BASEDATAIMPORT = 15,

        AMOS_SET_LICENSE = 20,
        AMOS_LIST_UPDATES = 21,

        AMOS_SHOW_LOG = 22,
        AMOS_AUTOMATED_BACKUP = 23,

        AMOS_ENCRYPT_SETTINGS = 24,
        AMOS_CONFIG = 30,
        AMOS_VERSION = 31,
        AMOS_UNLOCK_ALL_WORKSTATIONS = 32,
        AMOS_LIST_DOCUMENT_UPDATES = 33,
        AMOS_INSTALL_DOCUMENT_UPDATE = 34
    }

    #region Main

    /// <summary>
    /// Each failed check prints a message and returns, so no later stage runs. Any exception not
    /// caught in an inner block ends up in the outer catch, which prints the exception message
    /// through the ErrorOccurred text.
    /// </summary>
    static void Main(string[] args)
    {
        try
        {
            // The same index serves both argument passes, and each pass resets it to zero.
            int i = 0;

            int amosFunction = (int)AMOS_FUNCTIONS.AMOS_NOTHING;

            string sourceFile = string.Empty;
            string dbOldPwd = string.Empty;
            string dbNewPwd = string.Empty;
            string dbNewPwdRepeat = string.Empty;
            string oldLicense = string.Empty;
            string newLicense = string.Empty;
            string lang = string.Empty;
            string licenseFilename = string.Empty;
            string licenseParam = string.Empty;
            string destDir = string.Empty;
            int weekdays = -1;
            string startTime = string.Empty;
            string retentionDays = string.Empty;

            bool force = false;
            bool helptext = false;
            bool analyze = true;
            bool askPassword = false;

            // With no arguments, or only empty ones, the tool prints the default usage and stops
            // before any language is set.
            if (args.Length == 0 || args.All(string.IsNullOrEmpty))
            {
                Console.WriteLine(Resources.UsageDefault);
                return;
            }

            // Set CLI language
            // ****************
            for (i = 0; i < args.Length; i++)
            {
                // This first pass runs before the main parse, so every usage or error text printed
                // later already uses the chosen language. "de" selects German and any other value
                // selects English; a trailing "--lang" with no value ends the program silently.
                if (args[i] == "--lang")
                {
                    if (i + 1 >= args.Length)
                    {
                        return;
                    }
                    lang = args[++i];
                    GlobalFunctions.SetLanguage(lang == "de" ? (int)Language.German : (int)Language.English);
                }
            }

            // read args
            // *********
            for (i = 0; i < args.Length; i++)
            {
                // When several command words appear, the last one wins, so "status start" runs
                // start. An option value is consumed with ++i, so a value that spells a command
                // word, such as "-f status", is never read as a command.
                switch (args[i])
                {
                    case "repairdocuments": // not yet implemented
                        break;
                    case "listupdates": // not yet implemented
                        break;
                    case "":
                        break;
                    case "status":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_STATUS;
                        break;
                    case "start":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_START;
                        break;
                    case "restart":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_RESTART;
                        break;
                    case "stop":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_STOP;
                        break;
                    case "dbcreate":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_DBCREATE;
                        break;
                    case "dbbackup":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_DBBACKUP;
                        break;
                    case "dbrestore":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_DBRESTORE;
                        break;
                    case "dbcleanup":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP;
                        break;
                    case "changepassword":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD;
                        break;
                    case "setlicense":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE;
                        break;
                    case "basedataimport":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT;
                        break;
                    case "showlog":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_SHOW_LOG;
                        break;
                    case "automatedbackup":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_AUTOMATED_BACKUP;
                        break;
                    case "encryptsettings":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_ENCRYPT_SETTINGS;
                        break;
                    case "config":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_CONFIG;
                        break;
                    case "version":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_VERSION;
                        break;
                    case "unlock_all_workstations":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS;
                        break;
                    case "list_document_updates":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_LIST_DOCUMENT_UPDATES;
                        break;
                    case "install_document_update":
                        amosFunction = (int)AMOS_FUNCTIONS.AMOS_INSTALL_DOCUMENT_UPDATE;
                        break;
                    // The help text shown is for the command seen so far. "status -h" prints the
                    // status usage, while "-h status" prints the general usage because no command
                    // is known yet. The helptext flag then stops the program right after parsing,
                    // and any further -h prints again.
                    case "--help":
                    case "-h":
                        helptext = true;
                        printHelp(amosFunction);
                        break;
                    // Every option that takes a value returns without output when it is the last
                    // argument, so nothing after it is checked or run.
                    case "-c":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        licenseFilename = args[++i];
                        break;
                    case "-d":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        destDir = args[++i];
                        break;
                    case "-f":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        sourceFile = args[++i];
                        break;
                    case "-i":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        licenseParam = args[++i];
                        break;
                    case "-l":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        oldLicense = args[++i];
                        break;
                    case "-m":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        dbOldPwd = args[++i];
                        break;
                    case "-n":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        newLicense = args[++i];
                        break;
                    case "-p":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        dbNewPwd = args[++i];
                        break;
                    case "-r":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        dbNewPwdRepeat = args[++i];
                        break;
                    case "-s":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        
                        // A bare hour or hour:minute is padded to three parts before validation.
                        // For example, "22:30" becomes "22:30:00" and "7" becomes "7:00:00". A
                        // string that fails the HH:mm:ss check, or throws, leaves startTime empty,
                        // and the automated backup check then reports the StartTime message.
                        try
                        {
                            startTime = args[++i];

                            string[] units = startTime.Split(':');

                            if (units.Length == 1)
                            {
                                startTime += ":00:00";
                            }
                            else if (units.Length == 2)
                            {
                                startTime += ":00";
                            }

                            if (!startTime.IsValidTimeString("HH:mm:ss"))
                            {
                                startTime = string.Empty;
                            }
                        }
                        catch (Exception)
                        {
                            startTime = string.Empty;
                        }
                        break;
                    case "-w":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }

                        try
                        {
                            // Any unknown name, for example "Mo,Xy", resets the whole mask to -1
                            // and stops reading the list. Names are trimmed first, so "Mo, Fr" is
                            // read the same as "Mo,Fr".
                            string[] inputWeekdays = args[++i].Split(',');

                            foreach (string weekday in inputWeekdays)
                            {
                                if (DictWeekdays.TryGetValue(weekday.Trim(), out var value))
                                {
                                    // Bit values are ORed into the mask, which starts from 0
                                    // at the first name (-1 only marks "no valid list"). For
                                    // example, "Mo,Fr" gives 2 | 32 = 34, and "Mo,Mo" gives 2.
                                    weekdays = (weekdays == -1 ? 0 : weekdays) | value;
                                }
                                else
                                {
                                    // -1 is the value the automated backup check treats as a
                                    // missing or invalid day list.
                                    weekdays = -1;
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            weekdays = -1;
                        }
                        break;
                    case "-x":
                        if (i + 1 >= args.Length)
                        {
                            return;
                        }
                        retentionDays = args[++i];

                        // When parsing fails, checkValue is 0, which passes the range test, but
                        // retentionDays is already empty. The accepted range is 0 to 365, so "30"
                        // is kept while "400", "-1" and "abc" all end up empty.
                        if (!int.TryParse(retentionDays, out var checkValue))
                        {
                            retentionDays = string.Empty;
                        }

                        if (checkValue < 0 || checkValue > 365)
                        {
                            retentionDays = string.Empty;
                        }
                        break;
                    // The following flags take no value. When both --analyze and --cleanup are
                    // given, the one given last decides the mode, and analyze is the default.
                    case "--force":
                        force = true;
                        break;
                    case "--password":
                        askPassword = true;
                        break;
                    case "--analyze":
                        analyze = true;
                        break;
                    case "--cleanup":
                        analyze = false;
                        break;
                    // The language value was already applied in the first pass, so here only its
                    // value is skipped, which keeps it from being read as a command.
                    case "--lang":
                        i++;
                        break;
                    default:
                        // Any unknown token prints the help for the command seen so far and ends
                        // the program without running anything.
                        printHelp(amosFunction);
                        return;
                }
            }

            // The help text was already printed during parsing.
            if (helptext)
            {
                return;
            }

            // --- CHECK ---
            switch (amosFunction)
            {
                // Creating the database is refused unless --force is given, and the refusal shows
                // the dbcreate usage text.
                case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                    if (!force)
                    {
                        Console.WriteLine(Resources.UsageDBCreate);
                        return;
                    }
                    break;
                // For a backup, -f names the target file. It must not be a directory, an existing
                // file is accepted only with --force, and its parent folder must be writable. The
                // existing file itself is deleted later, only after the database connection test
                // passes.
                case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                    if (sourceFile == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageDBBackup);
                        return;
                    }
                    if (Directory.Exists(sourceFile))
                    {
                        Console.WriteLine(string.Format(Resources.ErrorFileIsDirectory, sourceFile));
                        return;
                    }
                    if (File.Exists(sourceFile))
                    {
                        if (!force)
                        {
                            Console.WriteLine(string.Format(Resources.ErrorFileExistsForce, sourceFile));
                            return;
                        }
                    }
                    if (!Path.GetDirectoryName(sourceFile).IsFolderWritable())
                    {
                        Console.WriteLine(Resources.NoWritePermission);
                        return;
                    }
                    break;
                // A restore always needs --force, since it replaces the current database, and the
                // -f backup file must exist.
                case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                    if (sourceFile == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageDBRestore);
                        return;
                    }

                    if (!force)
                    {
                        Console.WriteLine(Resources.ErrorDBExistsForce);
                        return;
                    }

                    if (!File.Exists(sourceFile))
                    {
                        Console.WriteLine(string.Format(Resources.ErrorBackupNotExist, sourceFile));
                        return;
                    }
                    break;
                // All three password values (-m, -p, -r) must be given. Whether the two new values
                // match is left to ChangeAdminPassword.
                case (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD:
                    if (dbOldPwd == string.Empty || dbNewPwd == string.Empty || dbNewPwdRepeat == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageChangeDBPassword);
                        return;
                    }
                    break;
                // Analyze mode needs nothing more, while cleanup mode (--cleanup) also needs
                // --force.
                case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                    if (analyze == false)
                    {
                        if (!force)
                        {
                            Console.WriteLine(Resources.UsageDBCleanupForce);
                            return;
                        }
                    }
                    break;
                // Both the old (-l) and the new (-n) license values must be given. The -c file and
                // -i parameter are optional and are passed on as given.
                case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                    if (oldLicense == string.Empty || newLicense == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageSetLicense);
                        return;
                    }
                    break;
                // The -f file for the base data import must already exist.
                case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                    if (sourceFile == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageBaseDataImport);
                        return;
                    }

                    if (!File.Exists(sourceFile))
                    {
                        Console.WriteLine(string.Format(Resources.MsgBaseDataNotExists, sourceFile));
                        return;
                    }
                    break;
                // The checks run in this order and each prints its own message: day list (-w),
                // retention days (-x), start time (-s), then source (-f) and target folder (-d).
                // The target folder must already exist.
                case (int)AMOS_FUNCTIONS.AMOS_AUTOMATED_BACKUP:
                    if (weekdays == -1)
                    {
                        Console.WriteLine(Resources.WeekDays);
                        return;
                    }

                    if (string.IsNullOrEmpty(retentionDays))
                    {
                        Console.WriteLine(Resources.RemovalDays);
                        return;
                    }

                    if (string.IsNullOrEmpty(startTime))
                    {
                        Console.WriteLine(Resources.StartTime);
                        return;
                    }
                    
                    if (sourceFile == string.Empty || destDir == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageAutomatedBackup);
                        return;
                    }

                    if (!Directory.Exists(destDir))
                    {
                        Console.WriteLine(string.Format(Resources.ErrorFolderNotExists, destDir));
                        return;
                    }
                    break;
                // This command reuses the -n value as the document update number. It must be an
                // integer from 0 to 9999, so "12" is accepted while "abc" or "10000" print
                // ErrorDocumentUpdateNumber.
                case (int)AMOS_FUNCTIONS.AMOS_INSTALL_DOCUMENT_UPDATE:
                    if (newLicense == string.Empty)
                    {
                        Console.WriteLine(Resources.UsageInstallDocumentUpdate);
                        return;
                    }

                    if (!int.TryParse(newLicense, out var documentUpdateNumber))
                    {
                        Console.WriteLine(Resources.ErrorDocumentUpdateNumber);
                        return;
                    }

                    if (documentUpdateNumber < 0 || documentUpdateNumber > 9999)
                    {
                        Console.WriteLine(Resources.ErrorDocumentUpdateNumber);
                        return;
                    }
                    break;
            }

            // --- CHECK ROOT PERMISSION ---
            switch (amosFunction)
            {
                // Only these commands require root; status, backup, cleanup, password change and
                // the others run as any user.
                case (int)AMOS_FUNCTIONS.AMOS_START:
                case (int)AMOS_FUNCTIONS.AMOS_RESTART:
                case (int)AMOS_FUNCTIONS.AMOS_STOP:
                case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                case (int)AMOS_FUNCTIONS.AMOS_AUTOMATED_BACKUP:
                case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:
                    if (!GlobalFunctions.IsRootUser())
                    {
                        Console.WriteLine(Resources.NoRoot);
                        return;
                    }
                    break;
            }


            // --- CHECK CONFIG FILE READABILITY ---
            if (amosFunction != (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE)
            {
                // Setting a license skips this check, so it can run while the config file cannot
                // be read.
                if (!AMOfficeServerConfiguration.IsReadable())
                {
                    Console.WriteLine(Resources.MsgConfigFileNotFound);
                    return;
                }
            }

            // --- INIT LOGGING ---
            Logging.InitLogger("NLog.CLI.config");

            // --- INIT DATABASE CONNECTION ---
            switch (amosFunction)
            {
                // Only the database commands set up the connector, and they always target
                // localhost. Logging has already been started above, so rejects from earlier
                // stages leave no log entry.
                case (int)AMOS_FUNCTIONS.AMOS_STATUS:
                case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                case (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD:
                case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:
                    DBSession.InitDatabaseHelper("localhost");
                    DBSession.InitDatabaseConnector(DBSession.DatabaseHelper, false);
                    break;
            }

            // --- TEST DATABASE CONNECTION ---
            switch (amosFunction)
            {
                case (int)AMOS_FUNCTIONS.AMOS_STATUS:
                case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                case (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD:
                case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:

                    // A connection test that throws counts the same as a failed one, and both
                    // print PGConnectionNotExists and stop.
                    bool connected = false;
                    try
                    {
                        connected = DBSession.DatabaseConnector.TestServerConnection();
                    }
                    catch (Exception)
                    {
                    }

                    if (!connected)
                    {
                        Console.WriteLine(Resources.PGConnectionNotExists);
                        return;
                    }
                    break;
            }

            // An existing backup file (allowed only with --force, see above) is deleted once the
            // database is known to be reachable. A failed delete reports the file as
            // write-protected and stops.
            if (amosFunction == (int)AMOS_FUNCTIONS.AMOS_DBBACKUP && File.Exists(sourceFile))
            {
                try
                {
                    // Deleting the file here means a refused run leaves any earlier backup in
                    // place.
                    File.Delete(sourceFile);
                }
                catch (Exception e)
                {
                    Console.WriteLine(string.Format(Resources.ErrorFileWriteProtected, sourceFile, e.Message));
                    return;
                }
            }

            // --- ASK FOR ADMIN PASSW ---
            if (amosFunction == (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS)
            {
                // dbOldPwd is reused for the master password and cleared first, so a -m value
                // given on the command line is never used for unlocking.
                dbOldPwd = string.Empty;
                // With --password, the typed value must equal SystemPWD, where a null SystemPWD
                // counts as an empty string. Without it, the run waits 600000 ms, which is ten
                // minutes, and then goes on with an empty password.
                if (askPassword)
                {
                    Console.WriteLine(Resources.EnterPassword);
                    dbOldPwd = ReadPassword();
                    Console.WriteLine(string.Empty);
                    SettingsHelper settingsHelper = new SettingsHelper();
                    if (dbOldPwd != (settingsHelper.SystemPWD ?? ""))
                    {
                        Console.WriteLine(Resources.MsgEnterCorrectMasterPassword);
                        return;
                    }
                }
                else
                {
                    Console.WriteLine(Resources.Wait10Minutes);
                    System.Threading.Thread.Sleep(1000 * 60 * 10); // 10 minutes
                }
            }

            // The handlers are attached only after every check has passed, so a run that is
            // rejected earlier never touches the worker.
            bgWorker.DoWork += BackgroundWorker_DoWork;
            bgWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            bgWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            bgWorker.WorkerReportsProgress = true;

            // Log command line arguments
            AMOLogger.Info("------------------------------------------------------------");
            // Values of secret options are masked before the command line is written to the log.
            AMOLogger.Info("Running command: " + string.Join(' ', MaskSecretArgs(args, amosFunction)));
            AMOLogger.Info("------------------------------------------------------------");

            if (!bgWorker.IsBusy)
            {
                switch (amosFunction)
                {
                    case (int)AMOS_FUNCTIONS.AMOS_STATUS:
                    case (int)AMOS_FUNCTIONS.AMOS_START:
                    case (int)AMOS_FUNCTIONS.AMOS_RESTART:
                    case (int)AMOS_FUNCTIONS.AMOS_STOP:
                    case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                        // The argument array layout is fixed: [0] is the function as a boxed int,
                        // [1] is the worker that reports progress, and any later entries are
                        // job-specific. BackgroundWorker_DoWork reads them by these same indexes
                        // and casts, so a change here must be matched there.
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker, sourceFile });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker, sourceFile });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                        // analyze travels boxed as param[2]: true runs Analyze and false runs
                        // Cleanup.
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker, analyze });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_SHOW_LOG:
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD:
                        // Password change, license, automated backup, encryption, config, version
                        // and document update commands run synchronously on this thread. Each
                        // prints a timestamped success message or MsgErrorCLI plus the exception
                        // message, and none of them starts the worker.
                        try
                        {
                            ServerService.ChangeAdminPassword(dbOldPwd, dbNewPwd, dbNewPwdRepeat);
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgPasswordChanged);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                        try
                        {
                            ServerService.SetNewLicense(oldLicense, newLicense, licenseFilename, licenseParam);
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgLicenseKeyChanged);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                        // The customer number is read from the config here and handed to the
                        // import as param[3].
                        AMOfficeServerConfiguration conf = new AMOfficeServerConfiguration(false);
                        bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker, sourceFile, conf.CustomerNo });
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_AUTOMATED_BACKUP:
                        try
                        {
                            ServerService.ConfigureAutomatedBackup(sourceFile, destDir, weekdays, startTime, retentionDays);
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgAutomatedBackupConfigured);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_ENCRYPT_SETTINGS:
                        try
                        {
                            // The config files to protect are taken from the folder of the running
                            // executable, not from the current directory.
                            SettingsHelper.ProtectConfigFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_CONFIG:
                        try
                        {
                            ServerService.Config();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_VERSION:
                        try
                        {
                            // Only the version string is printed, with no timestamp, so the output
                            // stays easy to read in scripts.
                            Console.Write(new AMOfficeServerConfiguration(false).AMOVersion + Environment.NewLine);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:
                        try
                        {
                            // The master password entered above, or the empty string when the wait
                            // was used, is passed as param[2].
                            bgWorker.RunWorkerAsync(new object[] { amosFunction, bgWorker, dbOldPwd });
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_LIST_DOCUMENT_UPDATES:
                        try
                        {
                            ServerService.ListDocumentUpdates();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    case (int)AMOS_FUNCTIONS.AMOS_INSTALL_DOCUMENT_UPDATE:
                        try
                        {
                            ServerService.InstallDocumentUpdate(newLicense);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + Resources.MsgErrorCLI + e.Message);
                        }
                        break;
                    // AMOS_NOTHING, and any command without a case here, starts nothing, so the
                    // wait loop below ends at once.
                    default:
                        break;
                }

                // Main polls once per second until the job finishes. Without this loop, Main would
                // return and the process would end while the background job was still running.
                while (bgWorker.IsBusy)
                {
                    Task.Delay(1000).Wait();
                }
            }
        }
        catch (Exception e)
        {
            // The message goes through the localized ErrorOccurred format.
            Console.WriteLine(string.Format(Resources.ErrorOccurred, e.Message));
        }
    }
    #endregion

    #region local functions

    #region MaskSecretArgs

    /// <summary>
    /// Returns a copy of the arguments for logging, so the caller's array is never changed. Secrets
    /// are masked only for the password and license commands. For example, "changepassword -m a -p
    /// b -r b" is logged as "changepassword -m *** -p *** -r ***".
    /// </summary>
    private static string[] MaskSecretArgs(string[] args, int amosFunction)
    {
        string[] logArgs = (string[])args.Clone();

        if (amosFunction == (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD || amosFunction == (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE)
        {
            // The loop stops one element short of the end, so a secret flag given last has no
            // value to mask and no read goes past the array.
            for (int j = 0; j < logArgs.Length - 1; j++)
            {
                if (logArgs[j] == "-m" || logArgs[j] == "-p" || logArgs[j] == "-r" || logArgs[j] == "-l" || logArgs[j] == "-n")
                {
                    // The ++j also skips over the masked value, so in "-m -p x" the "-p" is taken
                    // as the value of -m and masked, and "x" stays visible.
                    logArgs[++j] = "***";
                }
            }
        }

        return logArgs;
    }

    #endregion

    #region printHelp

    /// <summary>
    /// Prints the usage text for the given command, where AMOS_NOTHING gives the general usage. A
    /// command without a case here prints nothing.
    /// </summary>
    private static void printHelp(int amosFunction)
    {
        switch (amosFunction)
        {
            case (int)AMOS_FUNCTIONS.AMOS_NOTHING:
                Console.WriteLine(Resources.UsageAmos);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_STATUS:
                Console.WriteLine(Resources.UsageStatus);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_START:
                Console.WriteLine(Resources.UsageStart);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_RESTART:
                Console.WriteLine(Resources.UsageRestart);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_STOP:
                Console.WriteLine(Resources.UsageStop);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                Console.WriteLine(Resources.UsageDBCreate);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                Console.WriteLine(Resources.UsageDBBackup);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                Console.WriteLine(Resources.UsageDBRestore);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                Console.WriteLine(Resources.UsageDBCleanup);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_SHOW_LOG:
                Console.WriteLine(Resources.UsageShowLog);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBPASSWORD:
                Console.WriteLine(Resources.UsageChangeDBPassword);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_SET_LICENSE:
                Console.WriteLine(Resources.UsageSetLicense);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                Console.WriteLine(Resources.UsageBaseDataImport);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_AUTOMATED_BACKUP:
                Console.WriteLine(Resources.UsageAutomatedBackup);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_CONFIG:
                Console.WriteLine(Resources.UsageConfig);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_VERSION:
                Console.WriteLine(Resources.UsageVersion);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:
                Console.WriteLine(Resources.UsageUnlockAllWorkstations);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_LIST_DOCUMENT_UPDATES:
                Console.WriteLine(Resources.UsageListDocumentUpdates);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_INSTALL_DOCUMENT_UPDATE:
                Console.WriteLine(Resources.UsageInstallDocumentUpdate);
                break;
        }
    }

    #endregion

    #region ReadPassword

    /// <summary>
    /// Reads a line from the console without echoing it, showing one "*" for each accepted
    /// character. Enter ends the input, and the returned string does not include it.
    /// </summary>
    private static string ReadPassword()
    {
        string pwd = "";
        while (true)
        {
            // Passing true to ReadKey keeps the typed character from being echoed.
            ConsoleKeyInfo key = Console.ReadKey(true);
            if (key.Key == ConsoleKey.Enter)
            {
                break;
            }
            else if (key.Key == ConsoleKey.Backspace && pwd.Length > 0)
            {
                pwd = pwd[0..^1];
                Console.Write("\b \b");
            }
            else if (!char.IsControl(key.KeyChar))
            {
                pwd += key.KeyChar;
                Console.Write("*");
            }
        }

        return pwd;
    }
    #endregion

    #region BackgroundWorker Methoden
    /// <summary>
    /// Shared between the progress handler, which sets and clears it, and the spinner loop, which
    /// reads it to know when to stop.
    /// </summary>
    private static bool _stopInfiniteProgress = false;

    /// <summary>
    /// Arbeitsthread für AMOS Worker
    /// </summary>
    /// <param name="sender">bgWorker</param>
    /// <param name="e">Argument[0] = Funktion, restliche Argumente sind optional</param>
    private static void BackgroundWorker_DoWork(object? sender, DoWorkEventArgs e)
    {
        // A missing argument or an empty array makes the job do nothing, and RunWorkerCompleted
        // then reports no error.
        if (e == null || e.Argument == null)
        {
            return;
        }

        object[] param = (object[])e.Argument;

        if (param.Length < 1)
        {
            return;
        }

        // Unboxing requires that param[0] was packed as an int. Each case then casts the later
        // entries to the types Main packed for that command.
        int amosFunction = (int)param[0];

        switch (amosFunction)
        {
            case (int)AMOS_FUNCTIONS.AMOS_STATUS:
                ServerService.Status((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_START:
                ServerService.Start((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_RESTART:
                ServerService.Restart((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_STOP:
                ServerService.Stopp((BackgroundWorker)param[1]);
                break;
            // The server is stopped before the database is created and started again afterwards,
            // all reporting through the same worker. If a step throws, the later steps do not run,
            // and RunWorkerCompleted prints the error.
            case (int)AMOS_FUNCTIONS.AMOS_DBCREATE:
                ServerService.Stopp((BackgroundWorker)param[1]);
                DBCreator.Create((BackgroundWorker)param[1]);
                ServerService.Start((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBBACKUP:
                DBBackup.Backup((BackgroundWorker)param[1], (string)param[2]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBRESTORE:
                DBRestore.Restore((BackgroundWorker)param[1], (string)param[2]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_DBCLEANUP:
                DBCleanup dbCleanup = new DBCleanup();
                // param[2] holds the analyze flag: true only reports, while false runs the cleanup
                // itself.
                if ((Boolean)param[2])
                    dbCleanup.Analyze((BackgroundWorker)param[1]);
                else
                    dbCleanup.Cleanup((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_SHOW_LOG:
                ServerService.ShowLog((BackgroundWorker)param[1]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_BASEDATAIMPORT:
                DocumentBaseData.ImportBaseData((BackgroundWorker)param[1], (string)param[2], (string)param[3]);
                break;
            case (int)AMOS_FUNCTIONS.AMOS_UNLOCK_ALL_WORKSTATIONS:

                // The server is kept stopped while the workstations are unlocked with the password
                // from param[2], then started again. If the unlock throws, the restart is skipped.
                ServerService.Stopp((BackgroundWorker)param[1]);
                ServerService.UnlockAllWorkstations((BackgroundWorker)param[1], (string)param[2]);
                ServerService.Start((BackgroundWorker)param[1]);
                break;

        }
    }

    /// <summary>
    /// Fortschrittsanzeige
    ///    -1 = normale Meldung,
    ///    -2 = failed Meldung,
    ///    -4 = einen Zeilenvorschub einfügen
    ///    -5 = Success Meldung
    ///    -14 = Warning message
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void BackgroundWorker_ProgressChanged(object? sender, ProgressChangedEventArgs e)
    {
        string msg;

        // Negative values select a kind of message, while zero and positive values are shown as a
        // percentage on the same line. Codes -10, -11, -12 and -15 split UserState at commas and
        // read fixed positions, so a state with fewer parts throws inside this handler.
        switch (e.ProgressPercentage)
        {
            // Null or empty states are skipped, and any other state gets a timestamp such as
            // "9:05:12: ".
            case -1:
                msg = Convert.ToString(e.UserState);
                if (!string.IsNullOrEmpty(msg))
                {
                    Console.WriteLine(DateTime.Now.ToString("H:mm:ss") + ": " + Convert.ToString(e.UserState));
                }
                break;
            // A blank line comes first so the error does not share a line with a pending "\r"
            // progress line. The "Fehler" label is fixed text and does not follow the chosen
            // language.
            case -2:
                Console.WriteLine(Environment.NewLine + DateTime.Now.ToString("H:mm:ss") + " - Fehler: " + Convert.ToString(e.UserState));
                break;
            case -4:
                Console.WriteLine(string.Empty);
                break;
            case -5:
                Console.WriteLine(Resources.MsgSuccess);
                break;
            case -25:
            case -7:
                // The spinner is only started when it is idle, so repeated -7 or -25 reports don't
                // start it twice; one still stopping keeps running. Each start adds the DoWork
                // handler again.
                _stopInfiniteProgress = false;
                if (!bgWorkerInfiniteProgress.IsBusy)
                {
                    bgWorkerInfiniteProgress.DoWork += BackgroundWorkerInfiniteProgress_DoWork;
                    bgWorkerInfiniteProgress.RunWorkerAsync();
                }
                break;
            case -9:
                // The progress line is first set to 100, and a "\r" return leaves the cursor at
                // the start of that line.
                Console.Write(string.Format(Resources.MsgProgress, "100") + "\r");
                if (bgWorkerInfiniteProgress.IsBusy)
                {
                    // This flag is what stops the spinner and ends its loop; Dispose does not.
                    _stopInfiniteProgress = true;
                    bgWorkerInfiniteProgress.Dispose();
                }
                break;
            case -10:
                string[] arrParameterMsg1 = Convert.ToString(e.UserState).Split(',');
                // Three comma-separated parts fill the MsgAnalyzes1 format, so "a,b,c" gives its
                // three placeholders in order.
                Console.WriteLine(string.Format(Resources.MsgAnalyzes1, arrParameterMsg1[0], arrParameterMsg1[1], arrParameterMsg1[2]));
                break;
            case -11:
                string[] arrParameterMsg2 = Convert.ToString(e.UserState).Split(',');
                // The first part is shortened to 30 characters before it is formatted, and the
                // second is used as given.
                Console.WriteLine(string.Format(Resources.MsgAnalyzes2,
                    arrParameterMsg2[0].TruncateString(30), arrParameterMsg2[1]));
                break;
            case -12:
                // Nur für die Extraausgabe des ExternalIdentifiers ;-)
                string[] arrParameterMsg3 = Convert.ToString(e.UserState).Split(',');
                // Reads three comma-separated parts, in the same way as -10, but uses the MsgInfo
                // format.
                Console.WriteLine(string.Format(Resources.MsgInfo, arrParameterMsg3[0], arrParameterMsg3[1], arrParameterMsg3[2]));
                break;
            case -13:
                msg = Convert.ToString(e.UserState);
                if (!string.IsNullOrEmpty(msg))
                {
                    // The text is written without a newline, so the next message overwrites it.
                    Console.Write(msg + "\r");
                }
                break;
            case -14:
                msg = Convert.ToString(e.UserState);
                if (!string.IsNullOrEmpty(msg))
                {
                    // The line is printed with no timestamp, unlike code -1.
                    Console.WriteLine(Convert.ToString(e.UserState));
                }
                break;
            case -15:
                string[] arrDBSizeMsg = Convert.ToString(e.UserState).Split(',');
                // Two comma-separated parts fill the size-change format.
                Console.WriteLine(string.Format(Resources.MsgDBSizeChange, arrDBSizeMsg[0], arrDBSizeMsg[1]));
                break;
            case -27:
            case -26:
            case -24:
            case -8:
            case -6:
            case -3:
                // These codes are accepted on purpose and produce no output at all.
                break;
            default:
                // For example, a report of 42 prints the MsgProgress text with 42 and returns to
                // the start of the line, so the next percentage overwrites it.
                Console.Write(string.Format(Resources.MsgProgress, e.ProgressPercentage) + "\r");
                break;
        }
    }

    
    /// <summary>
    /// A job that ends without an error prints nothing here, so any success text has to come
    /// through the ProgressChanged codes.
    /// </summary>
    private static void BackgroundWorker_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
    {
        // A job that throws is reported like any other unhandled error.
        if (e.Error != null)
            Console.WriteLine(string.Format(Resources.ErrorOccurred, e.Error.Message));
    }

    /// <summary>
    /// Alternates two spinner frames every 200 ms on the same line, until _stopInfiniteProgress is set.
    /// </summary>
    private static void BackgroundWorkerInfiniteProgress_DoWork(object? sender, DoWorkEventArgs e)
    {
        while (!_stopInfiniteProgress)
        {
            // Each turn waits 200 ms before drawing, so a stop request takes effect within one
            // delay.
            Task.Delay(200).Wait();

            // The flag is checked again after the delay, so no frame is drawn once a stop was
            // requested while the loop slept.
            if (_stopInfiniteProgress)
            {
                continue;
            }

            // Both frames end with "\r", so each one overwrites the other on the same console
            // line.
            if (_isMinus)
            {
                Console.Write(Resources.MsgProgress1 + "\r");
                _isMinus = false;
            }
            else
            {
                Console.Write(Resources.MsgProgress2 + "\r");
                _isMinus = true;
            }
        }
    }
    #endregion

    #endregion
}
