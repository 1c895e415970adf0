using System.Globalization;
using System.Net.Sockets;

namespace Fennotix.Service.Terminal
{
    /// <summary>
    /// An employee as a time-clock terminal holds it: who stamps with which card.
    /// </summary>
    public class TerminalEmployee
    {
        public Guid Guid { get; set; }

        public string CardNumber { get; set; }
    }

    /// <summary>
    /// A stamp recorded by a time-clock terminal. Time is read on the terminal's own clock.
    /// </summary>
    public class TerminalStamp
    {
        public int RecordNo { get; set; }

        public Guid EmployeeId { get; set; }

        public string CardNumber { get; set; }

        public DateTime Time { get; set; }

        public int Status { get; set; }
    }

    /// <summary>
    /// The terminal answered a command with an error.
    /// </summary>
    public class TerminalException : Exception
    {
        public TerminalException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Talks to a time-clock terminal over TCP: one command per line, fields apart by tabs, times
    /// as yyyy-MM-ddTHH:mm:ss on the terminal's clock. An answer starts with "OK" or "ERR
    /// message"; a list answers "OK n" and n lines. A connection that cannot be made or breaks
    /// throws SocketException or IOException. One connection carries one command at a time.
    /// </summary>
    public class TerminalClient : IDisposable
    {
        #region Fields

        private const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";
        private const int TIMEOUT_MS = 5000;

        private readonly string _IpAddress;
        private readonly int _Port;
        private TcpClient _Client;
        private StreamReader _Reader;
        private StreamWriter _Writer;
        private string _Name;

        #endregion

        #region Constructor

        public TerminalClient(string ipAddress, int port)
        {
            _IpAddress = ipAddress;
            _Port = port;
        }

        #endregion

        #region Properties

        public bool IsConnected
        {
            get { return _Client != null && _Client.Connected; }
        }

        /// <summary>
        /// The name the terminal gave when it was connected.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        #endregion

        #region Connection

        /// <summary>
        /// Opens the connection and greets the terminal. A time clock without an address (the
        /// software's own, a tablet) cannot be reached either.
        /// </summary>
        public void Connect()
        {
            lock (this)
            {
                Close();
                if (string.IsNullOrEmpty(_IpAddress) || _Port <= 0 || _Port > 65535)
                {
                    throw new SocketException((int)SocketError.AddressNotAvailable);
                }
                TcpClient client = new TcpClient { ReceiveTimeout = TIMEOUT_MS, SendTimeout = TIMEOUT_MS };
                try
                {
                    if (!client.ConnectAsync(_IpAddress, _Port).Wait(TIMEOUT_MS))
                    {
                        throw new SocketException((int)SocketError.TimedOut);
                    }
                }
                catch (AggregateException ex) when (ex.InnerException is SocketException)
                {
                    client.Dispose();
                    throw ex.InnerException;
                }
                _Client = client;
                _Reader = new StreamReader(client.GetStream());
                _Writer = new StreamWriter(client.GetStream()) { NewLine = "\n", AutoFlush = true };
                _Name = Send("HELLO")[0];
            }
        }

        /// <summary>
        /// Says goodbye to the terminal and closes the connection.
        /// </summary>
        public void Disconnect()
        {
            lock (this)
            {
                try
                {
                    Send("BYE");
                }
                finally
                {
                    Close();
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// True when a terminal answers at the address.
        /// </summary>
        public static bool IsOnline(string ipAddress, int port)
        {
            using TerminalClient client = new TerminalClient(ipAddress, port);
            try
            {
                client.Connect();
                client.Disconnect();
                return true;
            }
            catch (Exception ex) when (ex is SocketException || ex is IOException || ex is TerminalException)
            {
                return false;
            }
        }

        private void Close()
        {
            _Client?.Dispose();
            _Client = null;
        }

        #endregion

        #region Commands

        public DateTime GetTime()
        {
            return DateTime.ParseExact(Send("TIME")[0], TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public void SetTime(DateTime time)
        {
            Send("TIME " + time.ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
        }

        public List<TerminalEmployee> GetEmployees()
        {
            return Send("EMPLOYEES", list: true).Select(line => line.Split('\t')).Select(f => new TerminalEmployee
            {
                Guid = Guid.Parse(f[0]),
                CardNumber = f[1]
            }).ToList();
        }

        /// <summary>
        /// Replaces all employees of the terminal.
        /// </summary>
        public void SetEmployees(IEnumerable<TerminalEmployee> employees)
        {
            List<string> lines = employees.Select(e => e.Guid + "\t" + OneField(e.CardNumber)).ToList();
            Send("EMPLOYEES " + lines.Count, lines);
        }

        /// <summary>
        /// All stamps the terminal holds.
        /// </summary>
        public List<TerminalStamp> GetStamps()
        {
            return Send("STAMPS", list: true).Select(line => line.Split('\t')).Select(f => new TerminalStamp
            {
                RecordNo = int.Parse(f[0]),
                EmployeeId = Guid.Parse(f[1]),
                CardNumber = f[2],
                Time = DateTime.ParseExact(f[3], TIME_FORMAT, CultureInfo.InvariantCulture),
                Status = int.Parse(f[4])
            }).ToList();
        }

        /// <summary>
        /// Writes the setup, one key=value a line, to the terminal.
        /// </summary>
        public void WriteSetup(string setup)
        {
            List<string> lines = setup.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
            Send("SETUP " + lines.Count, lines);
        }

        /// <summary>
        /// Sends the command and the lines that follow it and returns the answer after "OK": its
        /// rest, or with list the n lines that follow "OK n".
        /// </summary>
        private List<string> Send(string command, IEnumerable<string> lines = null, bool list = false)
        {
            lock (this)
            {
                if (!IsConnected)
                {
                    throw new IOException("The terminal " + _IpAddress + ":" + _Port + " is not connected.");
                }
                try
                {
                    _Writer.WriteLine(command);
                    foreach (string line in lines ?? [])
                    {
                        _Writer.WriteLine(line);
                    }
                    string answer = _Reader.ReadLine() ?? throw new IOException("The terminal closed the connection.");
                    if (!answer.StartsWith("OK"))
                    {
                        throw new TerminalException(answer.StartsWith("ERR ") ? answer.Substring(4) : answer);
                    }
                    string rest = answer.Length > 3 ? answer.Substring(3) : "";
                    if (!list)
                    {
                        return [rest];
                    }
                    List<string> result = new List<string>();
                    for (int i = int.Parse(rest); i > 0; i--)
                    {
                        result.Add(_Reader.ReadLine() ?? throw new IOException("The terminal closed the connection."));
                    }
                    return result;
                }
                catch (IOException)
                {
                    Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// A value as one field: tabs and line breaks would split it.
        /// </summary>
        private static string OneField(string value)
        {
            return (value ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        #endregion
    }
}
