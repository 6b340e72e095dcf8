/*
 * Hands out IP addresses to MAC addresses from a configured start–end range and records which MAC
 * holds which address. GetNextIP scans the range for a number that is not assigned, reserved or
 * ignored, claims it in the reserved set, then pings it. No reply means the address is free and is
 * registered to the MAC, which also drops the reservation; a reply moves it to the ignore set and
 * the scan repeats. RegisterIP and ReleaseIP record or drop assignments directly. The range and
 * the ignored-MAC list are saved as JSON in the config directory.
 */
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Echo.AutoDiscoverUtilities
{
	public class IPRepository
	{
		/// <summary>
		/// Holds IPs that answered a ping in GetNextIP without being assigned here; later scans
		/// skip them for the life of the instance.
		/// </summary>
		private ConcurrentBag<string> _ipsToIgnore;
		/// <summary>
		/// Static, so every instance shares it, yet each constructor replaces it with an empty
		/// dictionary. Keys are IPToUInt values, so scans compare numbers. An entry marks an
		/// address GetNextIP picked and is still pinging.
		/// </summary>
		private static ConcurrentDictionary<uint, string> _reservedIPs;
		/// <summary>
		/// Maps each MAC to one IP; a new registration for a MAC replaces its old address.
		/// </summary>
		private ConcurrentDictionary<string, string> _assignedIPs;

		public IPInformation IPInformation { get; private set; }

		public Dictionary<string, string> AssignedIPs
		{
			get
			{
				// Returns a copy, so callers cannot change the live map through it.
				return _assignedIPs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}
		}

		public List<string> IgnoredMACList { get; private set; }

		public static event EventHandler<LogInfo> LogEvent;

		public class LogInfo
		{
			public string Function;
			public string Text;
			/// <summary>
			/// Set on messages that dump the whole assignment map, as opposed to the one-line
			/// register and release messages.
			/// </summary>
			public bool Trace;

			public LogInfo(string function, string text, bool trace)
			{
				Function = function;
				Text = text;
				Trace = trace;
			}
		}

		public class UnavailableIPException : Exception
		{
			public UnavailableIPException()
			{
			}

			public UnavailableIPException(string message) : base(message)
			{
			}
		}

		private object _availableIPLock = new object();

		public IPRepository(ITracer tracer)
		{
			Initialize(tracer, new Dictionary<string, string>());
		}

		public IPRepository(ITracer tracer, Dictionary<string, string> assignedIPs)
		{
			Initialize(tracer, assignedIPs);
		}

		/// <summary>
		/// IPInformation must be loaded before the seed assignments are registered, because
		/// InternalRegisterIP checks each IP against the range. Seeds that are out of range or have
		/// an empty MAC are dropped.
		/// </summary>
		private void Initialize(ITracer tracer, Dictionary<string, string> assignedIPs)
		{
			if(!Directory.Exists(WelrolorPath.ConfigDirectory))
			{
				Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
			}

			_ipsToIgnore = new ConcurrentBag<string>();
			_reservedIPs = new ConcurrentDictionary<uint, string>();
			_assignedIPs = new ConcurrentDictionary<string, string>();

			GetIPInformation(tracer);

			foreach(KeyValuePair<string, string> item in assignedIPs)
			{
				InternalRegisterIP(item.Key, item.Value);
			}

			IgnoredMACList = GetIgnoredMACs();
		}

		private void WriteIgnoredMACsToFile()
		{
			FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "IgnoredMACs.txt", JsonConvert.SerializeObject(IgnoredMACList));
		}

		private void WriteIPInformationToFile()
		{
			FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "IPInformation.txt", JsonConvert.SerializeObject(new { IPInformation.StartIP, IPInformation.EndIP, IPInformation.Subnet, IPInformation.Gateway }));
		}

		private List<string> GetIgnoredMACs()
		{
			List<string> ignoredMACList = new List<string>();

			if(File.Exists(WelrolorPath.IgnoredMACsFilePath))
			{
				string ignoredMACsFileContents = string.Empty;

				using(StreamReader sr = new StreamReader(WelrolorPath.IgnoredMACsFilePath))
				{
					ignoredMACsFileContents = sr.ReadToEnd();
				}
				if(!string.IsNullOrEmpty(ignoredMACsFileContents))
				{
					ignoredMACList = JsonConvert.DeserializeObject<List<string>>(ignoredMACsFileContents);
				}
			}

			return ignoredMACList;
		}

		public void GetIPInformation(ITracer tracer)
		{
			IPInformation = FileHandle.ReadConfigFile<IPInformation>(tracer, WelrolorPath.IPInformationFilePath, new IPInformation(string.Empty, string.Empty, string.Empty, string.Empty));
		}

		/// <summary>
		/// Replaces the range and saves it; with an empty start IP nothing is checked. Otherwise it
		/// returns the MACs in existingIPs whose IP masks to a different network under the new
		/// Subnet, without releasing them. IPAddress.Parse throws on text that is not an address.
		/// </summary>
		public List<string> SetIPInformation(string startIP, string endIP, string subnet, string gateway, Dictionary<string, string> existingIPs)
		{
			IPInformation = new IPInformation(startIP, endIP, subnet, gateway);

			if(string.IsNullOrEmpty(startIP))
			{
				WriteIPInformationToFile();
				return new List<string>();
			}

			List<string> outOfRangeMACList = new List<string>();
			foreach(KeyValuePair<string, string> kvp in existingIPs)
			{
				if(!string.IsNullOrEmpty(kvp.Value) && !IPInformation.GetNetworkAddress(IPAddress.Parse(kvp.Value), IPAddress.Parse(IPInformation.Subnet)).Equals(IPAddress.Parse(IPInformation.Network)))
				{
					outOfRangeMACList.Add(kvp.Key);
				}
			}
			WriteIPInformationToFile();
			return outOfRangeMACList;
		}

		public async Task<string> GetNextIP(string macAddress, bool isIcron)
		{
			string ip = string.Empty;
			bool ipFound = false;

			while(!ipFound)
			{
				bool reservedForUse = false;
				while(!reservedForUse)
				{
					// Rebuilt on each pass so that addresses claimed or ignored by concurrent
					// calls are seen. Each candidate is tested with List.Contains, so the scan
					// costs the range size times the count of taken addresses.
					List<uint> RangeIPs = new List<uint>();
					RangeIPs.AddRange(_assignedIPs.Select(kvp => IPInformation.IPToUInt(kvp.Value)));
					RangeIPs.AddRange(_reservedIPs.Select(kvp => kvp.Key));
					RangeIPs.AddRange(_ipsToIgnore.Select(ipti => (IPInformation.IPToUInt(ipti))));
					// EndIP is inclusive, as in InRange. Icron devices only get odd addresses and others only
					// even ones, so each kind can use about half the range.
					for(uint i = IPInformation.IPToUInt(IPInformation.StartIP); i <= IPInformation.IPToUInt(IPInformation.EndIP); i++)
					{
						if(!RangeIPs.Contains(i))
						{
							if(isIcron)
							{
								if(i % 2 != 1)
								{
									continue;
								}
								ip = IPInformation.UIntToIP(i);
								break;
							}
							else
							{
								if(i % 2 == 0)
								{
									ip = IPInformation.UIntToIP(i);
									break;
								}
							}
						}
					}

					// ip is still empty when the scan found no free address of the right parity,
					// and this range check is what turns that case into UnavailableIPException.
					if(!IPInformation.InRange(ip))
					{
						throw new UnavailableIPException("No IP available.  Provide a larger IP range.");
					}

					// TryAdd is the atomic claim: if a concurrent call reserved the same number
					// first, ip is cleared and the scan runs again.
					if(_reservedIPs.TryAdd(IPInformation.IPToUInt(ip), ip))
					{
						reservedForUse = true;
					}
					else
					{
						ip = string.Empty;
					}
				}

				Ping ping = new Ping();
				// Any status other than Success, including a timeout after 2000 ms, counts as
				// free; a reply means an unregistered host is using the address.
				PingReply reply = await ping.SendPingAsync(ip, 2000);
				if(reply.Status != IPStatus.Success)
				{
					ipFound = true;
					InternalRegisterIP(macAddress, ip);
				}
				else
				{
					if(!_assignedIPs.Values.Contains(ip) && !_ipsToIgnore.Contains(ip))
					{
						_ipsToIgnore.Add(ip);
					}
					if(_reservedIPs.ContainsKey(IPInformation.IPToUInt(ip)))
					{
						_reservedIPs.TryRemove(IPInformation.IPToUInt(ip), out _);
					}
					ip = string.Empty;
				}

				if(!string.IsNullOrEmpty(ip))
				{
					return ip;
				}
			}
			if(!string.IsNullOrEmpty(ip) && _reservedIPs.ContainsKey(IPInformation.IPToUInt(ip)))
			{
				_reservedIPs.TryRemove(IPInformation.IPToUInt(ip), out _);
			}
			throw new UnavailableIPException("No IP available.  Provide a larger IP range.");
		}

		public void AddIgnoredMACAddress(string macAddress)
		{
			// Stored upper-case and written to the file only when new, so repeat calls leave the
			// file untouched.
			if(!IgnoredMACList.Contains(macAddress.ToUpper()))
			{
				IgnoredMACList.Add(macAddress.ToUpper());
				WriteIgnoredMACsToFile();
			}
		}

		public void RegisterIP(string macAddress, string ip)
		{
			if(IPInformation.InRange(ip))
			{
				// An address that GetNextIP has reserved and is still pinging is left alone, so a
				// caller cannot take it mid-check.
				if(!_reservedIPs.ContainsKey(IPInformation.IPToUInt(ip)))
				{
					InternalRegisterIP(macAddress, ip);
				}
			}
			else
			{
				ReleaseIP(macAddress);
			}
		}

		private void InternalRegisterIP(string macAddress, string ip)
		{
			if(!string.IsNullOrEmpty(macAddress))
			{
				if(IPInformation.InRange(ip))
				{
					LogEvent?.Invoke(this, new LogInfo("ReserveIP", "Registering " + ip + " to " + macAddress, false));
					// The update lambda returns ip, so a MAC that already holds an address is
					// moved to the new one.
					_assignedIPs.AddOrUpdate(macAddress, ip, (key, previousIP) => previousIP = ip);

					LogEvent?.Invoke(this, new LogInfo("ReserveIP", "AssignedIPs: " + JsonConvert.SerializeObject(_assignedIPs), true));

					// Dropping the reservation here is what ends GetNextIP's claim once the
					// address is registered.
					if(_reservedIPs.ContainsKey(IPInformation.IPToUInt(ip)))
					{
						_reservedIPs.TryRemove(IPInformation.IPToUInt(ip), out _);
					}
				}
				else
				{
					ReleaseIP(macAddress);
				}
			}
		}

		public void ReleaseIP(string macAddress)
		{
			if(!string.IsNullOrEmpty(macAddress))
			{
				if(_assignedIPs.ContainsKey(macAddress))
				{
					// TryRemove can still fail if another thread removed the MAC after
					// ContainsKey, and that case is only logged. Once removed, the address returns
					// to the pool, since each GetNextIP scan reads _assignedIPs.
					if(_assignedIPs.TryRemove(macAddress, out string removedIP))
					{
						LogEvent?.Invoke(this, new LogInfo("ReleaseIP", "Released IP '" + removedIP + "' from " + macAddress, false));
						LogEvent?.Invoke(this, new LogInfo("ReleaseIP", "AssignedIPs: " + JsonConvert.SerializeObject(_assignedIPs), true));
					}
					else
					{
						LogEvent?.Invoke(this, new LogInfo("ReleaseIP", "Unable to remove " + macAddress, false));
						LogEvent?.Invoke(this, new LogInfo("ReleaseIP", "AssignedIPs: " + JsonConvert.SerializeObject(_assignedIPs), true));
					}
				}
			}
		}
	}
}
