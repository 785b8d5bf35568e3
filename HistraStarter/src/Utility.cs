/*
 * Gathers the static helpers an installer front end uses to decide what to install and where.
 * Presence and version checks read the Windows uninstall keys and the per-machine Windows
 * Installer product list, query .msi packages through Windows Installer COM automation, or call
 * MsiQueryProductState. Installed version strings reach CompareVersion through
 * ReadInstalledVersionAndName. Path helpers combine environment variables and registry values to
 * build a target folder, and StartProgram runs a setup program and reports failures as text. Many
 * helpers catch their own failures and then either report them through the static ErrorEvent or
 * return a fallback value such as "0.0.0", an empty string or null.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.Collections.Generic;
using System.Linq;


namespace HistraStarter
{
    public class Utility
    {
        internal const string _titleWin = "HISTRA Bridges installer";
        internal const string filenameHistraInstaller = "HistraBridgeInstaller.msi";
        internal const string SoftwareName = "HISTRA Bridges";
        internal const string SoftwareNameOld = "";
        internal const string SoftwareFor = "FOR BRIDGES";
        internal const string SoftwareSolverX64Name = "HISTRA Bridges Solver x64";
        internal const string filenameHistraSolverX64Installer = "HistraSolverInstaller.msi";
        internal const string RegistryKeyHistraNode = "HistraBridges";
        internal const string RegistryKeyHistraSolverX64Node = "HistraBridges\\SolverX64";
        private const string filenameImage = "splash-histra-bridges.png";
        internal const string RegistryKeyHistraFolder = "HistraSoftware";
        /// <summary>
        /// Full HKLM subkey paths are built at compile time from the folder and node constants
        /// above, each starting under SOFTWARE; ReadHistraDir and DeleteHistraDir open the first of
        /// them.
        /// </summary>
        internal const string RegistryKeyHistra = "SOFTWARE\\" + RegistryKeyHistraFolder + "\\" + RegistryKeyHistraNode;
        internal const string RegistryKeyHistraSolver = "SOFTWARE\\" + RegistryKeyHistraFolder + "\\" + RegistryKeyHistraSolverX64Node;

        public delegate void ErrorEventHandler(string message);

        /// <summary>
        /// The event is static, so every subscriber receives errors from all callers in the
        /// process. SendError raises it only when a handler is attached; with none, the message is
        /// dropped.
        /// </summary>
        public static event ErrorEventHandler ErrorEvent;

        /// <summary>
        /// Mirrors the integer codes that MsiQueryProductState returns; IsInstalledByProductCode
        /// casts the raw result to this enum.
        /// </summary>
        internal enum ProductStateEnum
        {
            INSTALLSTATE_INVALIDARG = -2,
            INSTALLSTATE_UNKNOWN = -1,
            INSTALLSTATE_ADVERTISED = 1,
            INSTALLSTATE_ABSENT = 2,
            INSTALLSTATE_DEFAULT = 5
        };

        /// <summary>
        /// Says where the installed version stands against a package version in CompareVersion:
        /// before means the installed one is newer, after means it is older, and equal means the
        /// first three parts match.
        /// </summary>
        internal enum VersionCompareEnum
        {
            before,
            equal,
            after,
            NotInstalled
        };

        [DllImport("msi.dll", SetLastError = false)]
        internal static extern Int32 MsiQueryProductState(string szProduct);

        private static void SendError(string message)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(message);
            }
        }

        /// <summary>
        /// Wraps plain text in a StringBuilder so both overloads share the same send path.
        /// </summary>
        internal static void SendMail(string title, string content, string _currentPackageVersion)
        {
            StringBuilder b = new StringBuilder();
            b.Append(content);
            SendMail(title, b, _currentPackageVersion);
        }

        /// <summary>
        /// Puts a header of machine and process details (user, machine name, OS, processor count,
        /// page size, CLR version, working set, UTC time) before the content. It then starts an
        /// asynchronous send over unencrypted SMTP on port 25 with fixed credentials. Any exception
        /// while building or starting the send is swallowed, so callers get no sign of failure.
        /// </summary>
        internal static void SendMail(string title, StringBuilder content, string _currentPackageVersion)
        {
            try
            {
                var smtpClient = new SmtpClient();

                smtpClient.SendCompleted += new SendCompletedEventHandler(client_SendCompleted);
                smtpClient.Port = 25;
                smtpClient.Host = "smtp.vendor.example";
                smtpClient.EnableSsl = false;
                smtpClient.Timeout = 20000;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Credentials = new System.Net.NetworkCredential("postmaster@vendor.example", "<SMTP_PASSWORD>");
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("-------------------PREAMBOLO-------------------");
                sb.AppendLine("HistraStarter Ver. " + _currentPackageVersion + " Log File.");
                sb.AppendLine("In questo file sono riportate tutte le operazioni più critiche eseguite dall'applicazione");
                sb.AppendLine("------------INFORMAZIONI DI SISTEMA------------");
                sb.AppendLine("Nome Utente:                " + Environment.UserName);
                sb.AppendLine("Machine Name:               " + Environment.MachineName);
                sb.AppendLine("OS Version:                 " + Environment.OSVersion.VersionString);
                sb.AppendLine("Numero di processori:       " + Environment.ProcessorCount);
                sb.AppendLine("Memoria per file di paging: " + Environment.SystemPageSize);
                sb.AppendLine("CLR Version:                " + Environment.Version.ToString());
                sb.AppendLine("Working set del processo:   " + Environment.WorkingSet);
                sb.AppendLine("Date:                       " + DateTime.UtcNow.ToString());
                sb.AppendLine("-------------------INIT------------------------");
                sb.AppendLine(content.ToString());
                // Sender and recipient are the same fixed mailbox, and the subject is a fixed
                // prefix followed by the given title.
                var mail = new MailMessage("postmaster@vendor.example", "postmaster@vendor.example", "HistraStarterLog " + title, sb.ToString());
                mail.BodyEncoding = System.Text.Encoding.UTF8;
                mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                // SendAsync returns at once, and the true argument is only user state; the outcome
                // reaches client_SendCompleted, which does nothing with it.
                smtpClient.SendAsync(mail, true);
            }
            catch (Exception)
            {
            }
        }

        private static void client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Counts the connection as up when the test page can be opened at all, without reading its
        /// content; any exception gives false.
        /// </summary>
        internal static bool CheckForInternetConnection_old()
        {
            try
            {
                using (var client = new System.Net.WebClient())
                using (var stream = client.OpenRead("http://www.vendor.example/test.html"))
                    return true;
            }
            catch
            {
                return false;
            }
        }
        public static bool CheckForInternetConnection()
        {
            // Returns true only when a network interface is up and the test page's title reads
            // exactly "TEST INFO" within a 2000 ms request timeout.
            if (NetworkInterface.GetIsNetworkAvailable() && GetWebPageTitle(@"http://www.vendor.example/test.html", 2000) == "TEST INFO") 
                return true;
            return false;
        }

        /// <summary>
        /// Reads the response line by line and returns the text between the first tags on the first
        /// line that contains "&lt;title&gt;". For example, "  &lt;title&gt;TEST
        /// INFO&lt;/title&gt;" splits on '&lt;' and '&gt;' into "  ", "title", "TEST INFO",
        /// "/title" and "", so index 2 holds the title. If no line has the tag, the last line read
        /// is returned. On an exception, whatever value was reached so far is returned, which is
        /// empty if nothing was read.
        /// </summary>
        public static string GetWebPageTitle(string url, int timeout)
        {
            System.Net.WebResponse response = null;
            string title = string.Empty;

            try
            {
                System.Net.WebRequest myWabRequest = System.Net.WebRequest.Create(url);
                myWabRequest.Timeout = timeout;
                response = myWabRequest.GetResponse();
                var stream = response.GetResponseStream();
                var encode = System.Text.Encoding.GetEncoding("utf-8");
                StreamReader reader = new StreamReader(stream, encode);
                while (!reader.EndOfStream)
                {
                    title = reader.ReadLine();
                    if (title.Contains("<title>"))
                    {
                        title = title.Split('<', '>')[2];
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block closes the response on success and failure alike; closing the
                // response also closes its stream.
                if (response != null)
                    response.Close();
            }

            return title;
        }

        /// <summary>
        /// Returns a readable message instead of throwing when the .msi path is missing, so a
        /// caller can tell it apart from a version only by its "file not found: " prefix.
        /// </summary>
        public static string GetVersion(string msi)
        {
            if (File.Exists(msi)) return Get(msi, "ProductVersion");
            else return "file not found: " + msi;
        }
        /// <summary>
        /// Follows the same missing-file rule as GetVersion, but reads ProductName.
        /// </summary>
        public static string GetProductName(string msi)
        {
            if (File.Exists(msi)) return Get(msi, "ProductName");
            else return "file not found: " + msi;
        }

        /// <summary>
        /// Opens the .msi read-only (mode 0) through Windows Installer automation and runs a
        /// parameterised query on its Property table for the given property name. Any failure,
        /// including an absent property where Fetch yields no record, is reported through
        /// ErrorEvent and yields "0.0.0".
        /// </summary>
        private static string Get(string msi, string name)
        {
            string value = "0.0.0";
            try
            {
                //open msi database
                Type classtype = Type.GetTypeFromProgID("WindowsInstaller.Installer");
                WindowsInstaller.Installer installer = (WindowsInstaller.Installer)Activator.CreateInstance(classtype);
                WindowsInstaller.Database db = installer.OpenDatabase(msi, 0);

                //initialize
                WindowsInstaller.View v = db.OpenView("SELECT `Value` FROM `Property` WHERE `Property`=?");
                // The record has one field, which fills the ? marker in the query; record field
                // indices start at 1.
                WindowsInstaller.Record parameters = installer.CreateRecord(1);
                parameters.StringData[1] = name;
                v.Execute(parameters);

                //fetch result
                WindowsInstaller.Record r = v.Fetch();
                value = r.StringData[1].ToString();
            }
            catch (Exception ex)
            {
                SendError("Error 300 GetVersion(): " + ex.Message);
            }
            return value;
        }

        /// <summary>
        /// Looks for an exact, case-insensitive DisplayName match in three places in turn: the
        /// native uninstall key, the 32-bit uninstall key under Wow6432Node, and the per-machine
        /// Windows Installer products under the LocalSystem SID S-1-5-18, where each name sits in
        /// the product's InstallProperties subkey. The first match returns true and a missing key
        /// is skipped. Any exception is reported through ErrorEvent and gives false.
        /// </summary>
        internal static bool IsInstalledByName(string c_name)
        {
            try
            {
                c_name = c_name.ToLower();
                string displayName;
                // On a 64-bit OS the 64-bit view is opened explicitly, so a 32-bit process reads
                // the native keys instead of being redirected to Wow6432Node.
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    using (RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        if (key != null)
                        {
                            foreach (RegistryKey subkey in key.GetSubKeyNames().Select(keyName => key.OpenSubKey(keyName)))
                            {
                                displayName = subkey.GetValue("DisplayName") as string;
                                if (displayName != null && displayName.ToLower().Equals(c_name))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    using (RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        if (key != null)
                        {
                            foreach (RegistryKey subkey in key.GetSubKeyNames().Select(keyName => key.OpenSubKey(keyName)))
                            {
                                displayName = subkey.GetValue("DisplayName") as string;
                                if (displayName != null && displayName.ToLower().Equals(c_name))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    using (RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products"))
                    {
                        if (key != null)
                        {
                            foreach (RegistryKey subkey in key.GetSubKeyNames().Select(keyName => key.OpenSubKey(keyName)))
                            {
                                var sub = subkey.OpenSubKey("InstallProperties");
                                if (sub != null)
                                {
                                    displayName = sub.GetValue("DisplayName") as string;
                                    if (displayName != null && displayName.ToLower().Equals(c_name))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SendError("Error 400 IsInstalledByName(): " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Tries up to three names in order until one matches: SoftwareName plus a space and the
        /// version, then SoftwareName alone, then SoftwareNameOld plus the version if that constant
        /// is not empty. With version "3.1.0" the first lookup is for the name followed by "
        /// 3.1.0". With the default empty version the first name ends in a space, so an entry named
        /// just SoftwareName is found by the second lookup.
        /// </summary>
        internal static bool IsHistraInstalled(string _currentPackageVersion = "")
        {
            bool check = IsInstalledByName(Utility.SoftwareName + " " + _currentPackageVersion);
            if (!check)
            {
                if (!string.IsNullOrEmpty(SoftwareName))
                    check = IsInstalledByName(Utility.SoftwareName);
            }
            if (!check)
            {
                if (!string.IsNullOrEmpty(SoftwareNameOld))
                    check = IsInstalledByName(Utility.SoftwareNameOld + " " + _currentPackageVersion);

            }
            return check;
        }

        internal static bool IsHistraSolverX64Installed()
        {
            return IsInstalledByName(Utility.SoftwareSolverX64Name);
        }

        /// <summary>
        /// Loads the splash image from the Images folder in the WpfStyle assembly's resources;
        /// returns null when it cannot be loaded.
        /// </summary>
        internal static System.Windows.Media.ImageSource doGetImage()
        {
            return doGetImageSourceFromResource("WpfStyle", "Images/" + filenameImage);
        }
        private static System.Windows.Media.ImageSource doGetImageSourceFromResource(string psAssemblyName, string psResourceName)
        {
            try
            {
                // Builds a WPF pack URI with the application authority, then the assembly name,
                // then ";component/" and the resource path; this is the form used to address a
                // resource in a referenced assembly.
                System.Uri iconUri = new System.Uri("pack://application:,,,/" + psAssemblyName + ";component/" + psResourceName, System.UriKind.RelativeOrAbsolute);
                return BitmapFrame.Create(iconUri);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the database engine's instance-name list has a value named
        /// exactly HISTRASQLSERVER, compared case-sensitively. There is no try block, so registry
        /// access errors reach the caller.
        /// </summary>
        internal static bool IsSqlServerInstalled()
        {
            RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
            {
                RegistryKey instanceKey = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", false);
                if (instanceKey != null)
                {
                    foreach (string valueName_ in instanceKey.GetValueNames())
                    {
                        if (valueName_.Equals("HISTRASQLSERVER"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Decides by the file version of msi.dll: a major part above 4, or a major part of 4 with
        /// a minor part of at least 5, gives true. For example, 5.0 and 4.5 give true and 4.0 gives
        /// false. A missing file gives false, and other exceptions propagate.
        /// </summary>
        internal static bool IsWindowsInstaller45Installed()
        {
            FileVersionInfo version;

            string sysLocation = System.Environment.SystemDirectory;

            // Windows redirects a 32-bit process on 64-bit Windows from System32 to SysWOW64; the
            // sysnative alias reaches the native System32, so the native msi.dll is the one
            // inspected.
            if (OSVersionInfo.Is32BitProcessOn64BitProcessor())
            {
                sysLocation = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables("%windir%"), "sysnative");
            }

            string filepath = System.IO.Path.Combine(sysLocation, "msi.dll");

            try
            {
                version = FileVersionInfo.GetVersionInfo(filepath);

                if (version.FileMajorPart > 4)
                {
                    return true;
                }
                else if (version.FileMajorPart == 4)
                {
                    if (version.FileMinorPart >= 5)
                    {
                        return true;
                    }
                }
            }

            catch (FileNotFoundException)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks a single fixed Windows Installer product code through IsInstalledByProductCode.
        /// </summary>
        internal static bool IsXNAframeworkInstalled()
        {
            //Microsoft XNA Framework Redistributable 4.0 Refresh 4.0.0.30729.7
            string ProdCode = "{2BFC7AA0-544C-4E3A-8796-67F3BE655BE9}";
            return IsInstalledByProductCode(ProdCode);
        }

        /// <summary>
        /// Tests only whether the InstallRoot key exists, first under the Wow6432Node path and then
        /// under the plain path. Registry.LocalMachine uses the view that matches the process
        /// bitness.
        /// </summary>
        internal static bool IsMADE2010Installed()
        {
            string key;
            key = "SOFTWARE\\Wow6432Node\\Microsoft\\Office\\14.0\\Access Connectivity Engine\\InstallRoot";
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(key);

            if (rk != null)
            {
                // Found the key
                return true;
            }

            key = "SOFTWARE\\Microsoft\\Office\\14.0\\Access Connectivity Engine\\InstallRoot";
            rk = Registry.LocalMachine.OpenSubKey(key);
            if (rk != null)
            {
                // Found the key
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests only whether the x64 runtime key exists under the Wow6432Node path; none of its
        /// values are read.
        /// </summary>
        internal static bool IsVisualCpp14Installed()
        {
            string key;
            key = "SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\14.0\\VC\\Runtimes\\x64";
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(key);

            if (rk != null)
            {
                // Found the key
                return true;
            }

            return false;
        }


        /// <summary>
        /// Asks Windows Installer for the state of a product by its product code. States 2 and 5,
        /// the enum's ABSENT and DEFAULT, give true. Every other code, including unknown (-1) and
        /// advertised (1), gives false, as does any exception from the call.
        /// </summary>
        internal static bool IsInstalledByProductCode(string ProdCode)
        {
            Boolean bReturn = false;
            try
            {
                ProductStateEnum result = (ProductStateEnum)MsiQueryProductState(ProdCode);
                if (result == ProductStateEnum.INSTALLSTATE_ABSENT || result == ProductStateEnum.INSTALLSTATE_DEFAULT)
                    bReturn = true;
            }
            catch
            {
                ;
            }
            return bReturn;
        }


        /// <summary>
        /// Returns the DisplayVersion of the first uninstall entry whose DisplayName equals c_name
        /// exactly and case-sensitively, searching the plain key and then Wow6432Node through
        /// Registry.LocalMachine. A matching entry without a DisplayVersion returns null. No match,
        /// or an exception (reported through ErrorEvent), returns "0.0.0".
        /// </summary>
        internal static string GetInstalledVersion(string c_name)
        {
            try
            {
                string displayName;

                string key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(key);

                if (rk != null)
                {
                    foreach (RegistryKey subkey in rk.GetSubKeyNames().Select(keyName => rk.OpenSubKey(keyName)))
                    {
                        displayName = subkey.GetValue("DisplayName") as string;
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return subkey.GetValue("DisplayVersion") as string;
                        }
                    }
                    rk.Close();
                }
                key = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                rk = Registry.LocalMachine.OpenSubKey(key);
                if (rk != null)
                {
                    foreach (RegistryKey subkey in rk.GetSubKeyNames().Select(keyName => rk.OpenSubKey(keyName)))
                    {
                        displayName = subkey.GetValue("DisplayName") as string;
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return subkey.GetValue("DisplayVersion") as string;
                        }
                    }
                    rk.Close();
                }
            }
            catch (Exception ex)
            {
                SendError("Error 200 GetInstalledVersion(): " + ex.Message);
            }
            return "0.0.0";
        }

        /// <summary>
        /// Keeps only the version half of the pair from ReadInstalledVersionAndName, which is
        /// "0.0.0" when nothing matches.
        /// </summary>
        internal static string ReadHistraPackageInstalledVersion(string name)
        {
            return ReadInstalledVersionAndName(name)[0];
        }

        /// <summary>
        /// Compares the major, then the minor, then the third part as integers, stopping at the
        /// first difference. For example, installed 2.4.0 against package 2.3.9 gives before, while
        /// 2.3.9 against 2.4.0 keeps the default after. When nothing is installed, the result stays
        /// NotInstalled unless the package is also 0.0.0, which gives equal. A non-numeric part or
        /// a package string with fewer than three parts throws, because Convert and the indexing
        /// have no catch.
        /// </summary>
        internal static VersionCompareEnum CompareVersion(string NewPackageVersion)
        {
            VersionCompareEnum result = VersionCompareEnum.after;
            // Uses the highest installed version whose name contains SoftwareName. The solver
            // product, whose name includes it, is not counted.
            string installedVersion = ReadHistraPackageInstalledVersion(Utility.SoftwareName);
            if (installedVersion == "0.0.0")
            {
                result = VersionCompareEnum.NotInstalled;
            }
            var arrayInstalledVersion = installedVersion.ToString().Split('.');
            var arrayPackageVersion = NewPackageVersion.Split('.');

            int packageNumber = Convert.ToInt32(arrayPackageVersion[0]);
            int instalabileInstalledNumber = Convert.ToInt32(arrayInstalledVersion[0]);
            if (instalabileInstalledNumber > packageNumber)
            {
                result = VersionCompareEnum.before;
            }
            else if (instalabileInstalledNumber == packageNumber)
            {
                packageNumber = Convert.ToInt32(arrayPackageVersion[1]);
                instalabileInstalledNumber = Convert.ToInt32(arrayInstalledVersion[1]);
                if (instalabileInstalledNumber > packageNumber)
                {
                    result = VersionCompareEnum.before;
                }
                else if (instalabileInstalledNumber == packageNumber)
                {
                    packageNumber = Convert.ToInt32(arrayPackageVersion[2]);
                    instalabileInstalledNumber = Convert.ToInt32(arrayInstalledVersion[2]);
                    if (instalabileInstalledNumber > packageNumber)
                    {
                        result = VersionCompareEnum.before;
                    }
                    else if (instalabileInstalledNumber == packageNumber)
                    {
                        result = VersionCompareEnum.equal;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same search as GetInstalledVersion but returns InstallLocation from the first
        /// exact match, or null if that entry has none. No match, or an exception (reported through
        /// ErrorEvent), gives an empty string.
        /// </summary>
        internal static string GetInstallLocation(string c_name)
        {
            try
            {
                string displayName;

                string key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(key);

                if (rk != null)
                {
                    foreach (RegistryKey subkey in rk.GetSubKeyNames().Select(keyName => rk.OpenSubKey(keyName)))
                    {
                        displayName = subkey.GetValue("DisplayName") as string;
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return subkey.GetValue("InstallLocation") as string;
                        }
                    }
                    rk.Close();
                }
                key = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                rk = Registry.LocalMachine.OpenSubKey(key);
                if (rk != null)
                {
                    foreach (RegistryKey subkey in rk.GetSubKeyNames().Select(keyName => rk.OpenSubKey(keyName)))
                    {
                        displayName = subkey.GetValue("DisplayName") as string;
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return subkey.GetValue("InstallLocation") as string;
                        }
                    }
                    rk.Close();
                }
            }
            catch (Exception ex)
            {
                SendError("Error 500 GetInstallLocation(): " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// An 8-byte IntPtr means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a 32-bit
        /// process under WOW64. Either way the OS is 64-bit, so the x86 Program Files variable is
        /// returned; otherwise the plain ProgramFiles variable is returned.
        /// </summary>
        internal static string ProgramFilesx86()
        {
            if (8 == IntPtr.Size
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
                return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// ProgramW6432 names the native Program Files folder on 64-bit Windows for both 32-bit and
        /// 64-bit processes; where it is unset, the framework's ProgramFiles special folder is
        /// used.
        /// </summary>
        internal static string ProgramFiles()
        {
            string PF = Environment.GetEnvironmentVariable("ProgramW6432");
            if (string.IsNullOrEmpty(PF))
                PF = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            return PF;
        }

        /// <summary>
        /// Reads ProgramFilesDir from the CurrentVersion key in the native registry view. Returns
        /// null when the value is absent or on any exception, such as a missing key.
        /// </summary>
        public static string ReadProgramFilesX64()
        {
            string path = null;
            try
            {
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    using (RegistryKey key = hklm.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion"))
                    {
                        // The second GetValue argument is the default returned for a missing
                        // value; it is still null here, which is what makes the null test work.
                        if (key.GetValue("ProgramFilesDir", path) != null)
                        {
                            path = key.GetValue("ProgramFilesDir", path).ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Works like ReadProgramFilesX64, but reads the "(x86)" value.
        /// </summary>
        public static string ReadProgramFilesX86()
        {
            string path = null;
            try
            {
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    using (RegistryKey key = hklm.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion"))
                    {
                        if (key.GetValue("ProgramFilesDir (x86)", path) != null)
                        {
                            path = key.GetValue("ProgramFilesDir (x86)", path).ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Picks the Program Files folder from the registry by OS bitness, appends a fixed vendor
        /// folder and the product name, and normalises the result with GetFullPath. If the registry
        /// read gives null, the path starts with a backslash, which GetFullPath roots at the
        /// current drive.
        /// </summary>
        internal static string GetTargetDir(string _productName)
        {
            string TargetDir;

            if (System.Environment.Is64BitOperatingSystem)
            {
                TargetDir = Utility.ReadProgramFilesX64();
            }
            else
            {
                TargetDir = Utility.ReadProgramFilesX86();
            }
            TargetDir += @"\Example Vendor\" + _productName;
            TargetDir = Path.GetFullPath(TargetDir);
            return TargetDir;
        }

        /// <summary>
        /// Returns InstallDir from the product's registry key in the native view, or an empty
        /// string when the key or value is missing or the read fails.
        /// </summary>
        internal static string ReadHistraDir(string _currentPackageVersion)
        {
            string path = "";
            try
            {
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    using (RegistryKey key = hklm.OpenSubKey(RegistryKeyHistra))
                    {
                        if (key != null)
                        {
                            if (key.GetValue("InstallDir") != null)
                                path = key.GetValue("InstallDir", path).ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Opens the product's key writable, which needs write access to HKLM, and removes its
        /// InstallDir value. Failures, including missing rights, are swallowed, and the return
        /// value is an empty string in every case.
        /// </summary>
        internal static string DeleteHistraDir()
        {
            string path = "";
            try
            {
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    using (RegistryKey key = hklm.OpenSubKey(RegistryKeyHistra, true))
                    {
                        if (key != null)
                        {
                            if (key.GetValue("InstallDir") != null)
                                key.DeleteValue("InstallDir");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        /// <summary>
        /// Checks the current process token for the built-in Administrators role; under UAC, the
        /// unelevated token of an admin user does not count.
        /// </summary>
        internal static bool HasAdministratorPrivileges()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Starts fileName only when it exists inside WorkingDirectory; otherwise nothing runs and
        /// an empty string comes back. An empty result means success; any other result describes an
        /// exception, a nonzero exit code, or both. The exit code is read only when WaitForExit is
        /// true, so a program started without waiting is reported only if Start itself throws.
        /// </summary>
        internal static string StartProgram(string fileName, string WorkingDirectory, bool WaitForExit = true, string args = "")
        {
            string errLog = "";
            int exitCode = 0;
            try
            {
                if (File.Exists(System.IO.Path.Combine(WorkingDirectory, fileName)))
                {
                    using (Process r = new Process())
                    {
                        r.StartInfo.FileName = fileName;
                        r.StartInfo.WorkingDirectory = WorkingDirectory;
                        r.StartInfo.Arguments = args;

                        r.Start();
                        if (WaitForExit)
                        {
                            r.WaitForExit();
                            exitCode = r.ExitCode;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errLog += ex.ToString() + " Error 200 in StartProgram: " + fileName + ", WorkingDirectory = "
                    + WorkingDirectory + ", Arguments = " + args + ", exitCode = " + exitCode.ToString();
            }


            // exitCode stays 0 when the process was not awaited or an exception came before it was
            // read, so this message appears only for an awaited nonzero exit.
            if (exitCode != 0)
            {
                errLog += "Error 100 in StartProgram: " + fileName + ", WorkingDirectory = " + WorkingDirectory
                            + ", Arguments = " + args + ", exitCode = " + exitCode.ToString();
            }
            return errLog;
        }


        /// <summary>
        /// Collects per-machine Windows Installer products whose DisplayName contains c_name
        /// case-insensitively and returns {version, name} for the highest version, or {"0.0.0",
        /// "NoName"} when none match. Products whose names contain the solver name are skipped
        /// unless c_name itself contains it.
        /// </summary>
        internal static string[] ReadInstalledVersionAndName(string c_name)
        {
            c_name = c_name.ToLower();
            string[] result = new string[2];
            result[0] = "0.0.0";
            result[1] = "NoName";
            SortedList<string, string> versionSortedList = new SortedList<string, string>();
            try
            {
                string displayName;
                string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products";
                RegistryView _registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _registryView)) //Modifica in Registry64
                {
                    // Any exception, such as a missing Products key, ends the scan in the empty
                    // catch; versions gathered before it are kept.
                    RegistryKey rk = hklm.OpenSubKey(key);
                    foreach (String userkey in rk.GetSubKeyNames())
                    {
                        RegistryKey subkey = rk.OpenSubKey(userkey + "\\" + "InstallProperties");
                        if (subkey != null)
                        {
                            displayName = subkey.GetValue("DisplayName") as string;
                            if (displayName != null && displayName.ToLower().Contains(c_name)
                                && (c_name.Contains(SoftwareSolverX64Name.ToLower()) || !displayName.ToLower().Contains(SoftwareSolverX64Name.ToLower())))
                            {
                                // The list is keyed by DisplayVersion, so when two products share
                                // a version, only the first name seen is kept. An entry with no
                                // DisplayVersion makes the key lookup throw, which ends the scan.
                                if (!versionSortedList.ContainsKey(subkey.GetValue("DisplayVersion") as string))
                                {
                                    versionSortedList.Add(subkey.GetValue("DisplayVersion") as string, displayName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (versionSortedList.Count > 0)
            {
                // The list sorts its keys as strings, which does not rank versions, so each key is
                // scored as major*10000 + minor*100. Later parts weigh 0, and non-numeric parts
                // count as 0. For example, "2.10.0" scores 21000 and beats "2.9.5" at 20900,
                // although it sorts first as a string. On a tie, the key that comes earliest in
                // string order wins.
                int maxV = 0;
                int indexMax = -1;
                for (int i = 0; i < versionSortedList.Count; i++)
                {
                    var arr = versionSortedList.Keys[i].Split('.');
                    int num = 0;
                    for (int j = 0; j < arr.Length; j++)
                    {
                        int value = 0;
                        Int32.TryParse(arr[j], out value);
                        int temp = 0;
                        if (j == 0)
                        {
                            temp = 10000;
                        }
                        else if (j == 1)
                        {
                            temp = 100;
                        }
                        num = num + value * temp;
                    }
                    if (maxV < num)
                    {
                        indexMax = i;
                        maxV = num;
                    }
                }
                result[0] = versionSortedList.Keys[indexMax];
                result[1] = versionSortedList.Values[indexMax];
                return result;
            }
            else
            {
                return result;
            }
        }
    }

}
