using AMOfficeShared;

namespace Fennotix.AMOServerUpdater
{
    /// <summary>
    /// Talks to the vendor web server about updates. The web server (WebserviceUrl) lists and
    /// serves the files of each kind (updates, documentupdates, manuals, patches, app, dbserver)
    /// under /files/&lt;kind&gt;; what is downloaded lands in DownloadDirectory/&lt;kind&gt;.
    /// </summary>
    public class WebserviceHandler
    {
        public delegate void UpdateFinishedEventHandler();

        /// <summary>
        /// Raised when an update run has finished.
        /// </summary>
        public event UpdateFinishedEventHandler UpdateFinished;

        #region Fields

        private static readonly HttpClient _HttpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
        private readonly AMOfficeServerConfiguration _Config;
        private int _Running;

        #endregion

        #region Constructor

        public WebserviceHandler(AMOfficeServerConfiguration config)
        {
            _Config = config;
        }

        #endregion

        #region Update run

        /// <summary>
        /// Starts an update run on a pool thread unless one is running. UpdateFinished is raised
        /// when it ends, whether it failed or not.
        /// </summary>
        public void StartUpdate()
        {
            if (Interlocked.Exchange(ref _Running, 1) == 1)
            {
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    Update();
                }
                catch (Exception e)
                {
                    Logging.AMOLogger?.Error("Update check failed: " + GlobalFunctions.GetCompleteExceptionMessage(e));
                }
                finally
                {
                    _Running = 0;
                    UpdateFinished?.Invoke();
                }
            });
        }

        /// <summary>
        /// One update run: logs a newer program version and downloads the document updates that
        /// are not downloaded yet.
        /// </summary>
        public void Update()
        {
            string latest = GetLatestVersion("updates");
            if (IsNewer(latest, _Config.AMOVersion))
            {
                Logging.AMOLogger?.Info("AMOffice {0} is available", latest);
            }
            foreach (string file in GetFileList("documentupdates"))
            {
                if (!File.Exists(DownloadPath("documentupdates", file)))
                {
                    Download("documentupdates", file);
                    Logging.AMOLogger?.Info("Document update {0} downloaded", file);
                }
            }
            Logging.AMOLogger?.Info("Update check finished");
        }

        #endregion

        #region Files of the web server

        /// <summary>
        /// The files of the kind on the web server, paths relative to the kind; none when the
        /// web server has no such kind.
        /// </summary>
        public List<string> GetFileList(string kind)
        {
            return GetList("files/" + kind);
        }

        /// <summary>
        /// Downloads the file of the kind into DownloadDirectory/kind and returns its path there.
        /// The file appears there only when complete.
        /// </summary>
        public string Download(string kind, string file)
        {
            string target = DownloadPath(kind, file);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (HttpResponseMessage response = _HttpClient.GetAsync(Url("files/" + kind + "/" + string.Join("/", file.Split('/').Select(Uri.EscapeDataString)))).GetAwaiter().GetResult())
            {
                Check(response);
                File.WriteAllBytes(target + ".part", response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
            File.Move(target + ".part", target, true);
            return target;
        }

        /// <summary>
        /// The files of the kind below the version's folder on the web server; FileNotFoundException
        /// when there are none.
        /// </summary>
        private List<string> GetVersionFiles(string kind, string version, string what)
        {
            List<string> files = Version.TryParse(version, out _) ? GetFileList(kind).Where(f => f.StartsWith(version + "/")).ToList() : new List<string>();
            if (files.Count == 0)
            {
                throw new FileNotFoundException("There is no " + what + " " + version + " on the web server.");
            }
            return files;
        }

        /// <summary>
        /// The highest version among the version folders of the kind on the web server, "" when
        /// there is none.
        /// </summary>
        public string GetLatestVersion(string kind)
        {
            return GetFileList(kind).Select(f => f.Split('/')[0]).Where(v => Version.TryParse(v, out _)).OrderBy(Version.Parse).LastOrDefault() ?? "";
        }

        /// <summary>
        /// True when version is a version higher than the other (an empty or unreadable other
        /// counts as lowest).
        /// </summary>
        public static bool IsNewer(string version, string than)
        {
            return Version.TryParse(version, out Version v) && (!Version.TryParse(than, out Version other) || v > other);
        }

        #endregion

        #region Updates

        /// <summary>
        /// Downloads the program update of the version into DownloadDirectory/updates/version.
        /// </summary>
        public void DownloadUpdate(string version)
        {
            foreach (string file in GetVersionFiles("updates", version, "update"))
            {
                Download("updates", file);
            }
            Logging.AMOLogger?.Info("Update {0} downloaded", version);
        }

        /// <summary>
        /// Deletes the downloaded update of the version; false when it was not downloaded.
        /// </summary>
        public bool RemoveDownloadedUpdate(string version)
        {
            string folder = DownloadPath("updates", version);
            if (!Version.TryParse(version, out _) || !Directory.Exists(folder))
            {
                return false;
            }
            Directory.Delete(folder, true);
            Logging.AMOLogger?.Info("Downloaded update {0} removed", version);
            return true;
        }

        /// <summary>
        /// The numbers of the document updates downloaded (DownloadDirectory/documentupdates/N.xml),
        /// in order.
        /// </summary>
        public List<string> DownloadedDocumentUpdates
        {
            get
            {
                string folder = DownloadPath("documentupdates", "");
                return !Directory.Exists(folder) ? new List<string>()
                    : Directory.GetFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension).Where(n => int.TryParse(n, out _)).OrderBy(int.Parse).ToList();
            }
        }

        #endregion

        #region Maintenance manuals

        /// <summary>
        /// The maintenance manuals on the web server (manuals/guid/name).
        /// </summary>
        public List<VallaVo.MaintenanceManual> GetMaintenanceManuals()
        {
            return GetFileList("manuals").Select(f => f.Split('/', 2)).Where(p => p.Length == 2 && Guid.TryParse(p[0], out _))
                .Select(p => new VallaVo.MaintenanceManual { Guid = p[0], Name = p[1] }).ToList();
        }

        /// <summary>
        /// Downloads the maintenance manual into DownloadDirectory/manuals/guid.
        /// </summary>
        public void DownloadMaintenanceManual(string guid)
        {
            VallaVo.MaintenanceManual manual = GetMaintenanceManuals().FirstOrDefault(m => Guid.TryParse(guid, out Guid g) && Guid.Parse(m.Guid) == g)
                ?? throw new FileNotFoundException("There is no maintenance manual " + guid + " on the web server.");
            Download("manuals", manual.Guid + "/" + manual.Name);
            Logging.AMOLogger?.Info("Maintenance manual {0} downloaded", manual.Name);
        }

        #endregion

        #region Patches

        /// <summary>
        /// True when the web server has a patch for the program version (patches/version).
        /// </summary>
        public bool ExistsPatch(string version)
        {
            return GetFileList("patches").Any(f => f.StartsWith(version + "/"));
        }

        /// <summary>
        /// Downloads the patch for the program version into DownloadDirectory/patches/version.
        /// </summary>
        public void RetrievePatch(string version)
        {
            foreach (string file in GetVersionFiles("patches", version, "patch for"))
            {
                Download("patches", file);
            }
            Logging.AMOLogger?.Info("Patch for {0} downloaded", version);
        }

        /// <summary>
        /// The downloaded patch file for the program version; FileNotFoundException when none was
        /// retrieved.
        /// </summary>
        public string GetDownloadedPatch(string version)
        {
            string folder = DownloadPath("patches", version);
            return (Version.TryParse(version, out _) && Directory.Exists(folder) ? Directory.GetFiles(folder).Where(f => !f.EndsWith(".part")).Order().FirstOrDefault() : null)
                ?? throw new FileNotFoundException("No patch for " + version + " has been retrieved.");
        }

        #endregion

        #region Packages, messages and statistics

        /// <summary>
        /// The packages the web server offers, or those of the customer when a number is given.
        /// </summary>
        public List<string> GetPackages(string customerNo)
        {
            return GetList("packages" + (customerNo.Length > 0 ? "/" + Uri.EscapeDataString(customerNo) : ""));
        }

        /// <summary>
        /// Posts the form to the web server's path (message, statistics) with the customer number
        /// of the settings; throws with the server's answer when it does not accept it.
        /// </summary>
        public void Send(string path, Dictionary<string, string> form)
        {
            form["customerNo"] = form.TryGetValue("customerNo", out string no) && no.Length > 0 ? no : _Config.CustomerNo;
            using (HttpResponseMessage response = _HttpClient.PostAsync(Url(path), new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
            {
                Check(response);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The path below DownloadDirectory/kind.
        /// </summary>
        public string DownloadPath(string kind, string file)
        {
            return Path.Combine(_Config.DownloadDirectory, kind, file);
        }

        private string Url(string path)
        {
            return _Config.WebserviceUrl.TrimEnd('/') + "/" + path;
        }

        /// <summary>
        /// The lines the web server answers for the path, none when it answers 404.
        /// </summary>
        private List<string> GetList(string path)
        {
            using (HttpResponseMessage response = _HttpClient.GetAsync(Url(path)).GetAwaiter().GetResult())
            {
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return new List<string>();
                }
                Check(response);
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            }
        }

        private static void Check(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                string answer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Trim();
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    throw new FileNotFoundException(answer);
                }
                throw new HttpRequestException(answer.Length > 0 ? answer : "The web server answered " + (int)response.StatusCode);
            }
        }

        #endregion
    }
}
