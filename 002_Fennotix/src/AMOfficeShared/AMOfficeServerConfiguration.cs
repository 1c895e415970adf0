using System.Reflection;
using System.Xml.Linq;

namespace AMOfficeShared
{
    /// <summary>
    /// The server settings of AMOServer.config (appSettings key/value entries). The file lies
    /// beside the executable; the environment variable AMOFFICE_CONFIG may name another file.
    /// </summary>
    public class AMOfficeServerConfiguration
    {
        #region Fields

        private readonly Dictionary<string, string> _Settings = new Dictionary<string, string>();
        private readonly string _File = ConfigFile;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads the settings file. The server passes isServer true, the CLI false.
        /// </summary>
        public AMOfficeServerConfiguration(bool isServer)
        {
            foreach (XElement add in XDocument.Load(_File).Descendants("appSettings").Elements("add"))
            {
                _Settings[(string)add.Attribute("key")] = (string)add.Attribute("value") ?? string.Empty;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Path of the settings file in use.
        /// </summary>
        public static string ConfigFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("AMOFFICE_CONFIG") is string file && file.Length > 0
                    ? file
                    : Path.Combine(AppContext.BaseDirectory, "AMOServer.config");
            }
        }

        /// <summary>
        /// The keys of the settings file, in file order.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get { return _Settings.Keys; }
        }

        /// <summary>
        /// Port of the gRPC service.
        /// </summary>
        public int Port
        {
            get { return int.Parse(GetValue("Port")); }
        }

        /// <summary>
        /// Host of the gRPC service the library's clients call; localhost when not set.
        /// </summary>
        public string ServerHost
        {
            get { return GetValue("ServerHost") is string host && host.Length > 0 ? host : "localhost"; }
        }

        /// <summary>
        /// Minutes between two update checks.
        /// </summary>
        public int UpdateIntervalInMinutes
        {
            get { return int.Parse(GetValue("UpdateIntervalInMinutes")); }
        }

        public string CustomerNo
        {
            get { return GetValue("CustomerNo"); }
        }

        /// <summary>
        /// Port of the PostgreSQL server.
        /// </summary>
        public int DBPort
        {
            get { return int.Parse(GetValue("DBPort")); }
        }

        /// <summary>
        /// Name of the AMOffice database.
        /// </summary>
        public string DBName
        {
            get { return GetValue("DBName"); }
        }

        /// <summary>
        /// Database role the programs connect as.
        /// </summary>
        public string DBUser
        {
            get { return GetValue("DBUser"); }
        }

        public string DBPassword
        {
            get { return GetValue("DBPassword"); }
        }

        /// <summary>
        /// Folder the server is installed in; its log lies in logs/ there.
        /// </summary>
        public string ServerDirectory
        {
            get { return GetValue("ServerDirectory"); }
        }

        /// <summary>
        /// Address of the vendor's web server (licences, updates).
        /// </summary>
        public string WebserviceUrl
        {
            get { return GetValue("WebserviceUrl"); }
        }

        /// <summary>
        /// Folder the server downloads updates, document updates, manuals and patches into.
        /// </summary>
        public string DownloadDirectory
        {
            get { return GetValue("DownloadDirectory"); }
        }

        /// <summary>
        /// Host name of the SMTP server that sends the server's mails.
        /// </summary>
        public string SmtpHost
        {
            get { return GetValue("SmtpHost"); }
        }

        /// <summary>
        /// Port of the SMTP server.
        /// </summary>
        public int SmtpPort
        {
            get { return int.Parse(GetValue("SmtpPort")); }
        }

        /// <summary>
        /// Sender address of the server's mails.
        /// </summary>
        public string SmtpSender
        {
            get { return GetValue("SmtpSender"); }
        }

        /// <summary>
        /// Version of the installed AMOffice server programs.
        /// </summary>
        public string AMOVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the settings file exists and can be read.
        /// </summary>
        public static bool IsReadable()
        {
            try
            {
                using (File.OpenRead(ConfigFile))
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
        /// The value stored under the key, or "" when the key is missing. A value that
        /// encryptsettings encrypted is returned decrypted.
        /// </summary>
        public string GetValue(string key)
        {
            string value = _Settings.TryGetValue(key, out string stored) ? stored : string.Empty;
            return SettingsHelper.IsProtected(value) ? SettingsHelper.Unprotect(value, _File) : value;
        }

        /// <summary>
        /// Stores the value under the key in the settings file, encrypted when the value stored
        /// there was.
        /// </summary>
        public static void SetValue(string key, string value)
        {
            XDocument document = XDocument.Load(ConfigFile);
            XElement add = document.Descendants("appSettings").Elements("add").First(add => (string)add.Attribute("key") == key);
            add.SetAttributeValue("value", SettingsHelper.IsProtected((string)add.Attribute("value") ?? "") ? SettingsHelper.Protect(value, ConfigFile) : value);
            document.Save(ConfigFile);
        }

        #endregion
    }
}
