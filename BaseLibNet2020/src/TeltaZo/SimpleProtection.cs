using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace TeltaZo
{
	[Serialize("License", null, true, int.MaxValue, false, 0, false, false, false)]
	public class SimpleProtection
	{
		int nextColor;
		#region --- membri ---
		[Serialize("UnlockKey", null, true, int.MaxValue, false, 0, false, false, false)]
		public string unlockKey;
		[Serialize("ModulesKey", null, true, int.MaxValue, false, 0, false, false, false)]
		private string modulesKey;
		HashSet<string> vModules = null;
		#endregion --- membri ---

		#region --- costanti ---
		const string sKeySeparator = "-";
		const int iModulesBase = 0;
		const int iModulesMask = 0;
		const string sFileKey = "<file-key>";
		const string sQueryBootPartition = "<boot-partition-query>";
		const string sQueryDiskByIndex = "<disk-by-index-query>";
		const string sQueryDiskDrive = "<disk-drive-query>";
		const string sRelatedMedia = "<related-media-class>";
		const string sDiskMarker = "<disk-number-marker>";
		const string sPropDeviceId = "<device-id-property>";
		const string sPropSerialNumber = "<serial-number-property>";
		const string sPropAltSerial = "<alternate-serial-property>";
		const string sPropName = "<name-property>";
		const string sPropKind = "<kind-property>";
		const string sNoDiskFound = "<no-disk-found-message>";
		#endregion --- costanti ---

		#region --- ctor ---
		public SimpleProtection()
		{
			System.DateTime dtq = System.DateTime.Now;
			nextColor = (int)dtq.Ticks;
			//
			useNetwork = true;
		}
		#endregion --- ctor ---

		#region --- private & internal ---
		/// <summary>
		/// lazy property, torna hashset valorizzato contenente tutti i moduli decifrati da modulesKey
		/// </summary>
		HashSet<string> h_ModulesList
		{
			get
			{
				if (vModules == null)
				{
					vModules = new HashSet<string>();
					if (string.IsNullOrWhiteSpace(modulesKey) == false) 
					{
						int iNext = SimpleProtection.MachineId(useNetwork, useBootHdd);
						//
						string sPlain;
						int iOld = iModulesBase + (nextColor ^ iNext ^ iModulesMask);
						sPlain = iOld.ToString();
						//
						string sKey = modulesKey;
						string[] aPw = sKey.Split('-');
						byte[] aKey = new byte[aPw.Length];
						for (int i = 0; i < aPw.Length; i++) aKey[i] = Convert.ToByte(aPw[i], 16);
						string sClearModules = new Crypto(sPlain).DecryptFromBase64(Encoding.UTF8.GetString(aKey));
						string[] aCodes = sClearModules.Split('|');
						foreach (string s in aCodes)
						{
							vModules.Add(s);
						}
					}
				}
				return vModules;
			}
		}
		/// <summary>
		/// set to true for network mac address based key
		/// </summary>
		public bool useNetwork;
		/// <summary>
		/// se true, l'identificativo macchina utilizza
		/// il seriale del disco di boot
		/// </summary>
		public bool useBootHdd;
		#endregion --- private & internal ---

		#region --- public ---
		public string name { set { nextColor = value.ToFilename().GetHashCode(); } }

		/// <summary>
		/// Return true if unlockKey is valid for this machine
		/// </summary>
		public bool isOk
		{
			get
			{
				if (string.IsNullOrWhiteSpace(this.unlockKey))
				{
					return false;
				}
				else if ((this.unlockKey.Length + 1) / 3 != 8)
				{
					return false;
				}
				else
				{
					byte[] vKey = new byte[4];
					// i primi 4 byte esadecimali contengono il valore casuale della chiave
					for (int i = 0; i < vKey.Length; i++)
					{
						string s = this.unlockKey.Substring(i * 3, 2);
						vKey[i] = (byte)Convert.ToInt32(s, 16);
					}
					int iCalcedId = BitConverter.ToInt32(vKey, 0);

					string s2 = BitConverter.ToString(BitConverter.GetBytes(iCalcedId)) + sKeySeparator
						+ BitConverter.ToString(BitConverter.GetBytes(SimpleProtection.MachineId(useNetwork, useBootHdd) ^ nextColor ^ iCalcedId));
					return string.Equals(s2, unlockKey);
				}
			}
		}
		/// <summary>
		/// Generate the machine-specific key 
		/// </summary>
		public string key
		{
			get
			{
				return BitConverter.ToString(BitConverter.GetBytes(SimpleProtection.MachineId(useNetwork, useBootHdd)));
			}
		}
		public string moduleKey
		{
			get { return modulesKey; }
			set { modulesKey = value; }
		}
		/// <summary>
		/// ritorna l'unlockKey corrispondente al MachineId passato
		/// </summary>
		/// <param name="machineId"></param>
		/// <returns></returns>
		public string UnlockCode(int machineId)
		{
			System.DateTime dtq;
			int history;
			dtq = System.DateTime.Now;
			history = new Random((int)dtq.Ticks).Next(1, int.MaxValue);
			return BitConverter.ToString(BitConverter.GetBytes(history)) + sKeySeparator
				+ BitConverter.ToString(BitConverter.GetBytes(machineId ^ nextColor ^ history));
		}
		public bool HasModule(string module)
		{
			if (isOk)
			{
				return h_ModulesList.Contains(module);
			}

			return false;
		}

		static int internalId = 0;

		/// <summary>
		/// id interno, basato sulla scheda di rete e sul disco
		/// </summary>
		internal static int MachineId(bool useNetwork, bool useBootHdd)
		{
			if (internalId == 0)
			{
				internalId = 15;
				if (useNetwork) internalId ^= NetworkPropertiesId().GetHashCode();
				string bootDriveId = diskSerial(useBootHdd);
				internalId ^= bootDriveId.GetHashCode();
				// mai nullo
				if (internalId == 0) internalId = 33;
			}
			return internalId;
		}

		/// <summary>
		/// Ritorna l'hashcode che identifica questa macchina in base alla scheda di rete
		/// e al seriale del disco (bool useBootHdd = true per il disco di boot).
		/// </summary>
		public static int MachineIdv2(bool useNetwork = true, bool useBootHdd = false)
		{
			if (internalId == 0)
			{
				internalId = 15;
				internalId ^= NetworkPropertiesId().GetHashCode();
				internalId ^= diskSerial(useBootHdd).GetHashCode();
				// mai nullo
				if (internalId == 0) internalId = 33;
			}
			return Math.Abs(internalId);
		}

        /// <summary>
        /// Ritorna l'hashcode che identifica questa macchina
        /// aggiungendo l'hashcode del seriale del disco di boot.
        /// </summary>
        /// <param name="useNetwork">se true utilizza il codice univoco mac</param>
        public static int MachineIdv3(bool useNetwork = true)
		{
			if (internalId == 0)
			{
				internalId = 15;
				if (useNetwork) internalId ^= NetworkPropertiesId().GetHashCode();
				internalId ^= diskSerial(true).GetHashCode();
				// mai nullo
				if (internalId == 0) internalId = 33;
			}
			return Math.Abs(internalId);
		}
		#endregion --- public ---

		#region --- Modules ---
		/// <summary>
		/// crea il codice cifrato dei moduli da memorizzare, legato al machineId passato
		/// </summary>
		/// <param name="machineId"></param>
		/// <param name="vModules"></param>
		/// <returns></returns>
		public string ModulesToCode(int machineId, List<string> vModules)
		{
			if (vModules.Count == 0)
			{
				return null;
			}
			string sConcat = string.Empty;
			foreach (string module in vModules)
			{
				sConcat += module + "|";
			}

			string sPlain;
			int iOld = iModulesBase + (nextColor ^ machineId ^ iModulesMask);
			sPlain = iOld.ToString();
			return BitConverter.ToString(Encoding.UTF8.GetBytes(new Crypto(sPlain).CryptToBase64(sConcat)));
		}

		#endregion --- Modules ---

		/// <summary>
		/// It returns the MacAddress of the first network interface with a speed
		/// that is not loopback or tunnel
		/// </summary>
		static string NetworkPropertiesId()
		{
			string sMacAddress = string.Empty;
			long iLongUsed = 0;
			var vNic = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
			for (int i = 0; i < vNic.Length; i++)
			{
				System.Net.NetworkInformation.NetworkInterface nic = vNic[i];
				string sMacCurrent = nic.GetPhysicalAddress().ToString();
				if ((nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback) &&
					(nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Tunnel))
				{
					if (nic.Speed > iLongUsed && String.IsNullOrWhiteSpace(sMacCurrent) == false && sMacCurrent.Length >= 12)
					{
						iLongUsed = nic.Speed;
						sMacAddress = sMacCurrent;
						break;
					}
				}
			}
			return sMacAddress;
		}

		/// <summary>
		/// Recupera l'identificativo della scheda di rete
		/// </summary>
		public static string macAddress
		{
			get
			{
				return NetworkPropertiesId();
			}
		}

		/// <summary>
		/// Recupera il numero seriale della CPU
		/// </summary>	
		public static string cpuId
		{
			get
			{
				ManagementClass mc = new ManagementClass("win32_processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					// return first CPU serial number
					return mo.Properties["ProcessorId"].Value?.ToString() ?? String.Empty;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Recupera il seriale del disco di boot
		/// </summary>
		public static string bootDriveId
		{
			get { return diskSerial(true); }
		}

		/// <summary>
		/// Recupera l'hashcode del seriale del primo hd della macchina
		/// </summary>
		public static int hddId
		{
			get { return diskSerial(false).GetHashCode(); }
		}

		/// <summary>
		/// Recupera il numero seriale del volume indicato
		/// </summary>
		static uint bHdd(char drive)
		{
			string sDrivePath = drive.ToString() + ":\\";
			uint uVolumeSerialNo = 0;
			uint uMaxLen = 0;
			uint uFileSystemFlags = 0;

			StringBuilder sbVolumeName = new StringBuilder(256);
			uint ulVolumeNameSize = (uint)sbVolumeName.Capacity;
			StringBuilder sbFsName = new StringBuilder(256);
			uint ulFsNameSize = (uint)sbFsName.Capacity;

			try
			{
				if (GetVolumeInformation(
						sDrivePath,
						sbVolumeName,
						ulVolumeNameSize,
						ref uVolumeSerialNo,
						ref uMaxLen,
						ref uFileSystemFlags,
						sbFsName,
						ulFsNameSize
						) == 0)
				{
					return 404;
				}
			}
			catch
			{
				return 1;
			}

			return uVolumeSerialNo;
		}

		[DllImport("kernel32.dll")]
		static extern long GetVolumeInformation(
			string drivePath,
			StringBuilder volumeName,
			uint volumeNameSize,
			ref uint volumeSerialNumber,
			ref uint maxComponentLength,
			ref uint fileSystemFlags,
			StringBuilder fileSystemName,
			uint fileSystemNameSize
			);

		/// <summary>
		/// Recupera il seriale del disco fisico che contiene la partizione di boot
		/// </summary>
		static string bootDiskSerial()
		{
			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(sQueryBootPartition);
				string sPartition = "";
				string sSerial = string.Empty;
				foreach (ManagementObject mo in searcher.Get())
				{
					sPartition = mo[sPropDeviceId].ToString();
				}
				int iPos = sPartition.IndexOf(sDiskMarker) + 1;
				string sDisk = sPartition[iPos].ToString();
				if (char.IsDigit(sPartition[iPos + 1]))
				{
					sDisk = sDisk + sPartition[iPos + 1].ToString();
				}
				int iDisk = int.Parse(sDisk);
				foreach (ManagementObject drive in new ManagementObjectSearcher(sQueryDiskByIndex + iDisk.ToString()).Get())
				{
					foreach (ManagementObject media in drive.GetRelated(sRelatedMedia))
					{
						sSerial = media[sPropSerialNumber].ToString();
					}
				}
				return sSerial;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Recupera il seriale del disco: quello di boot se useBootHdd,
		/// altrimenti quello del primo disco trovato
		/// </summary>
		static string diskSerial(bool useBootHdd)
		{
			List<DiskInfo> vDisks;
			string sBoot;
			if (useBootHdd)
			{
				sBoot = RemoveDrive();
				if (!string.IsNullOrWhiteSpace(sBoot))
				{
					return sBoot;
				}
			}
			vDisks = new List<DiskInfo>();
			try
			{
				foreach (ManagementObject mo in new ManagementObjectSearcher(sQueryDiskDrive).Get())
				{
					object serial = mo[sPropSerialNumber] ?? mo[sPropAltSerial];
					if (serial == null)
					{
						serial = (""
							+ mo["<disk-property-1>"]?.ToString()
							+ mo["<disk-property-2>"]?.ToString()
							+ mo["<disk-property-3>"]?.ToString()
							+ mo["<disk-property-4>"]?.ToString()
							+ mo[sPropDeviceId]?.ToString()
							+ mo["<disk-property-6>"]?.ToString()
							+ mo["<disk-property-7>"]?.ToString()
							+ mo["<disk-property-8>"]?.ToString()
							+ mo["<disk-property-9>"]?.ToString()
							+ mo["<disk-property-10>"]?.ToString()
							+ mo["<disk-property-11>"]?.ToString()
							+ mo["<disk-property-12>"]?.ToString()
							+ mo["<disk-property-13>"]?.ToString()
							+ mo["<disk-property-14>"]?.ToString()).GetHashCode();
					}
					vDisks.Add(new DiskInfo()
					{
						Name = mo[sPropName].ToString(),
						Kind = mo[sPropKind].ToString(),
						SerialNo = serial.ToString()
					});
				}
			}
			catch { }
			if (vDisks.Count == 0)
			{
				sBoot = RemoveDrive();
				if (!string.IsNullOrWhiteSpace(sBoot))
				{
					return sBoot;
				}
				throw new Exception(sNoDiskFound);
			}
			DiskInfo disk = vDisks[0];
			return disk.Name + "|" + disk.SerialNo;
		}

		internal static string RemoveDrive()
		{
			uint uiVolumeSerialNo = bHdd(Environment.SystemDirectory[0]);

			string sBootSerial = bootDiskSerial();
			string pw;
			if (sBootSerial == null) { pw = string.Empty; }
			else { pw = sBootSerial.Trim(); }
			if (string.IsNullOrWhiteSpace(pw) && uiVolumeSerialNo == 0) return null;
			return pw + uiVolumeSerialNo.ToString();
		}

		public static SimpleProtection Load(string filename)
		{
			SimpleProtection value = null;
			try
			{
				if (File.Exists(filename) == true)
				{
					value = SerializeXmlReader.ReadFromFile<SimpleProtection>(filename, sFileKey);
				}
			}
			catch { }
			if (value == null) value = new SimpleProtection();
			return value;
		}

		public void Save(string filename)
		{
			SerializeXmlWriter.WriteToFile(filename, sFileKey, this, true, false);
		}

		private class DiskInfo
		{
			public string Name { get; set; }
			public string Kind { get; set; }
			public string SerialNo { get; set; }
		}
	}
}
