/*
 * Decides whether a licensed desktop application may run on this machine. It combines a
 * clock-rollback check, a cached product configuration, registry values, an encrypted license file
 * and a hardware fingerprint read through WMI. Callers run Init first, which fingerprints the
 * hardware and creates the log lists, then isLicenseValid, which runs the local checks in
 * isLicenseValidGSManager and falls back to AlternativeLicMain when they fail. Each check stage
 * fills fields that the next stage reads, such as the registry strings, _iduser, _nomeFileLic and
 * the discovered hardware values, so the stages must run in the order isLicenseValidGSManager
 * calls them. Strings kept on disk and in the registry pass through the private Encrypt/Decrypt
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Management;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using WindowsRun.GSlicWSReference;

namespace WindowsRun
{
    /// <summary>
    /// One instance carries its fields from one validation to the next; only some are reset at the
    /// start of isLicenseValidGSManager, so values such as _path, _sortedLicenseFeatures and the
    /// discovered hardware strings can survive between calls.
    /// </summary>
    public class Checker
    {      
        #region Variabili
        /// <summary>
        /// Address of the licensing web service that GetAndSetDateFromServer asks for the current
        /// date.
        /// </summary>
        private const String _urlws = "http://www.licensing.example/licensingws.asmx";
        /// <summary>
        /// Stays -1 until VerificaSeEsisteFileLicense parses it from field 4 of the registry Key
        /// value, or the fallback checker supplies it; every later check stage requires it to be
        /// greater than 0.
        /// </summary>
        long _iduser = -1;
        int _addonCode = 0;
        int _versionCode = 0;
        /// <summary>
        /// Compared with _maxValueAppStarted in isLicenseValidGSManager; reaching the threshold
        /// makes that method ask the web service for a fresh date.
        /// </summary>
        int _totAppStarted = 0;
        string _username = "";
        string _updateAllow = "";
        string _leaseDate = "";
        string _lastError = "";
        string _lastErrorForLiveDiag = "";
        bool _licenseIsInstalled = false;
        bool _hwIsChanged;
        /// <summary>
        /// Holds the last trusted date as text carrying two Encrypt layers; it is read back with
        /// Decrypt(Decrypt(...)) and parsed as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        string _fileDateTime = System.IO.Path.Combine(System.Environment.CurrentDirectory, "windowsdths.bin");
        /// <summary>
        /// Overwritten with an encrypted "0" each time GetAndSetDateFromServer parses a server date
        /// successfully.
        /// </summary>
        string _fileconta = System.IO.Path.Combine(System.Environment.CurrentDirectory, "GSCfile.bin");
        bool _SeverContacted = false;
        int _idAsset=-1;
        bool _livelogactive = false;
        List<string> _listInternalLogForLive;
        
        /// <summary>
        /// Outcome of the clock check, exposed by IsLicenseOut: 0 when the clock passed and the
        /// server was contacted in this run, or when no stored date existed; 1 when the server was
        /// not contacted; 2 when the server was contacted but the clock check still failed.
        /// </summary>
        private int _isLicenseOut = 0;
        private int _maxValueAppStarted = 100;
        /// <summary>
        /// Last date read from the date file or the server; set to DateTime.MinValue whenever
        /// parsing fails, and compared by Fc against the current UTC time.
        /// </summary>
        private DateTime _dateFromServer = DateTime.MinValue;

        List<String> _logfiles;
        /// <summary>
        /// Pipe-separated value of the registry entry "Key": fields 0 to 3 hold encrypted install
        /// date, MAC address, motherboard serial and processor id, and field 4 holds the user id as
        /// plain digits.
        /// </summary>
        String _RegistryKey = "";
        /// <summary>
        /// Pipe-separated value of "KeyS": encrypted computer UUID, identifying number, OS serial
        /// number and machine name, in that order.
        /// </summary>
        String _RegistryKeyS = "";
        String _RegistryKey2 = "";
        /// <summary>
        /// Value of "Key3": the license file's last-write time in UTC ticks as a decimal string,
        /// checked exactly by isLicFileTickvalid.
        /// </summary>
        String _RegistryKey3 = "";
        /// <summary>
        /// Folder under the common application data directory where per-product config files are
        /// cached; it is never changed.
        /// </summary>
        String _pathDefault = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\ssDarkness\\";
        /// <summary>
        /// First folder searched for the license file; VerificaSeEsisteFileLicense replaces it with
        /// a Windows system folder when the file is not found there, and the new value is kept for
        /// later calls.
        /// </summary>
        String _path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\ssDarkness\\";

        readonly string _configFileName = "configData.bin";
        readonly string _estensionefile = ".dls";
        readonly string _nomefileLicSenzaEstensione = "wingsf";
        readonly string _nomefileLicSenzaEstensioneHistra = "wingsfh";
        /// <summary>
        /// Full path of the license file that VerificaSeEsisteFileLicense located; ReadFileLic
        /// opens this path.
        /// </summary>
        String _nomeFileLic = "";
       
        /// <summary>
        /// True when DiscoveryHW finished without throwing; isLicenseValidGSManager refuses the
        /// license when it is false, so Init must run first.
        /// </summary>
        bool _CheckhardwareDiscovery = false;

        /// <summary>
        /// Hardware values read from this machine; isRegistryKeyValid and isRegistryKeySValid may
        /// rewrite them to "X" when the stored counterpart is empty, and the rewritten values
        /// persist.
        /// </summary>
        string _DiscoveredprocessorID = "";
        string _DiscoveredregistryInstallDate = "";
        string _DiscoveredmotherboardSN = "";
        string _DiscoveredmacAddress = "";
        string _DiscoveredComputerUUID = "";
        string _DiscoveredIdentyfingNumber = "";
        string _DiscoveredSerialNumberOS = "";
        string _DiscoveredMachineName = "";

        /// <summary>
        /// Creation and last-write times of the located license file in UTC ticks; only the
        /// last-write value takes part in validation.
        /// </summary>
        long _DiscoveredtickUTCCreazione = 0;
        long _DiscoveredtickUTCultimaModifica = 0;
       
        /// <summary>
        /// Values decrypted from the registry strings, compared field by field with the Discovered
        /// values.
        /// </summary>
        string _processorID = "";
        string _registryInstallDate = "";
        string _motherboardSN = "";
        string _macAddress = "";
        string _ComputerUUID = "";
        string _IdentyfingNumber = "";
        string _SerialNumberOS = "";
        string _MachineName = "";
     
        long _tickUTCCreazione = 0;
        long _tickUTCultimaModifica = 0;
        DateTime _leaseDateVB;
        /// <summary>
        /// License records keyed 0, 1, 2 in file-line order, so key 0 is always the first non-empty
        /// line; rebuilt on each successful read.
        /// </summary>
        SortedList<int, RecLic> _sortedLicenseFeatures;
        bool _connectionAvailable;
        
        public bool SeverContacted { get { return _SeverContacted; } }
        public int TotAppStarted { get { return _totAppStarted; } }
        public List<string> Logfiles { get { return _logfiles; } }
        public long Iduser { get { return _iduser; } }
        /// <summary>
        /// Prefers the first license record and falls back to the value copied from
        /// AlternativeLicMain; the indexer [0] is a key lookup, which succeeds because keys start
        /// at 0.
        /// </summary>
        public string Username
        {
            get
            {
                string username = "";
                if (_sortedLicenseFeatures != null && _sortedLicenseFeatures.Count() > 0)
                {
                    username = _sortedLicenseFeatures[0].UserName;
                }
                else
                {
                    username = _username;
                }
                return username;
            }
        }
        public int AddonCode { get { return _addonCode; } }
        /// <summary>
        /// Same rule as Username: the first license record wins over the fallback value.
        /// </summary>
        public int VersionCode
        {
            get
            {
                int versionCode = 0;
                if (_sortedLicenseFeatures != null && _sortedLicenseFeatures.Count() > 0)
                {
                    versionCode = _sortedLicenseFeatures[0].VersionCode;
                }
                else
                {
                    versionCode = _versionCode;
                }
                return versionCode;
            }
        }
        public string UpdateAllow { get { return _updateAllow; } }
        /// <summary>
        /// Returns the raw yyMMdd text of the first record when present, otherwise the fallback
        /// lease string.
        /// </summary>
        public string LeaseDate
        {
            get
            {
                String leaseDate = "";
                if (_sortedLicenseFeatures != null && _sortedLicenseFeatures.Count() > 0)
                {
                    leaseDate = _sortedLicenseFeatures[0].LeaseDate;
                }
                else
                {
                    leaseDate = _leaseDate;
                }
                return leaseDate;
            }
       }
        public string LastError { get { return _lastError; } }
        public string LastErrorForLiveDiag { get { return _lastErrorForLiveDiag; } }
        public bool LicenseIsInstalled { get { return _licenseIsInstalled; } }
        public bool HwIsChanged { get { return _hwIsChanged; } }
        public string DiscoveredprocessorID { get { return _DiscoveredprocessorID; } }
        public string DiscoveredmotherboardSN { get { return _DiscoveredmotherboardSN; } }
        public string DiscoveredregistryInstallDate { get { return _DiscoveredregistryInstallDate; } }
        public string DiscoveredComputerUUID { get { return _DiscoveredComputerUUID;} }
        public string DiscoveredIdentyfingNumber { get { return _DiscoveredIdentyfingNumber;} }
        public string DiscoveredSerialNumberOS { get { return _DiscoveredSerialNumberOS; } }
        public string DiscoveredMachineName { get { return _DiscoveredMachineName; } }
        /// <summary>
        /// Reading this property also overwrites _idAsset with the first record's id, so the
        /// fallback value is lost once records exist.
        /// </summary>
        public int IdAsset 
        { 
            get 
        {
            if (_sortedLicenseFeatures != null && _sortedLicenseFeatures.Count() > 0)
            {
                _idAsset = _sortedLicenseFeatures[0].idAsset;
            }

            return _idAsset;
        }
   
        
        }

        /// <summary>
        /// Must be set to true before Init and validation for LiveLog and LogSuFile to record
        /// anything.
        /// </summary>
        public bool LivelogActive { get => _livelogactive; set => _livelogactive = value; }
        public List<string> ListInternalLogForLive { get => _listInternalLogForLive;}
        #endregion




        /// <summary>
        /// Creates the lists that LiveLog and LogSuFile append to and fingerprints the hardware;
        /// returns whether discovery completed, which is also what isLicenseValidGSManager later
        /// requires.
        /// </summary>
        public bool Init()
        {
            bool hw;
            this._logfiles = new List<string>();
            this._lastErrorForLiveDiag = "";
            this._listInternalLogForLive = new List<string>();
            _CheckhardwareDiscovery = DiscoveryHW();
            hw = _CheckhardwareDiscovery;
            _connectionAvailable = CheckForInternetConnection();

            return hw;
        }

        /// <summary>
        /// Returns true when the folder holds any file whose extension, compared in lower case,
        /// equals _estensionefile; for example "A.DLS" matches.
        /// </summary>
        private bool CheckIfExistFileLicense(String path)
        {
            if (Directory.GetFiles(path).Where(f => Path.GetExtension(f).ToLower().Equals(_estensionefile)).Count() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns NTP time converted to local time when a network interface is up. Offline, it
        /// returns the date stored in the date file, or DateTime.Now when the file is missing or
        /// unparseable. Any exception, including an NTP timeout, also ends in DateTime.Now.
        /// </summary>
        public DateTime GetDateTimeServer()
        {
            try
            {
                DateTime serverDateTime;
                if (CheckForInternetConnection())
                {
                    serverDateTime = GetNetworkTime();
                    return serverDateTime;
                }
                else
                {
                    if (System.IO.File.Exists(_fileDateTime))
                    {
                        LiveLog("WindowRuntime - file data esistente.. verifica del file avviata");
                        System.IO.StreamReader myfilestreamForDate = new System.IO.StreamReader(_fileDateTime);
                        string dateStr = myfilestreamForDate.ReadLine();
                        myfilestreamForDate.Close();
                        // The file holds two Encrypt layers, because callers encrypt once and
                        // SetDateFromServerToFile encrypts again, so two Decrypt calls are needed
                        // to recover the date text.
                        dateStr = Decrypt(Decrypt(dateStr));
                        // When parsing fails, control falls through to the final return
                        // DateTime.Now.
                        if (DateTime.TryParseExact(dateStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out serverDateTime))
                            return serverDateTime;
                    }
                    else
                    {
                        return DateTime.Now;
                    }
                }
            }
            catch
            {
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Sends a 48-byte NTP client request over UDP port 123 to the first address resolved for
        /// Utility.NtpServer, and converts the reply's transmit timestamp into local time. A reply
        /// that does not arrive within 3000 ms makes Receive throw, which GetDateTimeServer
        /// catches.
        /// </summary>
        private DateTime GetNetworkTime()
        {
            // NTP message size (RFC 2030)
            var ntpData = new byte[48];

            //Setting the Leap Indicator, Version Number and Mode values
            ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

            // Only addresses[0] is used, with an IPv4 socket.
            var addresses = Dns.GetHostEntry(Utility.NtpServer).AddressList;

            //The UDP port number assigned to NTP is 123
            var ipEndPoint = new IPEndPoint(addresses[0], 123);
            //NTP uses UDP

            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(ipEndPoint);

                //Stops code hang if NTP is blocked
                socket.ReceiveTimeout = 3000;

                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }

            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            const byte serverReplyTime = 40;

            //Get the seconds part
            ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

            //Get the seconds fraction
            ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

            //Convert From big-endian to little-endian
            intPart = SwapEndianness(intPart);
            fractPart = SwapEndianness(fractPart);

            // Seconds become milliseconds, and the 32-bit fraction is scaled by 1000/2^32; for
            // example a fraction of 0x80000000 adds 2147483648*1000/4294967296 = 500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

            //**UTC** time
            var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

            // The NTP epoch is 1900-01-01 UTC, so the result is built in UTC first and only then
            // converted to local time.
            return networkDateTime.ToLocalTime();
        }
      

        /// <summary>
        /// Reverses the four low bytes of x, since NTP fields are big-endian while BitConverter on
        /// Windows reads little-endian; for example 0x11223344 becomes 0x44332211.
        /// </summary>
        private uint SwapEndianness(ulong x)
        {
            return (uint)(((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }

        /// <summary>
        /// GetIsNetworkAvailable reports only whether some network interface is up, not whether any
        /// server can be reached, so callers can still fail on the network call that follows.
        /// </summary>
        private static bool CheckForInternetConnection()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Returns the product configuration from the encrypted cache file
        /// &lt;_pathDefault&gt;&lt;softwareName&gt;configData.bin when it exists. Otherwise, when a
        /// network interface is up, it downloads JSON from Utility.getSoftwareIdByNameUrl and
        /// caches it. Offline with no cache it returns null, which isLicenseValidGSManager treats
        /// as "not installed"; network and parse exceptions propagate to that caller's try block.
        /// </summary>
        private LmsSoftware GetSoftware(String softwareName)
        {
           
          
            string configFile  = _pathDefault + softwareName + _configFileName;

            LmsSoftware lmsSoftware = null;
            if (existFile(configFile))
            {
              lmsSoftware  = readConfigFile(softwareName);
            }
            else
            {
                if (CheckForInternetConnection())
                {
                    System.Net.WebRequest webRequestSoft = System.Net.WebRequest.Create(Utility.getSoftwareIdByNameUrl(softwareName));
                    webRequestSoft.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    System.Net.HttpWebResponse responseSoft = (System.Net.HttpWebResponse)webRequestSoft.GetResponse();

                    System.IO.Stream dataStreamSoft = responseSoft.GetResponseStream();
                    System.IO.StreamReader readerSoft = new System.IO.StreamReader(dataStreamSoft);

                    String jsonSoftware = readerSoft.ReadToEnd();

                    JsonHelper jsoahell = new JsonHelper();
                    // The JsonHelper instance above is not needed for this call; From is static.
                    lmsSoftware = JsonHelper.From<LmsSoftware>(jsonSoftware);                    

                    // Cleanup the streams and the response.
                    readerSoft.Close();
                    dataStreamSoft.Close();
                    responseSoft.Close();   

                    // The cache path is built from lmsSoftware.name, so a later lookup hits the
                    // cache only when the server's name equals the softwareName used for the
                    // request.
                    writeConfigFileIfNotExist(lmsSoftware);
                }
            }
            return lmsSoftware;
        }

        /// <summary>
        /// Uses Crypter.SecurityUtil.Decrypt, not this class's Decrypt, so the config file format
        /// is tied to that helper; it returns null when the file is absent.
        /// </summary>
        private LmsSoftware readConfigFile(String softwareName)
        {
            string configFile = _pathDefault + softwareName + _configFileName;
            LmsSoftware lmsSoftware=null;
            if (existFile(configFile))
            {
                System.IO.StreamReader jsonSoftware = new System.IO.StreamReader(configFile);
                string jsonDeCrypted =Crypter.SecurityUtil.Decrypt(jsonSoftware.ReadToEnd());
                lmsSoftware = JsonHelper.From<LmsSoftware>(jsonDeCrypted);
                jsonSoftware.Close();
            }
            return lmsSoftware;            
        }

        /// <summary>
        /// Writes nothing if the file already exists, so a stale cache is never refreshed here; the
        /// parent folder is created first because StreamWriter does not create folders.
        /// </summary>
        private void writeConfigFileIfNotExist(LmsSoftware lmsSoftware)
        {
            string configFile = _pathDefault + lmsSoftware.name + _configFileName;
            if (!existFile(configFile))
            {
                String directory = Path.GetDirectoryName(configFile);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }


                System.IO.StreamWriter softwareFile = new System.IO.StreamWriter(configFile);
                string jsonEncryptedSoftware = Crypter.SecurityUtil.Encrypt(JsonHelper.To<LmsSoftware>(lmsSoftware));
                softwareFile.WriteLine(jsonEncryptedSoftware);
                softwareFile.Close();
            }
        }

        private bool existFile(String file)
        {
            return System.IO.File.Exists(file);
        }


        /// <summary>
        /// Maps the flag to one of two hard-coded product names and delegates to the string
        /// overload.
        /// </summary>
        public bool isLicenseValid(bool isHistra = false)
        {
            bool validLic;
            if (isHistra)
            {
                validLic = isLicenseValid("HiStrA Arches and Vaults");
            }
            else
            {
                validLic = isLicenseValid("3DMacro");
            }

            return validLic;
        }
        /// <summary>
        /// Tries the local license chain first. Only when that fails does it ask
        /// AlternativeLicMain, copying that checker's user, lease, version, update and addon data
        /// when it succeeds. Whenever the first check fails, _lastError ends up holding the
        /// fallback's error, whatever the fallback's outcome.
        /// </summary>
        public bool isLicenseValid(String softwareName)
        {
            bool validLic = isLicenseValidGSManager(softwareName);

            if (!validLic)
            {
               
                AlternativeLicMain altMain = new AlternativeLicMain();
                validLic = altMain.isLicenseValid(softwareName);
                if (validLic)
                {
                    _username = altMain.UserName;
                    _iduser = altMain.IdUser;
                    _leaseDate = altMain.LeaseDate;
                    _versionCode = altMain.VersionCode;
                    _updateAllow = altMain.UpdateAllow;
                    _addonCode = altMain.AddonCode;
                }

                _lastError = altMain.LastError;
                altMain = null;


            }

            return validLic;
        }

        /// <summary>
        /// Runs in three phases. First a clock check compares the current UTC time with the stored
        /// or server date and sets _isLicenseOut. Then comes the installed-license chain: config,
        /// registry, license file, hardware, tick and record checks, in that order, each gating the
        /// next. Last, while online, the server's record for this user is compared with this
        /// machine, and the license is rolled back on mismatch. The return value and
        /// _licenseIsInstalled are the same.
        /// </summary>
        private bool isLicenseValidGSManager(String softwareName )
        {
            // Per-call state is reset here; fields filled by earlier stages, such as _path and
            // _iduser, are not.
            _isLicenseOut = 0;

            bool licServerFileOK=false;
            _licenseIsInstalled = false;
            _lastError = "";
            DateTime currentDateTime = System.DateTime.Now;

            bool fc = false;

            _hwIsChanged = false;

            LmsSoftware lmsSoftware = null;

            LiveLog("Controllo congruenza data sistema...");

            // _fileDateTime is already an absolute path, and Path.Combine returns its second
            // argument unchanged when that argument is rooted, so the date file stays in the
            // current directory.
            _fileDateTime = System.IO.Path.Combine(_path, _fileDateTime);
            try
            {
                if (System.IO.File.Exists(_fileDateTime))
                {
                    LiveLog("WindowRuntime - file data esistente.. verifica del file avviata");
                    System.IO.StreamReader myfilestreamForDate = new System.IO.StreamReader(_fileDateTime);
                    string dateStr = myfilestreamForDate.ReadLine();
                    myfilestreamForDate.Close();
                    dateStr = Decrypt(Decrypt(dateStr));
                    // A missing or undecryptable line makes Decrypt return "", the parse fails,
                    // and licServerFileOK is false.
                    licServerFileOK = DateTime.TryParseExact(dateStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _dateFromServer);
                    

                    if (!licServerFileOK)
                        _dateFromServer = DateTime.MinValue;

                    LiveLog("WindowRuntime - Verifica data nel file completata. Data Rilevata. " + _dateFromServer.ToString() + " - esito Parsing:" + licServerFileOK.ToString());
                   
                    // Once the start count reaches the threshold, the server date replaces the
                    // file date, and licServerFileOK becomes the result of that request.
                    if (this._totAppStarted >= this._maxValueAppStarted)
                    {
                        this._SeverContacted = false;
                        LiveLog("WindowRuntime - Si è superata la soglia di 50 volte lancio applicazione. Si contatta il server per richiedere la data.");
                        licServerFileOK = GetAndSetDateFromServer();
                    }
                }

          

                DateTime dtnow = System.TimeZone.CurrentTimeZone.ToUniversalTime(System.DateTime.Now);
                DateTime dt;
                // With a usable stored date, Fc checks that the clock has not been set back; on
                // success the current UTC time is saved as the new reference date.
                if (licServerFileOK)
                {
                  
                  fc = Fc();

                    if (fc)
                    {
                        dt = System.DateTime.Now;
                        dt = dt.ToUniversalTime();

                        // Encrypt here plus the one inside SetDateFromServerToFile gives the two
                        // layers that the readers remove.
                        SetDateFromServerToFile(Encrypt(dt.ToString("yyyy-MM-dd HH:mm:ss")));
                        if (_SeverContacted)
                        {
                            _isLicenseOut = 0;
                        }
                        else
                        {
                            _isLicenseOut = 1;
                        }
                    }
                    else
                    {
                        if (_SeverContacted)
                            _isLicenseOut = 2;
                        else
                            _isLicenseOut = 1;
                    }
                }
                else
                {
                    // Without a usable stored date the current UTC time is written as the first
                    // reference, and the clock is accepted, so _isLicenseOut keeps its reset value
                    // of 0.
                    dt = System.DateTime.Now;

                    dt = dt.ToUniversalTime();

                    SetDateFromServerToFile(Encrypt(dt.ToString("yyyy-MM-dd HH:mm:ss")));

                    fc = true;
                    LiveLog("WindowRuntime - Non è stato possibile comparare le date: il file cifrato non esiste.");
                }

                LiveLog("WindowRuntime - Controllo formale date, esito:  " + fc.ToString());
            }
            catch (Exception ex)
            {
                LiveLog("WindowRuntime - Eccezione durante il Controllo formale date:  " + ex.ToString());
            }


            // The clock result fc does not gate the checks below; it is reported only through
            // IsLicenseOut.
            LiveLog("Controllo Licenza... processo avviato.");


            try
            {
                // A null result, meaning no cache and no network, ends validation with false.
                lmsSoftware = GetSoftware(softwareName);
                if (lmsSoftware == null)
                {
                    _licenseIsInstalled= false;
                    return _licenseIsInstalled;
                }
               
             
                // Fills _RegistryKey, _RegistryKeyS, _RegistryKey2 and _RegistryKey3, which every
                // later stage reads.
                _licenseIsInstalled = VerificaSeEsisteChiaveDiRegistro(lmsSoftware.registerKey);

                if (!_licenseIsInstalled)
                {
                    return _licenseIsInstalled;
                }


                // Sets _iduser, _nomeFileLic and the discovered file ticks, so it must run before
                // the tick and record checks.
                _licenseIsInstalled = VerificaSeEsisteFileLicense(lmsSoftware.fileNameWithoutExtension);

                if (!_licenseIsInstalled)
                {
                    return _licenseIsInstalled;
                }


                if (_licenseIsInstalled)
                {
                    //Controllo hw
                    _licenseIsInstalled = _CheckhardwareDiscovery;
                    if (_licenseIsInstalled)
                    {//leggi registry key
                        _licenseIsInstalled = isRegistryKeyValid();

                        if (_licenseIsInstalled)
                        {//leggi registry key S
                            _licenseIsInstalled = isRegistryKeySValid();

                            if (_licenseIsInstalled)
                            {//controlla data tick lic
                                _licenseIsInstalled = isLicFileTickvalid();

                                if (_licenseIsInstalled)
                                {//leggi file lic

                                    _licenseIsInstalled = ReadFileLic();

                                    if (_licenseIsInstalled)
                                    {
                                        // Sums the addon codes of records that are still in use
                                        // and picks up the update-allow value.
                                        _addonCode = DeterminaAddonCode();

                                        // Lease dates are yyMMdd. A value whose parsed date falls
                                        // before 20/06/2012 is reparsed with "20" prefixed:
                                        // "950101" parses to 1995-01-01, so it is reparsed as
                                        // "20950101", giving 2095-01-01, while "100101" gives
                                        // 2010-01-01 both times.
                                        _leaseDateVB = DateTime.ParseExact(_sortedLicenseFeatures[0].LeaseDate, "yyMMdd", CultureInfo.InvariantCulture);

                                        if (_leaseDateVB < DateTime.ParseExact("20/06/2012", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                                        {
                                            string dateLeaseXX = _sortedLicenseFeatures[0].LeaseDate;
                                            _leaseDateVB = DateTime.ParseExact("20" + dateLeaseXX, "yyyyMMdd", CultureInfo.InvariantCulture);
                                        }
                                        // Setting this error text does not change
                                        // _licenseIsInstalled; only the expiry test below does.
                                        if (_leaseDateVB < DateTime.ParseExact("20/06/2012", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                                        {
                                            _lastError = "Check 1000 - License not valid";
                                        }

                                        // Compared with the time taken at the start of the method,
                                        // so a lease ending today before that instant fails.
                                        if (_leaseDateVB < currentDateTime)
                                        {
                                            _licenseIsInstalled = false;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the chain, including a network failure inside GetSoftware or a
                // bad record, refuses the license and keeps the inner exception text when there is
                // one.
                _licenseIsInstalled = false;
                if (ex.InnerException != null)
                {
                    _lastError = ex.InnerException.ToString();
                }
                else
                {
                    _lastError = ex.ToString();
                }
            }
         

            // The online cross-check runs only for a license that passed every local test.
            if (_licenseIsInstalled)
            {
                string file = "";
                // eseguiformal starts from whether the marker file exists, and is replaced by the
                // server comparison whenever a license record comes back.
                bool eseguiformal = System.IO.File.Exists(file);

                string lastname = "";
                string lastleasedat = "";
                var lastlicenseStatus = LicenseStatusEnum.Activated;

                if (CheckForInternetConnection())
                {
                    // GetLicense returns null on any failure or id mismatch; in that case the
                    // defaults above stay, and eseguiformal keeps its file-based value.
                    LicenseModel lic = GetLicense(_iduser.ToString());
                    if (lic != null)
                    {
                        lastname = lic.nameMachine;
                        lastleasedat = lic.getIntLeaseDate().ToString();
                        lastlicenseStatus = lic.LicenseStatusEnum;

                        // Rollback is chosen when the server shows the license on another machine
                        // name or in a state other than Activated.
                        if (lic.nameMachine != Environment.MachineName || lic.LicenseStatusEnum != LicenseStatusEnum.Activated)
                        {
                            eseguiformal = true;
                        }
                        else {
                            eseguiformal = false;
                        }
                    }
                }

                    if (eseguiformal)
                    {
                        try
                        {
                            // The using block reads a single line with i still 0, so only the
                            // first branch can apply, supplying the machine name when the server
                            // gave none; the file is then deleted.
                            if (System.IO.File.Exists(file))
                            {

                                int i = 0;
                                using (System.IO.StreamReader f = new System.IO.StreamReader(file))
                                {
                                    string linea = f.ReadLine();
                                    if (i == 0 && lastname.Length == 0)
                                    {
                                        lastname = linea;
                                    }
                                    else if (i == 1 && lastleasedat.Length == 0)
                                    {
                                        lastleasedat = linea;
                                    }
                                    else
                                    {
                                        Convert.ToInt32(linea);
                                    }
                                    i++;
                                }
                                System.IO.File.Delete(file);
                            }

                        }
                        catch
                        {
                        }
                        // The message (in Italian) explains one of three cases: the server license
                        // is not active, it is installed on the machine named by lastname, or its
                        // data is inconsistent; it is shown in a topmost dialog before the license
                        // is dropped.
                        string messageBox="Attenzione! ";
                        if (lastlicenseStatus != LicenseStatusEnum.Activated)
                        {
                            messageBox = messageBox + "E' stato riscontrato che la licenza in uso per il software " + softwareName + " non risulta attiva sui nostri server pertanto verrà disattivato anche in questo pc. Il software " + softwareName + " continuerà a funzionare in modalità demo";
                        }
                        else
                        {
                            if (lastname != Environment.MachineName)
                            {
                                messageBox =  messageBox + "E' stato riscontrato che la licenza in uso per il software " + softwareName + " risulta installata anche in un altro pc " + lastname;
                            }
                            else
                            {
                                messageBox = messageBox + "E' stato riscontrato che la licenza in uso per il software " + softwareName + " presenta dei dati incoerenti.";
                            }

                            messageBox = messageBox + ". Pertanto la licenza verrà disattivata in questo pc";
                        }
                        messageBox = messageBox + ". Per maggiori informazioni consultate il nostro servizio di assistenza tecnica.";
                        TopMostMessageBox.Show(messageBox, softwareName + " - Controllo della licenza", MessageBoxButtons.OK);
                        _licenseIsInstalled = false;
                        try
                        {
                            if (CheckForInternetConnection())
                            {
                                // Opens the support page in the default browser only when a
                                // network interface is up.
                                System.Diagnostics.Process.Start("http://www.support.example/LMS/LicenseManager/ControlloLicenza.html");
                            }

                            bool checkfile, checkregistro;
                            string errore;
                            // Removes the local license file and registry keys; its outcome flags
                            // and error text are not used, and any exception is ignored.
                            ActivationRollBack(lmsSoftware.registerKey, lmsSoftware.fileNameWithoutExtension, _iduser, out checkfile, out checkregistro, out errore);
                        }
                        catch { }
                    }
                    else if (System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                    }
            }

            return _licenseIsInstalled;
        }


        /// <summary>
        /// Deletes the license file &lt;fileWithoutExt&gt;&lt;idLicense&gt;&lt;ext&gt; from the
        /// ProgramData folder, system32, sysnative and c:\windows, then deletes the
        /// Software\&lt;registrationKey&gt; tree under HKCU and HKLM. It returns true only when the
        /// ProgramData file was deleted and the registry step ended with success; for example a
        /// missing file plus a removed HKCU key returns false.
        /// </summary>
        private bool ActivationRollBack(string registrationKey, string fileWithoutExt, long idLicense, out bool esitoFile, out bool esitoRegistro, out string Error)
        {
            string ext = _estensionefile;
            string path = @"Software\" + registrationKey;
            esitoRegistro = false;
            esitoFile = false;
            Error = "";
            try
            {
                string fileToRemove = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\ssDarkness\\" + fileWithoutExt + idLicense.ToString() + ext;
                if (System.IO.File.Exists(fileToRemove))
                {
                    System.IO.File.Delete(fileToRemove);
                    esitoFile = true;
                }

               
                // Only the ProgramData deletion sets esitoFile; files removed from the Windows
                // folders do not affect the result.
                fileToRemove = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%windir%"), "system32") + "\\" + fileWithoutExt + idLicense.ToString() + ext;
                if (System.IO.File.Exists(fileToRemove))
                {
                    System.IO.File.Delete(fileToRemove);
                }


                fileToRemove = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%windir%"), "sysnative") + "\\" + fileWithoutExt + idLicense.ToString() + ext;
                if (System.IO.File.Exists(fileToRemove))
                {
                    System.IO.File.Delete(fileToRemove);
                }
               

                
                fileToRemove = "c:\\windows\\" + fileWithoutExt + idLicense.ToString() + ext;
                if (System.IO.File.Exists(fileToRemove))
                {
                    System.IO.File.Delete(fileToRemove);
                }
                
                fileToRemove = "";

                RegistryKey regiskey = null;
                try
                {
                    // The key is opened writable just to test that it exists; an access-denied
                    // exception jumps to the catch, which sets esitoRegistro back to false even
                    // when the HKCU tree was already removed.
                    regiskey = Registry.CurrentUser.OpenSubKey(path, true);
                    if (regiskey != null )
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(path);
                        regiskey.Close();
                        esitoRegistro = true;
                    }

                     // regiskey is reused for HKLM, so the finally block only ever closes the last
                     // handle opened.
                     regiskey = Registry.LocalMachine;
                     regiskey = regiskey.OpenSubKey(path, true);
                     if (regiskey != null)
                     {
                         Registry.LocalMachine.DeleteSubKeyTree(path);
                         regiskey.Close();
                         esitoRegistro = true;
                     }

               
                }
                catch (Exception e )
                {
                    esitoRegistro=false;
                    Error = e.Message;
                }
                finally
                {
                    if (regiskey != null)
                        regiskey.Close();
                }
                if (esitoRegistro)
                {
                    idLicense = -1;
                } 
            }
            catch (Exception e)
            {
                esitoRegistro = false;
                Error = e.Message;
            }
            return esitoRegistro & esitoFile;
        }
        /// <summary>
        /// Fetches one license record by id from the URL that Utility.getSingleLicense builds. The
        /// body is a JSON string literal, so Substring(1, Length - 2) strips its quotes, for
        /// example "\"abc\"" becomes abc, before Crypter.SecurityUtil.Decrypt and deserialization.
        /// Any exception returns null, and so does a record whose idLicense text differs from id:
        /// asking for "42" and receiving 41 gives null.
        /// </summary>
        private LicenseModel GetLicense(string id)
        {



            LicenseModel lic;

            lic = null;
            try
            {

                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(Utility.getSingleLicense(id));
                webRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)webRequest.GetResponse();

                System.IO.Stream dataStream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);

                string responseFromServer = reader.ReadToEnd();  //risposta in json
                responseFromServer = responseFromServer.Substring(1, responseFromServer.Length - 2);

                responseFromServer = Crypter.SecurityUtil.Decrypt(responseFromServer);

                JsonHelper jsoahell = new JsonHelper();
                lic = JsonHelper.From<LicenseModel>(responseFromServer);

                // Cleanup the streams and the response.
                reader.Close();

                dataStream.Close();

                response.Close();

                if (lic.idLicense.ToString() != id)
                {
                    lic = null;
                }

            }
            catch
            {

            }

            return lic;
        }


        /// <summary>
        /// See _isLicenseOut for the meaning of 0, 1 and 2.
        /// </summary>
        public int IsLicenseOut
        {
            get
            {
                return _isLicenseOut;
            }
        }

        /// <summary>
        /// Overwrites the date file (append false) with one more Encrypt layer over data; a write
        /// failure is only logged, so the previous reference date stays on disk.
        /// </summary>
        private void SetDateFromServerToFile(String data)
        {
            try
            {
                System.IO.StreamWriter osFile = new System.IO.StreamWriter(_fileDateTime, false);
                osFile.WriteLine(Encrypt(data));
                osFile.Close();
            }
            catch (Exception ex)
            {
                LiveLog("WindowRuntime - SetDateFromServerToFile - stringa: " + data + " - "  + ex.ToString());
            }
        }


        /// <summary>
        /// Asks the web service for the current date with a fixed token. A non-empty reply marks
        /// the server as contacted and is stored with two extra layers, and its single-decrypted
        /// form is parsed into _dateFromServer; a successful parse also resets the counter file. An
        /// empty reply, no network, or an exception returns false and leaves _SeverContacted as the
        /// caller set it.
        /// </summary>
        private bool GetAndSetDateFromServer()
        {
            bool result = false;
            try
            {
                if (!CheckForInternetConnection())
                    return result;


                GSlicensingWS gsweb = new GSlicensingWS(_urlws);
                string dataNow = gsweb.GunT("SERVICE_TOKEN_PLACEHOLDER");
                LiveLog("WindowRuntime - Contatto Server per richiedere data - Data ricevuta dal server in stringa: " + dataNow);
                if (!dataNow.Equals(""))
                {
                    _SeverContacted = true;

                    SetDateFromServerToFile(Encrypt(dataNow));
                    result = DateTime.TryParseExact(Decrypt(dataNow), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _dateFromServer);

                    if (!result)
                    {
                        _dateFromServer = DateTime.MinValue;
                    }
                    else
                    {
                        System.IO.StreamWriter osFileConta = new System.IO.StreamWriter(_fileconta, false);
                        osFileConta.WriteLine(Encrypt("0"));
                        osFileConta.Close();
                    }
                    LiveLog("WindowRuntime - Processo GetData And SetData From server completato.  " + _dateFromServer.ToString() + " - esito Parsing: " + result.ToString());
                }
            }
            catch (Exception)
            {
                LiveLog("WindowRuntime - GetAndSetDateFromServer. recupero Data dal server. Data Rilevata. " + _dateFromServer.ToString() + " - esito Parsing:" + result.ToString());
            }
            return result;
        }

        /// <summary>
        /// Looks for Software\&lt;pathRegister&gt; in HKLM with the process's own registry view,
        /// then HKCU, then the 64-bit and 32-bit HKLM views through Utility.RegistryWOW6432. The
        /// first two lookups turn missing values into "", while the view lookups count as found
        /// only when "Key" is not null. Success fills all four _RegistryKey fields for the later
        /// stages.
        /// </summary>
        private bool VerificaSeEsisteChiaveDiRegistro(String pathRegister)
        {
            string path = @"Software\" + pathRegister;
            _lastError = "";
            bool result = false;
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(path, false);

                if (rk == null)
                {
                    rk = Registry.CurrentUser.OpenSubKey(path, false);
                }
                if (rk == null)
                {
                    _RegistryKey = Utility.RegistryWOW6432.GetRegKey64(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key");
                    if (_RegistryKey != null)
                    {
                        _RegistryKeyS = Utility.RegistryWOW6432.GetRegKey64(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "KeyS");
                        _RegistryKey2 = Utility.RegistryWOW6432.GetRegKey64(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key2");
                        _RegistryKey3 = Utility.RegistryWOW6432.GetRegKey64(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key3");
                        result = true;
                    }
                    if (!result)
                    {
                        _RegistryKey = Utility.RegistryWOW6432.GetRegKey32(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key");
                        if (_RegistryKey != null)
                        {
                            _RegistryKeyS = Utility.RegistryWOW6432.GetRegKey32(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "KeyS");
                            _RegistryKey2 = Utility.RegistryWOW6432.GetRegKey32(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key2");
                            _RegistryKey3 = Utility.RegistryWOW6432.GetRegKey32(Utility.RegHive.HKEY_LOCAL_MACHINE, path, "Key3");
                            result = true;
                        }
                    }
                    if (!result)
                    {
                        _lastError = "Check 0120 - Key Not found. path: " + path;
                        LiveLog("Chiavi di registro non trovate. " + path);
                        result = false;
                    }

                }
                else
                {


                    // GetValue with a default of "" gives an empty string, not null, for a value
                    // that is absent, which VerificaSeEsisteFileLicense then rejects by length.
                    _RegistryKey = rk.GetValue("Key", "").ToString();
                    _RegistryKeyS = rk.GetValue("KeyS", "").ToString();
                    _RegistryKey2 = rk.GetValue("Key2", "").ToString();
                    _RegistryKey3 = rk.GetValue("Key3", "").ToString();
                    _lastError = "";
                    result = true;

                    rk.Close();
                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    _lastError = "Check 0568 - " + e.InnerException.ToString();
                    LiveLog("Verifca esistenza chiave di registro. Eccezione." + e.InnerException.ToString());
                }
                else
                {
                    _lastError = "Check 0568 - " + e.ToString();
                    LiveLog("Verifca esistenza chiave di registro. Eccezione." + e.ToString());

                }
                result = false;
                LogSuFile("Check 0568");
            }

            return result;
        }

        /// <summary>
        /// Only when live logging is on, appends a timestamped line to GSlic2.log in the current
        /// directory and to _logfiles; write failures go to the live log instead.
        /// </summary>
        private void LogSuFile(String error)
        {
            if (_livelogactive)
            {
                try
                {
                    System.IO.StreamWriter f = new System.IO.StreamWriter(System.Environment.CurrentDirectory + "\\GSlic2.log", true);
                    f.WriteLine(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - "  + error);

                    f.Close();

                    _logfiles.Add(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + error);
                }
                catch (Exception e)
                {
                    LiveLog("Errore log su file locale: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name, so the per-product name from the
        /// config is used. All four registry strings must be non-empty. The user id is read from
        /// field 4 of Key and must be positive; the file is then searched in _path, next in
        /// sysnative for a 32-bit process on 64-bit Windows or else in system32, and last in
        /// c:\windows.
        /// </summary>
        private bool VerificaSeEsisteFileLicense(String _nomefileLicSenzaEstensione)
        {

            _lastError = "";
            bool result = false;
            try
            {
               
                LiveLog("Avviato processo verifica esistenza file licenza.");
                if (_RegistryKey.Length > 0 && _RegistryKey2.Length > 0 && _RegistryKey3.Length > 0 && _RegistryKeyS.Length > 0)
                {
                    // Split always yields at least one element; a Key with fewer than five fields
                    // throws at splitted[4] and ends in the catch below with Check 0568.
                    string[] splitted = _RegistryKey.Split('|');
                    if (splitted.Count() > 0)
                    {
                        _iduser = Convert.ToInt64(splitted[4]);

                        if (_iduser > 0)
                        {

                            // For user id 57 the name is <_path><prefix>57<extension>, the same
                            // pattern that ActivationRollBack deletes.
                            _nomeFileLic = _path + _nomefileLicSenzaEstensione + _iduser.ToString() + _estensionefile;
                            if (!System.IO.File.Exists(_nomeFileLic))
                            {
                                if (Utility.Is64BitOperatingSystem && !Utility.Is64BitProcess)
                                {                                   
                                    // sysnative lets a 32-bit process on 64-bit Windows reach the
                                    // real system32 folder instead of the redirected one.
                                    _path = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%windir%"), "sysnative") + "\\";
                                }
                                else
                                {
                                    _path = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%windir%"), "system32") + "\\";
                                }
                                _nomeFileLic = _path + _nomefileLicSenzaEstensione + _iduser.ToString() + _estensionefile;
                                if (!System.IO.File.Exists(_nomeFileLic))
                                {
                                    _path = "c:\\windows\\";
                                    _nomeFileLic = _path + _nomefileLicSenzaEstensione + _iduser.ToString() + _estensionefile;
                                }
                            }
                            if (System.IO.File.Exists(_nomeFileLic))
                            {
                                System.IO.FileInfo fileLic = new System.IO.FileInfo(_nomeFileLic);

                                _DiscoveredtickUTCCreazione = fileLic.CreationTimeUtc.Ticks;
                                _DiscoveredtickUTCultimaModifica = fileLic.LastWriteTimeUtc.Ticks;

                                LiveLog("File di licenza trovato, UTC ultima modifica: " + _DiscoveredtickUTCultimaModifica.ToString());
                                LiveLog("File di licenza trovato, UTC creazione: " + _DiscoveredtickUTCCreazione.ToString());

                                // A last-write time of 0 ticks is rejected even when the file
                                // exists; the value is later compared with Key3.
                                if (_DiscoveredtickUTCultimaModifica > 0)
                                {
                                    result = true;
                                    _lastError = "";
                                }
                                else
                                {
                                    _lastError = "Check 0591 - File Licenza esistente ma non valido.";
                                    LiveLog("File di licenza esistente ma non valido. UTC ultima modifica = 0");
                                }
                            }
                        }
                        else
                        {
                            LiveLog("Chiave di registro manomessa. _RegistryKey --> Key --> valore = " + _RegistryKey);
                            _lastError = "Check 0599 - Chiave di registro manomessa. L'utente non è stato identificato.";
                        }
                    }
                    else
                    {
                        LiveLog("Impossibile determinare il nome del file di licenza. Non si ha accesso alle chiavi di registro, oppure le chiavi sono state modificate, corrotte.");
                        _lastError = "Check 0592 - Impossibile determinare il file di licenza.";
                        result = false;
                    }
                    splitted = null;

                }
                else
                {
                    result = false;
                    LiveLog("Il processo di controllo del file di licenza non può essere continuato perchè le chiavi di registro non sono valide o inesistenti");
                    _lastError = "Check 0568 - Chiavi di registro non valide";

                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    _lastError = "Check 0568 - " + e.InnerException.ToString();
                    _lastErrorForLiveDiag = "Verifca esistenza file di Licenza. Eccezione." + e.InnerException.ToString();
                }
                else
                {
                    _lastError = "Check 0568 - " + e.ToString();
                    _lastErrorForLiveDiag = "Verifca esistenza file di Licenza. Eccezione." + e.ToString();

                }

                LogSuFile("Check 0568");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs "select * from &lt;key&gt;" through WMI and, for each instance, sets Gruppo from
        /// Name and Valore from the property named in Searchproperty. Later instances overwrite
        /// earlier ones, so with several instances the last one that has a non-null value wins.
        /// Exceptions are caught, the message is kept in _lastError, and the item is returned as
        /// filled so far.
        /// </summary>
        private HWinfo GetHWinfoItem(HWinfo mytempHWitem, String key)
        {
            _lastError = "";

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + key);


                foreach (ManagementObject queryObj in searcher.Get())
                {
                    //Search for specified properties in the class.
                    try
                    {
                        if (queryObj["Name"] != null)
                        {
                            mytempHWitem.Gruppo = queryObj["Name"].ToString();
                        }
                    }
                    catch
                    {
                        mytempHWitem.Gruppo = "N/A";
                    }
                    foreach (PropertyData pro in queryObj.Properties)
                    {
                        if (pro.Name.Equals(mytempHWitem.Searchproperty) && pro.Value != null)
                        {
                            mytempHWitem.Valore = pro.Value.ToString();
                            break;
                        }
                    }

                }

                return mytempHWitem;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    _lastError = e.InnerException.ToString();
                }
                else
                {
                    _lastError = e.ToString();
                }
                LiveLog("Eccezione getHWItem: " + _lastError);
                return mytempHWitem;

            }
        }

        /// <summary>
        /// Works like GetHWinfoItem but skips adapters whose name contains one of the listed
        /// substrings. The skip throws inside the inner try, whose catch empties Gruppo, so that
        /// adapter's properties are not read. An adapter with a null Name keeps the previous
        /// adapter's Gruppo, and the last accepted adapter with a MAC address supplies Valore.
        /// </summary>
        private HWinfo GetHWNetworkinfoItem(HWinfo mytempHWitem, String key)
        {
            _lastError = "";

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + key);

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    //Search for specified properties in the class.
                    try
                    {
                        if (queryObj["Name"] != null)
                        {

                            if (queryObj["Name"].ToString().Contains("WAN Miniport")) //salta
                                throw new Exception("Salta");
                            if (queryObj["Name"].ToString().Contains("Microsoft ISATAP")) //salta
                                throw new Exception("Salta");
                            if (queryObj["Name"].ToString().Contains("RAS Async")) //salta
                                throw new Exception("Salta");
                            if (queryObj["Name"].ToString().Contains("Teredo Tunneling")) //salta
                                throw new Exception("Salta");
                            if (queryObj["Name"].ToString().Contains("VirtualBox")) //salta
                                throw new Exception("Salta");
                            if (queryObj["Name"].ToString().Contains("Microsoft Windows")) //salta
                                throw new Exception("Salta");


                            mytempHWitem.Gruppo = queryObj["Name"].ToString();
                        }
                    }
                    catch
                    {
                        mytempHWitem.Gruppo = "";
                    }
                    if (mytempHWitem.Gruppo.Length > 0)
                    {
                        foreach (PropertyData pro in queryObj.Properties)
                        {
                            if (pro.Name.Equals(mytempHWitem.Searchproperty) && pro.Value != null)
                            {
                                mytempHWitem.Valore = pro.Value.ToString();
                                break;
                            }
                        }
                    }
                }

                return mytempHWitem;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    _lastError = e.InnerException.ToString();
                }
                else
                {
                    _lastError = e.ToString();
                }
                return mytempHWitem;

            }
        }

        /// <summary>
        /// Reads every Win32_BIOS instance into a local list by casting each property to its WMI
        /// type; there is no try block, so a failed cast propagates to the caller.
        /// </summary>
        private void getBiosInfo()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
            ManagementObjectCollection collection = searcher.Get();
            List<W32Bios> biosList = new List<W32Bios>();
            foreach (ManagementObject o in collection)
            {
                W32Bios bios = new W32Bios();
                bios.BiosCharacteristics = (UInt16[])o["BiosCharacteristics"];
                bios.BIOSVersion = (string[])o["BIOSVersion"];
                bios.BuildNumber = (string)o["BuildNumber"];
                bios.Caption = (string)o["Caption"];
                bios.CodeSet = (string)o["CodeSet"];
                bios.CurrentLanguage = (string)o["CurrentLanguage"];
                bios.Description = (string)o["Description"];
                bios.IdentificationCode = (string)o["IdentificationCode"];
                bios.InstallableLanguages = (UInt16?)o["InstallableLanguages"];
                bios.InstallDate = (DateTime?)o["InstallDate"];
                bios.LanguageEdition = (string)o["LanguageEdition"];
                bios.ListOfLanguages = (string[])o["ListOfLanguages"];
                bios.Manufacturer = (string)o["Manufacturer"];
                bios.Name = (string)o["Name"];
                bios.OtherTargetOS = (string)o["OtherTargetOS"];
                bios.PrimaryBIOS = (bool?)o["PrimaryBIOS"];
                bios.ReleaseDate = (string)o["ReleaseDate"];
                bios.SerialNumber = (string)o["SerialNumber"];
                bios.SMBIOSBIOSVersion = (string)o["SMBIOSBIOSVersion"];
                bios.SMBIOSMajorVersion = (UInt16?)o["SMBIOSMajorVersion"];
                bios.SMBIOSMinorVersion = (UInt16?)o["SMBIOSMinorVersion"];
                bios.SMBIOSPresent = (bool?)o["SMBIOSPresent"];
                bios.SoftwareElementID = (string)o["SoftwareElementID"];
                bios.SoftwareElementState = (UInt16?)o["SoftwareElementState"];
                bios.Status = (string)o["Status"];
                bios.TargetOperatingSystem = (UInt16?)o["TargetOperatingSystem"];
                bios.Version = (string)o["Version"];
                biosList.Add(bios);
            }

        }

        /// <summary>
        /// Fills the Discovered fields from WMI in a fixed order: processor id, motherboard serial,
        /// registry install date, MAC address, UUID, identifying number and OS serial, then the
        /// machine name from Environment. Because GetHWinfoItem and GetHWNetworkinfoItem catch
        /// their own WMI errors, a failed query usually leaves one value empty rather than making
        /// this method return false.
        /// </summary>
        private bool DiscoveryHW()
        {
            _lastError = "";
            bool result = false;
            try
            {
                HWinfo mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "CPU";
                mytempHWitem.Searchproperty = "ProcessorId";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_Processor");
                _DiscoveredprocessorID = mytempHWitem.Valore;
                LiveLog("Discovery CPU PROCESSOR ID: " + _DiscoveredprocessorID);
                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "MOTHERBOARD";
                mytempHWitem.Searchproperty = "SerialNumber";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_BaseBoard");
                // The motherboard serial is copied only when non-empty; otherwise it is set to an
                // empty string explicitly.
                if (mytempHWitem.Valore.Length > 0)
                {
                    _DiscoveredmotherboardSN = mytempHWitem.Valore;
                }
                else
                {
                    _DiscoveredmotherboardSN = "";
                }
                mytempHWitem = null;
                LiveLog("Discovery MOTHERBOARD SN: " + _DiscoveredmotherboardSN);

                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "REGISTRY";
                mytempHWitem.Searchproperty = "InstallDate";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_Registry");
                _DiscoveredregistryInstallDate = mytempHWitem.Valore;
                LiveLog("Discovery REGISTRY INSTALL DATE: " + _DiscoveredregistryInstallDate);

                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "NETWORK";
                mytempHWitem.Searchproperty = "MACAddress";
                mytempHWitem = GetHWNetworkinfoItem(mytempHWitem, "Win32_NetworkAdapter");
                _DiscoveredmacAddress = mytempHWitem.Valore;
                mytempHWitem = null;
                LiveLog("Discovery MAC ADDRESS: " + _DiscoveredmacAddress);

                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "COMPUTERPRODUCT";
                mytempHWitem.Searchproperty = "UUID";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_ComputerSystemProduct");
                _DiscoveredComputerUUID = mytempHWitem.Valore;
                mytempHWitem = null;
                LiveLog("Discovery COMPUTER PRODUCT UUID" + _DiscoveredComputerUUID);

                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "COMPUTERPRODUCT";
                mytempHWitem.Searchproperty = "IdentifyingNumber";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_ComputerSystemProduct");
                _DiscoveredIdentyfingNumber = mytempHWitem.Valore;
                mytempHWitem = null;
                LiveLog("Discovery COMPUTER ID NUMBER: " + _DiscoveredIdentyfingNumber);

                mytempHWitem = new HWinfo();
                mytempHWitem.Campo = "OS";
                mytempHWitem.Searchproperty = "SerialNumber";
                mytempHWitem = GetHWinfoItem(mytempHWitem, "Win32_OperatingSystem");
                _DiscoveredSerialNumberOS = mytempHWitem.Valore;
                mytempHWitem = null;
                LiveLog("Discovery OS SN: " + _DiscoveredSerialNumberOS);

                _DiscoveredMachineName = Environment.MachineName;
                LiveLog("Discovery MACHINE NAME: " + _DiscoveredMachineName);

                result = true;

            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    _lastError = "Check 0100 - " + e.InnerException.ToString();
                }
                else
                {
                    _lastError = "Check 0100 - " + e.ToString();
                }
                LogSuFile("Check 0100");
                LiveLog("Eccezione discovery HW: " + _lastError);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Decrypts fields 0 to 3 of Key and compares them with the discovered values; only the
        /// motherboard serial and processor id decide the result, because ok1 and ok2 are fixed to
        /// true. An empty stored value becomes "X", and so does the discovered value once its
        /// spaces are removed, so stored "" against discovered " " matches. Decrypt returns "" on
        /// failure, so a corrupt field is treated as empty.
        /// </summary>
        private bool isRegistryKeyValid()
        {
            _lastError = "";
            bool result = false;
            if (_iduser > 0)
            {
                try
                {
                    string[] splitted = _RegistryKey.Split('|');
                    if (splitted.Count() > 0)
                    {
                        bool ok1 = false;
                        bool ok2 = false;
                        bool ok3 = false;
                        bool ok4 = false;

                        _registryInstallDate = Decrypt(splitted[0]);
                        _macAddress = Decrypt(splitted[1]);
                        _motherboardSN = Decrypt(splitted[2]);
                        _processorID = Decrypt(splitted[3]);

                        if (_registryInstallDate.Length == 0)
                        {
                            _registryInstallDate = "X";
                            _DiscoveredregistryInstallDate = _DiscoveredregistryInstallDate.Replace(" ", "");
                            if (_DiscoveredregistryInstallDate.Length == 0)
                                _DiscoveredregistryInstallDate = "X";
                        }
                        if (_macAddress.Length == 0)
                        {
                            _macAddress = "X";
                            _DiscoveredmacAddress = _DiscoveredmacAddress.Replace(" ", "");
                            if (_DiscoveredmacAddress.Length == 0)
                                _DiscoveredmacAddress = "X";
                        }
                        if (_motherboardSN.Length == 0)
                        {
                            _motherboardSN = "X";
                            _DiscoveredmotherboardSN = _DiscoveredmotherboardSN.Replace(" ", "");
                            if (_DiscoveredmotherboardSN.Length == 0)
                                _DiscoveredmotherboardSN = "X";
                        }
                        if (_processorID.Length == 0)
                        {
                            _processorID = "X";
                            _DiscoveredprocessorID = _DiscoveredprocessorID.Replace(" ", "");
                            if (_DiscoveredprocessorID.Length == 0)
                                _DiscoveredprocessorID = "X";
                        }


                        // Comparisons are exact and case-sensitive; when both ok3 and ok4 fail,
                        // the later if leaves Check 0605 in _lastError.
                        ok1 = true;
                        ok2 = true;
                        ok3 = _motherboardSN.Equals(_DiscoveredmotherboardSN); //BIOS - SN in database XXXXXX (non valido) ---> XXXX
                        ok4 = _processorID.Equals(_DiscoveredprocessorID);

                        LiveLog("Check controlli: REG.INSTALL DATE|MAC ADDRESS|MB SN|CPU ID|" + ok1.ToString() + "," + ok2.ToString() + "," + ok3.ToString() + "," + ok4.ToString());
                        if (ok1 & ok2 & ok3 & ok4)
                        {
                            _lastError = "";
                            result = true;

                        }
                        else
                        {
                            // Any mismatch marks the hardware as changed, which callers can read
                            // through HwIsChanged.
                            _hwIsChanged = true;
                            if (!ok1)
                            {
                                _lastError = "Check 0602: registry install date don't match _discovered. REGIDATE: " + _registryInstallDate + " - DISC: " + _DiscoveredregistryInstallDate;
                            }
                            if (!ok2)
                            {
                                _lastError = "Check 0603: mac address don't match _discovered.";
                            }
                            if (!ok3)
                            {
                                _lastError = "Check 0604: motherboard serial number don't match _discovered. LIC Asset:" + _motherboardSN + " - Discovered: " + _DiscoveredmotherboardSN;
                            }
                            if (!ok4)
                            {
                                _lastError = "Check 0605: cpu id don't match _discovered.";
                            }

                            LiveLog("Licenza non valida. Controlli falliti");
                        }
                    }
                    else
                    {
                        _lastError = "Check 0601X: Chiave registro 1 vuota o priva di valore significativo";
                        LiveLog(_lastError);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    if (ex.InnerException != null)
                    {
                        _lastError = "Check 0601" + ex.InnerException.ToString();
                    }
                    else
                    {
                        _lastError = "Check 0601" + ex.ToString();
                    }

                    LogSuFile("Check 0601");
                    LiveLog(_lastError);
                }
            }
            return result;
        }

        /// <summary>
        /// Same scheme as isRegistryKeyValid applied to KeyS: the computer UUID, identifying number
        /// and machine name must match exactly, while the OS serial is ignored because ok3 is fixed
        /// to true. The "X" substitution applies when a stored value is empty, and the last failing
        /// check sets _lastError.
        /// </summary>
        Boolean isRegistryKeySValid()
        {
            _lastError = "";
            bool result = false;
            if (_iduser > 0)
            {
                try
                {



                    string[] splitted = _RegistryKeyS.Split('|');
                    if (splitted.Count() > 0)
                    {
                        bool ok1 = false;
                        bool ok2 = false;
                        bool ok3 = false;
                        bool ok4 = false;

                        _ComputerUUID = Decrypt(splitted[0]);
                        _IdentyfingNumber = Decrypt(splitted[1]);
                        _SerialNumberOS = Decrypt(splitted[2]);
                        _MachineName = Decrypt(splitted[3]);


                        if (_ComputerUUID.Length == 0)
                        {
                            _ComputerUUID = "X";
                            _DiscoveredComputerUUID = _DiscoveredComputerUUID.Replace(" ", "");
                            if (_DiscoveredComputerUUID.Length == 0)
                                _DiscoveredComputerUUID = "X";
                        }
                        LiveLog("License Computer UUID --> " + _ComputerUUID);
                        if (_IdentyfingNumber.Length == 0)
                        {
                            _IdentyfingNumber = "X";
                            _DiscoveredIdentyfingNumber = _DiscoveredIdentyfingNumber.Replace(" ", "");
                            if (_DiscoveredIdentyfingNumber.Length == 0)
                                _DiscoveredIdentyfingNumber = "X";
                        }
                        LiveLog("License Identyfing Number --> " + _IdentyfingNumber);
                        if (_SerialNumberOS.Length == 0)
                        {
                            _SerialNumberOS = "X";
                            _DiscoveredSerialNumberOS = _DiscoveredSerialNumberOS.Replace(" ", "");
                            if (_DiscoveredSerialNumberOS.Length == 0)
                                _DiscoveredSerialNumberOS = "X";
                        }
                        LiveLog("License Serial Number OS --> " + _SerialNumberOS);
                        if (_MachineName.Length == 0)
                        {
                            _MachineName = "X";
                            _DiscoveredMachineName = _DiscoveredMachineName.Replace(" ", "");
                            if (_DiscoveredMachineName.Length == 0)
                                _DiscoveredMachineName = "X";
                        }
                        LiveLog("License Machine Name --> " + _MachineName);

                        ok1 = _ComputerUUID.Equals(_DiscoveredComputerUUID);
                        ok2 = _IdentyfingNumber.Equals(_DiscoveredIdentyfingNumber); //BIOS - SN in database XXXXXX (non valido) ---> X
                        ok3 = true;
                        ok4 = _MachineName.Equals(_DiscoveredMachineName); //BIOS - SN in database XXXXXX (non valido) ---> X
                        LiveLog("Check controlli: COMPUTER UUID|IDENT. NUMBER|SN OS|MACHINE NAME|" + ok1.ToString() + "," + ok2.ToString() + "," + ok3.ToString() + "," + ok4.ToString());
                        if (ok1 & ok2 & ok3 & ok4)
                        {
                            _lastError = "";
                            result = true;
                        }
                        else
                        {
                            _hwIsChanged = true;
                            if (!ok1)
                            {
                                _lastError = "Check 0641: Computer UUID doesn't match _discovered.";
                            }
                            if (!ok2)
                            {
                                _lastError = "Check 0642: IdentyfingNumber address doesn't match _discovered. Asset HW --> " + _IdentyfingNumber + " - Discovered --> " + _DiscoveredIdentyfingNumber;
                            }
                            if (!ok3)
                            {
                                _lastError = "Check 0643: OS SN don't match _discovered.";
                            }
                            if (!ok4)
                            {
                                _lastError = "Check 0644: Machine name doesn't match _discovered.";
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    if (ex.InnerException != null)
                    {
                        _lastError = "Check 0640 - " + ex.InnerException.ToString();
                    }
                    else
                    {

                        _lastError = "Check 0640 - " + ex.ToString();
                    }
                    LogSuFile("Check 0640");
                    LiveLog("Eccezione isRegistryKeySValid : " + _lastError);
                }
            }
            return result;
        }

        /// <summary>
        /// Parses Key3 as a 64-bit integer and requires it to equal the license file's last-write
        /// ticks exactly, so any rewrite or copy that changes that time, even by one tick, fails
        /// with Check 0651. Non-numeric text throws and ends with Check 0650.
        /// </summary>
        Boolean isLicFileTickvalid()
        {
            _lastError = "";
            bool result = false;
            if (_iduser > 0)
            {
                try
                {
                    _tickUTCultimaModifica = Convert.ToInt64(_RegistryKey3);
                    LiveLog("License Tick UTC Ultima modifica: " + _tickUTCultimaModifica);
                    result = _tickUTCultimaModifica.Equals(_DiscoveredtickUTCultimaModifica);
                    LiveLog("Check controllo: TickFile Ultima modifica: " + result.ToString());
                    if (!result)
                    {
                        _hwIsChanged = true;
                        _lastError = "Check 0651 - File license non valid";
                        LiveLog("UTC non corrispondenti. Licenza non valida");
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    if (ex.InnerException != null)
                    {
                        _lastError = "Check 0650 - " + ex.InnerException.ToString();
                    }
                    else
                    {
                        _lastError = "Check 0650 - " + ex.ToString();
                    }
                    LogSuFile("Check 0650");
                    LiveLog("Eccezione su isLicFiletickvalid: " + _lastError);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the license file line by line, skipping empty lines. Each line splits on '|' into
        /// at least eight encrypted fields: enabled, can-update, version, lease, user, addon code,
        /// update-allow date, end-use date, and an optional ninth asset id. Any bad field throws
        /// and fails the whole read. Success needs at least one record and _lastError still empty,
        /// so one record ending before 20/06/2012 (Check 0706) makes the read fail with Check 0708.
        /// </summary>
        private bool ReadFileLic()
        {
            _lastError = "";
            bool result = false;
            if (_iduser > 0)
            {
                try
                {
                    if (_nomeFileLic.Length > 0)
                    {
                        LiveLog("Avvio Lettura file licenza: " + _nomeFileLic);
                        System.IO.StreamReader OpenFile = new System.IO.StreamReader(_nomeFileLic);
                        string linea = "";

                        _sortedLicenseFeatures = new SortedList<int, RecLic>();

                        string[] splitted;
                        int i = 0;
                        while (!OpenFile.EndOfStream)
                        {
                            linea = OpenFile.ReadLine();
                            if (linea.Length > 0)
                            {
                                RecLic myl;
                                myl = new RecLic();

                                splitted = linea.Split('|');

                                myl.Enabled = Convert.ToInt32(Decrypt(splitted[0]));
                                myl.CanUpdate = Convert.ToInt32(Decrypt(splitted[1]));
                                myl.VersionCode = Convert.ToInt32(Decrypt(splitted[2]));
                                myl.LeaseDate = Decrypt(splitted[3]);
                                myl.UserName = Decrypt(splitted[4]);
                                myl.AddonCode = Convert.ToInt32(Decrypt(splitted[5]));
                                myl.UpdateAllow = Decrypt(splitted[6]);
                                // Field 6 is stored both as raw text and as a date, using the same
                                // "20"-prefix reparse as the lease date in
                                // isLicenseValidGSManager.
                                myl.DateUpdateAllow = DateTime.ParseExact(Decrypt(splitted[6]), "yyMMdd", CultureInfo.InvariantCulture);

                                if (myl.DateUpdateAllow < DateTime.ParseExact("20/06/2012", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                                {
                                    string dateUpAllowXX = Decrypt(splitted[6]);
                                    myl.DateUpdateAllow = DateTime.ParseExact("20" + dateUpAllowXX, "yyyyMMdd", CultureInfo.InvariantCulture);
                                }

                                myl.DateEndUseDate = DateTime.ParseExact(Decrypt(splitted[7]), "yyMMdd", CultureInfo.InvariantCulture);
                                if (myl.DateEndUseDate < DateTime.ParseExact("20/06/2012", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                                {
                                    string dateEndXX = Decrypt(splitted[7]);
                                    myl.DateEndUseDate = DateTime.ParseExact("20" + dateEndXX, "yyyyMMdd", CultureInfo.InvariantCulture);
                                }

                                if (myl.DateEndUseDate < DateTime.ParseExact("20/06/2012", "dd/MM/yyyy", CultureInfo.InvariantCulture))
                                {
                                    _lastError = "Check 0706 - Data non valida";
                                    LogSuFile("Check 0706");
                                }
                                // Files with only eight fields get idAsset -1, matching the
                                // default of _idAsset.
                                if (splitted.Length > 8)
                                {
                                    myl.idAsset = Convert.ToInt32(Decrypt(splitted[8]));
                                }
                                else {
                                    myl.idAsset = -1;
                                }

                                LiveLog("Lettura record - Addon Code: " + myl.AddonCode.ToString() + " - Update Allow: " + myl.UpdateAllow + " - Lease Date: " + myl.LeaseDate + " - End Use Date: " + myl.DateEndUseDate.ToString() + " - ID Asset" + myl.idAsset.ToString());
                                _sortedLicenseFeatures.Add(i, myl);
                                i++;
                            }

                        }
                        OpenFile.Close();

                        if (_sortedLicenseFeatures.Count() > 0 && _lastError.Equals(""))
                        {
                            result = true;
                        }
                        else
                        {
                            _lastError = "Check 0708 - keys error";
                            LiveLog("Errore chiavi. Durante la lettura del file licenza");
                        }
                    }
                    else
                    {
                        _lastError = "Check 0707 - naming error";
                        LiveLog("Nome file non definito. Durante la lettura del file licenza");
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    if (ex.InnerException != null)
                    {
                        _lastError = "Check 0700 - " + ex.InnerException.ToString();
                    }
                    else
                    {
                        _lastError = "Check 0700 - " + ex.ToString();
                    }
                    LogSuFile("Check 0700");
                    LiveLog("Eccezione durante la lettura del file licenza: " + _lastError);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds up the AddonCode of every record whose end-use date is not before now; for example
        /// codes 1 and 2 still in use and code 4 expired give 3. The update-allow value comes from
        /// the last record with AddonCode 1, whether or not it has expired. A zero total logs each
        /// record's end date with check numbers counting up from 930.
        /// </summary>
        int DeterminaAddonCode()
        {
            int result = 0;
            _lastError = "";
            DateTime currentDT = System.DateTime.Now;
            if (_iduser > 0 && _sortedLicenseFeatures.Count() > 0)
            {
                try
                {

                    foreach (KeyValuePair<int, RecLic> rec in _sortedLicenseFeatures)
                    {
                        if (rec.Value.DateEndUseDate >= currentDT)
                        {
                            result = result + rec.Value.AddonCode;
                        }
                        if (rec.Value.AddonCode == 1)
                        {
                            _updateAllow = rec.Value.UpdateAllow;
                            _lastErrorForLiveDiag = "UPDATE ALLOW RILEVATO: "+UpdateAllow;
                        }
                    }
                    LiveLog("ADDON CODE CALCOLATO: " + result.ToString());
                    if (result == 0)
                    {
                        int indFeature = 930;// =start indice feature
                        foreach (KeyValuePair<int, RecLic> rec in _sortedLicenseFeatures)
                        {

                            LogSuFile("Check " + indFeature.ToString() + " - " + rec.Value.DateEndUseDate.ToString("dd/MM/yyyy"));
                            LiveLog("AddocCode ZERO: verifica Data End Use: " + rec.Value.DateEndUseDate.ToString("dd/MM/yyyy"));
                            if (rec.Value.AddonCode == 1)
                            {
                                LogSuFile("Check 0940  - " + rec.Value.UpdateAllow);
                            }
                            indFeature++;
                        }
                    }

                }
                catch (Exception e)
                {
                    result = 0;
                    LogSuFile("Check 0900");
                    _lastError = "Check 0900 - generic error while check features";
                    LiveLog("Eccezione generica durante la determinazione dell'addoncode: " + e.ToString());
                }
            }
            return result;
        }


        /// <summary>
        /// Base64-decodes the text and decrypts it with Rijndael in CBC mode, using a 32-byte key
        /// derived by PasswordDeriveBytes (SHA1, 2 iterations) from a fixed passphrase and salt and
        /// a fixed IV. Any failure, such as null, invalid Base64 or bad padding, returns "", which
        /// callers treat as an empty or missing value.
        /// </summary>
        private String Decrypt(String cipherText)
        {
            try
            {
                byte[] IVBytes = System.Text.Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
                byte[] SaltValueBytes = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                byte[] keyBytes = new
                System.Security.Cryptography.PasswordDeriveBytes("PASSPHRASE_PLACEHOLDER", SaltValueBytes, "SHA1", 2).GetBytes(32);

                System.Security.Cryptography.ICryptoTransform decryptor = new System.Security.Cryptography.RijndaelManaged() { Mode = System.Security.Cryptography.CipherMode.CBC }.CreateDecryptor(keyBytes, IVBytes);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherTextBytes);
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);

                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();

                return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Inverse of Decrypt with the same key and IV, so Decrypt(Encrypt(s)) returns s. It has no
        /// try block, so a null argument throws to the caller; FlushFinalBlock adds the final
        /// padded block before the bytes are read.
        /// </summary>
        private String Encrypt(String plainText)
        {
            byte[] IVBytes = System.Text.Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
            byte[] SaltValueBytes = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            byte[] keyBytes = new
            System.Security.Cryptography.PasswordDeriveBytes("PASSPHRASE_PLACEHOLDER", SaltValueBytes, "SHA1", 2).GetBytes(32);


            System.Security.Cryptography.ICryptoTransform encryptor = new System.Security.Cryptography.RijndaelManaged() { Mode = System.Security.Cryptography.CipherMode.CBC }.CreateEncryptor(keyBytes, IVBytes);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);

            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            cryptoStream.FlushFinalBlock();
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(cipherTextBytes);
        }
        
        
        /// <summary>
        /// Collects diagnostic messages in memory only while live logging is on; the list must
        /// already exist, which Init ensures.
        /// </summary>
        private void LiveLog(String messaggio)
        {
            if (_livelogactive)
            {
                _listInternalLogForLive.Add(messaggio);
            }
        }

        /// <summary>
        /// Returns true only when the current UTC time plus 10 minutes is strictly later than
        /// _dateFromServer, so the clock may lag the stored date by up to ten minutes. With a
        /// stored 12:05, a clock at 11:56 gives 12:06, which passes, while 11:50 gives 12:00, which
        /// fails. CompareTo compares ticks and ignores DateTime.Kind.
        /// </summary>
        private bool Fc()
        {
            bool result = false;

            try
            {
                DateTime timeUtcNow = System.TimeZone.CurrentTimeZone.ToUniversalTime(System.DateTime.Now);

                timeUtcNow = timeUtcNow.AddMinutes(10);
                int risultato = timeUtcNow.CompareTo(_dateFromServer);
                if (risultato < 0)
                {
                    LiveLog("Check FC - esito false - data Server: " + _dateFromServer.ToString());
                    result = false;

                }
                else if (risultato == 0)
                {
                    result = false;
                    LiveLog("Check FC - esito false - date uguali - data Server: " + _dateFromServer.ToString());

                }
                else
                {
                    result = true;
                    LiveLog("Check FC - esito true - data Server: " + _dateFromServer.ToString());
                }

                return result;
            }
            catch (Exception ex)
            {
                LiveLog("Check FC Error - WindowRuntime - data Server: " + _dateFromServer.ToString() + " - Eccezione: " + ex.ToString());
                return false;
            }

        }

  

        /// <summary>
        /// One parsed license-file line; being a struct, each record is stored in the sorted list
        /// by value.
        /// </summary>
        struct RecLic
        {
            public int Enabled;
            public int CanUpdate;
            public int VersionCode;
            public string LeaseDate;
            public string UserName;
            public int AddonCode;
            public string UpdateAllow;
            public DateTime DateUpdateAllow;
            public DateTime DateEndUseDate;
            public int idAsset;
        }
    }
}
