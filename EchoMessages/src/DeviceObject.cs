/*
 * Holds one device's record (identity, configuration, status, streams, subscriptions and a list of
 * typed nodes) and derives most other facts from that node list each time they are read. Most
 * computed properties take the first node of a given NodeType, sometimes also matching an index,
 * and return its configuration or status; some turn it into text and deserialize a new typed
 * object. Most derived properties carry JsonIgnore, so serialized output holds mainly the raw
 * lists. Connection state, video format, EDID and display mode are recomputed on every read.
 * ScrubForPropertyDifference compares this device with another and removes the settings that
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Echo.Messages.Config;
using Echo.Messages.Enums;

namespace Echo.Messages
{
	/// <summary>
	/// Since nearly every derived property scans Nodes on each read, changes to the node list show
	/// up at once, and repeated reads repeat the scan and any deserialization.
	/// </summary>
	public class DeviceObject
	{
		/// <summary>
		/// Values combine bitwise, for example MULTIVIEWFPS | XYLOCK is 5. ALL is -1 so that every
		/// bit is set and it contains every flag.
		/// </summary>
		[Flags]
		public enum UpdateItemOptions
		{
			NONE = 0,
			MULTIVIEWFPS = 1,
			XYINDEX = 2,
			XYLOCK = 4,
			ALL = -1
		}

		public UpdateItemOptions UpdateItem { get; set; }

		public int FileVersion { get; set; }

		public string DeviceID { get; set; }

		public DeviceIdentity Identity { get; set; }

		[SystemTag]
		public DeviceConfiguration Configuration { get; set; }

		[SystemTag]
		public DeviceStatus Status { get; set; }

		public List<StreamObject> Streams { get; set; }

		public List<SubscriptionObject> Subscriptions { get; set; }

		public List<NodeObject> Nodes { get; set; }

		public List<string> DirectoryGroups { get; set; }

		public bool IsLicensed { get; set; }

		public bool MultiViewFullFPS { get; set; }

		public DeviceError Error { get; set; }

		/// <summary>
		/// Checks run in a fixed order and the first match wins. Any Error overrides everything
		/// else. Missing Identity or Status, or an inactive status, reads as DISCONNECTED. A device
		/// that is active but has no streams or no subscriptions reads as UNREACHABLE. For example,
		/// a device built by CreateWithError with reason DEVICE_NOT_FOUND reads as DISCONNECTED,
		/// while one with any other reason reads as ERROR.
		/// </summary>
		[JsonIgnore]
		public DeviceState DeviceState
		{
			get
			{
				if (this.Error != null)
				{
					switch (this.Error.Reason)
					{
						case DeviceError.Reasons.DEVICE_NOT_FOUND:
							return DeviceState.DISCONNECTED;

						default:
							return DeviceState.ERROR;
					}
				}

				if (this.Identity == null || this.Status == null)
				{
					return DeviceState.DISCONNECTED;
				}

				if (!this.Status.IsActive)
				{
					return DeviceState.DISCONNECTED;
				}

				if (this.Streams == null || this.Streams.Count < 1)
				{
					return DeviceState.UNREACHABLE;
				}

				if (this.Subscriptions == null || this.Subscriptions.Count < 1)
				{
					return DeviceState.UNREACHABLE;
				}

				return DeviceState.CONNECTED;
			}
		}

		/// <summary>
		/// Resolves the USB extender MAC address. It prefers the local chip status and falls back
		/// to the remote chip status. For devices with the ID prefix it finally derives the address
		/// from DeviceID. The result is an empty string when nothing applies.
		/// </summary>
		[JsonIgnore]
		private string IcronMACAddress
		{
			get
			{
				string icronMacAddress = string.Empty;

				if (this.UsbIcronChipStatus?.IsChipPresent ?? false)
				{
					icronMacAddress = this.UsbIcronChipStatus.MacAddress;
				}
				else if (this.UsbIcronChipRemoteStatus?.IsChipPresent ?? false)
				{
					icronMacAddress = this.UsbIcronChipRemoteStatus.MacAddress;
				}

				if (this.IsZenrolioDevice && string.IsNullOrEmpty(icronMacAddress))
				{
					// Device ID is hex of the Ethernet MAC; the USB extender's ID is one higher
					icronMacAddress = (ulong.Parse(this.DeviceID, System.Globalization.NumberStyles.HexNumber) + 1).ToString("X12");
				}

				return icronMacAddress;
			}
		}

		/// <summary>
		/// This single instance is kept for the object's lifetime. The Icron setter copies fields
		/// into it instead of replacing it.
		/// </summary>
		[JsonIgnore]
		private IcronObject _icron = new IcronObject();

		public IcronObject Icron
		{
			// While MACAddress is empty, every read tries to derive it again, so it fills in once
			// chip status or DeviceID allows. After that, the stored value is kept.
			get
			{
				if (string.IsNullOrEmpty(this._icron.MACAddress))
				{
					this._icron.MACAddress = this.IcronMACAddress;
				}

				return this._icron;
			}
			// Copies each field into the existing _icron object, so value must not be null and
			// later changes to value are not seen here.
			set
			{
				// Don't let the _icron.MACAddress be set to an empty string - there is no way to explicitly unset it
				this._icron.MACAddress = string.IsNullOrEmpty(value.MACAddress) ? this.IcronMACAddress : value.MACAddress;
				this._icron.Mode = value.Mode;
				this._icron.IPAddress = value.IPAddress;
				this._icron.Subnet = value.Subnet;
				this._icron.Gateway = value.Gateway;
				this._icron.FilterStrategy = value.FilterStrategy;
				this._icron.UpdateItem = value.UpdateItem;
			}
		}

		public bool MockDevice { get; set; }

		public uint XYSwitchIndex { get; set; }

		public bool XYSwitchLock { get; set; }

		public string FolderID { get; set; }

		public uint Order { get; set; }

		/// <summary>
		/// Null lists are replaced with empty ones, so Nodes is non-null after construction, which
		/// every node lookup and hasNodeType depend on. Error, UpdateItem and XYSwitchLock keep
		/// their defaults: null, NONE and false.
		/// </summary>
		public DeviceObject(string device_id,
							DeviceIdentity identity,
							DeviceConfiguration configuration,
							DeviceStatus status,
							List<StreamObject> streams,
							List<SubscriptionObject> subscriptions,
							List<NodeObject> nodes,
							List<string> directoryGroups,
							bool isLicensed,
							bool multiViewFullFPS)
		{
			this.DeviceID = device_id;
			this.Identity = identity;
			this.Configuration = configuration;
			this.Status = status;
			this.Streams = streams ?? new List<StreamObject>();
			this.Subscriptions = subscriptions ?? new List<SubscriptionObject>();
			this.Nodes = nodes ?? new List<NodeObject>();
			this.DirectoryGroups = directoryGroups ?? new List<string>();
			this.IsLicensed = isLicensed;
			this.MockDevice = false;
			this.XYSwitchIndex = 0;
			this.FolderID = string.Empty;
			this.Order = 0;
			this.FileVersion = 1;
			this.MultiViewFullFPS = multiViewFullFPS;
		}

		/// <summary>
		/// Returns true as soon as any node has the given type. The HasNode* properties all route
		/// through here.
		/// </summary>
		private bool hasNodeType(NodeType nodeType)
		{
			if (Nodes.FirstOrDefault(x => x.Type == nodeType) != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// DeviceID must be non-null here, because StartsWith is called on it directly.
		/// </summary>
		[JsonIgnore]
		public bool IsZenrolioDevice => this.DeviceID.StartsWith("000948"); // IDs starting with this prefix are in the vendor's MAC range.

		[JsonIgnore]
		public bool IsIcronChipPresent
		{
			// Devices with the ID prefix count as having the chip without any node being read.
			// Other devices check the local status first and then the remote status, and each
			// check deserializes that node's status.
			get
			{
				// Identifies whether DUT has an ICRON Chip present
				if (this.IsZenrolioDevice)
				{
					return true;
				}

				if (this.UsbIcronChipStatus?.IsChipPresent ?? false)
				{
					return true;
				}

				if (this.UsbIcronChipRemoteStatus?.IsChipPresent ?? false)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Transmitters read the HDMI decoder node and receivers read the HDMI encoder node.
		/// Because IsTransmitter is tested first, a device flagged as both uses the decoder.
		/// Returns 0 when the device is neither or the node is absent. Height and Width below
		/// follow the same selection.
		/// </summary>
		[JsonIgnore]
		[SystemTag]
		public int FPS
		{
			get
			{
				NodeObject node = this.IsTransmitter ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER) : this.IsReceiver ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER) : null;

				if (node == null)
				{
					return 0;
				}

				if (node.Type == NodeType.HDMI_DECODER)
				{
					HdmiDecoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.FramesPerSecond;
				}

				if (node.Type == NodeType.HDMI_ENCODER)
				{
					HdmiEncoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.FramesPerSecond;
				}

				return 0;
			}
		}

		[JsonIgnore]
		[SystemTag]
		public int Height
		{
			get
			{
				NodeObject node = this.IsTransmitter ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER) : this.IsReceiver ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER) : null;

				if (node == null)
				{
					return 0;
				}

				if (node.Type == NodeType.HDMI_DECODER)
				{
					HdmiDecoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.Height;
				}

				if (node.Type == NodeType.HDMI_ENCODER)
				{
					HdmiEncoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.Height;
				}

				return 0;
			}
		}

		[JsonIgnore]
		[SystemTag]
		public int Width
		{
			get
			{
				NodeObject node = this.IsTransmitter ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER) : this.IsReceiver ? Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER) : null;

				if (node == null)
				{
					return 0;
				}

				if (node.Type == NodeType.HDMI_DECODER)
				{
					HdmiDecoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.Width;
				}

				if (node.Type == NodeType.HDMI_ENCODER)
				{
					HdmiEncoderNodeStatus nodeStatus = node.Status;
					return nodeStatus.Video.Width;
				}

				return 0;
			}
		}

		/// <summary>
		/// Returns true only for a CONNECTED device. A transmitter needs both decoder configuration
		/// and decoder status, and reports whether the source is stable. A receiver reports whether
		/// its HDMI monitor is connected. The transmitter branch wins if both flags are set.
		/// </summary>
		[JsonIgnore]
		public bool HasVideo
		{
			get
			{
				if (this.DeviceState != DeviceState.CONNECTED)
				{
					return false;
				}

				if (this.IsTransmitter)
				{
					if (this.HDMIDecoder == null)
					{
						return false;
					}

					if (this.HDMIDecoderStatus == null)
					{
						return false;
					}

					return this.HDMIDecoderStatus.SourceStable;
				}

				if (this.IsReceiver)
				{
					if (this.HDMIMonitorStatus == null)
					{
						return false;
					}

					return this.HDMIMonitorStatus.IsConnected;
				}

				return false;
			}
		}

		/// <summary>
		/// The decoder configuration's EDID takes precedence over the monitor status EDID. Returns
		/// an empty string when neither node exists.
		/// </summary>
		[JsonIgnore]
		public string EDIDString
		{
			get
			{
				if (this.HDMIDecoder != null)
				{
					return this.HDMIDecoder.Edid;
				}

				if (this.HDMIMonitorStatus != null)
				{
					return this.HDMIMonitorStatus.Edid;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Decodes the hex text two characters per byte, so "00FF" becomes {0x00, 0xFF} and an
		/// empty string yields an empty array. An odd trailing digit makes Substring throw, and
		/// non-hex characters make Convert.ToByte throw. EDIDString is re-evaluated on every pass
		/// through the loop.
		/// </summary>
		[JsonIgnore]
		public byte[] EDID
		{
			get
			{
				int edidStringLength = this.EDIDString.Length;
				byte[] edidBytes = new byte[edidStringLength / 2];

				for (int i = 0; i < edidStringLength; i += 2)
				{
					edidBytes[i / 2] = Convert.ToByte(this.EDIDString.Substring(i, 2), 16);
				}

				return edidBytes;
			}
		}

		/// <summary>
		/// Without encoder status, returns all-zero parameters. A VIC reported by the encoder is
		/// looked up through VICHelper. Otherwise the parameters are built from the measured video,
		/// with aspect 16/9 for ASPECT_16_9 and 4/3 for any other value. For example, 1920x1080 at
		/// 60 fps with 16:9 gives aspect ≈1.778.
		/// </summary>
		[JsonIgnore]
		public VICParameters VICParameter
		{
			get
			{
				if (this.HDMIEncoderStatus == null)
				{
					return new VICParameters(0, 0, 0.0, 0.0);
				}

				if (this.HDMIEncoderStatus.VideoDetails.HasHdmiVIC)
				{
					return VICHelper.FromHDMIVIC((HdmiVic)this.HDMIEncoderStatus.VideoDetails.HdmiVIC);
				}

				double aspectRatio = this.HDMIEncoderStatus.VideoDetails.PictureAspect == PictureAspect.ASPECT_16_9 ? 16.0 / 9.0 : 4.0 / 3.0;
				return new VICParameters(this.HDMIEncoderStatus.Video.Width, this.HDMIEncoderStatus.Video.Height, this.HDMIEncoderStatus.Video.FramesPerSecond, aspectRatio);

			}
		}

		/// <summary>
		/// Formats the name as the fixed prefix followed by DeviceID, for example "welrolor_ABC"
		/// for DeviceID "ABC".
		/// </summary>
		[JsonIgnore]
		public string SystemGenDisplayArrayName => string.Format("welrolor_{0}", DeviceID);

		[JsonIgnore]
		public bool IsReceiver => this.Identity?.IsReceiver ?? false;

		[JsonIgnore]
		public bool IsTransmitter => this.Identity?.IsTransmitter ?? false;

		/// <summary>
		/// Converts the node's configuration to a string and deserializes it as JSON, so each read
		/// returns a new object and edits to it do not reach the node.
		/// </summary>
		[JsonIgnore]
		public NetworkInterfaceNodeConfig NetworkSettings
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.NETWORK_INTERFACE);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<NetworkInterfaceNodeConfig>(Convert.ToString(node.Configuration));
				}

				return null;
			}
		}


		[JsonIgnore]
		public NetworkInterfaceNodeStatus NetworkInterface
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.NETWORK_INTERFACE);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<NetworkInterfaceNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		/// <summary>
		/// The left and right buttons are told apart only by node Index 0 and 1.
		/// </summary>
		[JsonIgnore]
		public ButtonNodeConfig ButtonLeft =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.BUTTON && x.Index == 0)?.Configuration;

		[JsonIgnore]
		public ButtonNodeConfig ButtonRight =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.BUTTON && x.Index == 1)?.Configuration;

		[JsonIgnore]
		public FrameBufferNodeConfig FrameBuffer =>
			 Nodes.FirstOrDefault(x => x.Type == NodeType.FRAME_BUFFER)?.Configuration;

		[JsonIgnore]
		public FrameBufferNodeStatus FrameBufferStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.FRAME_BUFFER);

				if (node != null)
				{
					return node.Status;
				}

				return null;
			}
		}

		[JsonIgnore]
		public FrameRateConverterNodeStatus FrameRateConverterStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.FRAME_RATE_CONVERTER);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<FrameRateConverterNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		[JsonIgnore]
		public GpioNodeConfig GpioNodeConfig =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.GPIO)?.Configuration;

		[JsonIgnore]
		public GpioNodeStatus GpioNodeStatus =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.GPIO)?.Status;

		/// <summary>
		/// Finds, in the first decoder input's selection list, the choice whose Value equals the
		/// currently selected Value. Returns null when any link in that chain is null.
		/// </summary>
		[JsonIgnore]
		public SourceSelectionChoice Connector
		{
			get
			{
				NodeObject node = this.Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER);
				return node?.Inputs[0].Configuration?.SourceSelection?.SourceSelectionChoices?.FirstOrDefault(x => x.Value == node.Inputs[0].Configuration.SourceSelection.Value);
			}
		}

		[JsonIgnore]
		public SourceSelection ConnectorOptions
		{
			get
			{
				NodeObject node = this.Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER);
				return node?.Inputs[0].Configuration?.SourceSelection;
			}
		}

		[JsonIgnore]
		public HdmiDecoderNodeConfig HDMIDecoder =>
			 Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER)?.Configuration;

		[JsonIgnore]
		public HdmiDecoderNodeStatus HDMIDecoderStatus =>
			 Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_DECODER)?.Status;

		[JsonIgnore]
		public HdmiEncoderNodeStatus HDMIEncoderStatus =>
			 Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER)?.Status;

		/// <summary>
		/// Selects the first encoder node with Index 0, then its input named "audio"
		/// (case-insensitive) with Index 0. This property has no JsonIgnore, so Json.NET writes it
		/// when serializing.
		/// </summary>
		public NodeInputConfig HdmiEncoderNode =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER && x.Index == 0)?.Inputs?
				 .Where(i => i.Name.ToLower() == "audio" && i.Index == 0)
				 .FirstOrDefault()?
				 .Configuration;

		[JsonIgnore]
		public HdmiMonitorNodeStatus HDMIMonitorStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_MONITOR);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<HdmiMonitorNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		[JsonIgnore]
		public AnalogAudioInputOutputNodeConfig AnalogAudio =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT)?.Configuration;

		/// <summary>
		/// Reads the selected value from the first input of the output node and casts it to Main.
		/// Returns null when the node or its selection is missing.
		/// </summary>
		[JsonIgnore]
		public AnalogAudioOutputNodeConfig AnalogAudioOuput
		{
			get
			{
				if (!this.HasNodeAnalogAudioOutput)
				{
					return null;
				}

				SourceSelection sourceSelection = Nodes.FirstOrDefault(x => x.Type == NodeType.ANALOG_AUDIO_OUTPUT)?.Inputs[0].Configuration?.SourceSelection;

				if (sourceSelection == null)
				{
					return null;
				}

				return new AnalogAudioOutputNodeConfig((Main)sourceSelection.Value);
			}
		}

		[JsonIgnore]
		public LedNodeConfig LedConfig
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.LED);

				if (node != null)
				{
					return node.Configuration;
				}

				return null;
			}
		}

		[JsonIgnore]
		public NetworkSwitchNodeConfig NetworkSwitchConfig
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.NETWORK_SWITCH);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<NetworkSwitchNodeConfig>(Convert.ToString(node.Configuration));
				}

				return null;
			}
		}

		[JsonIgnore]
		public ScalerNodeConfig ScalerConfig
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.SCALER);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<ScalerNodeConfig>(Convert.ToString(node.Configuration));
				}

				return null;
			}
		}

		/// <summary>
		/// Returns true only if scaler status deserializes to a non-null object and the scaler's
		/// first input has a selection Value of 1. Returns false whenever any part of that chain is
		/// missing.
		/// </summary>
		[JsonIgnore]
		public bool FrameRateConvertorOn
		{
			get
			{
				if (this.ScalerStatus != null)
				{
					NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.SCALER);

					if (node != null && node.Inputs != null && node.Inputs.Count > 0 && node.Inputs[0].Configuration != null && node.Inputs[0].Configuration.SourceSelection != null)
					{
						return node.Inputs[0].Configuration.SourceSelection.Value == 1;
					}
				}

				return false;
			}
		}

		[JsonIgnore]
		public ScalerNodeStatus ScalerStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.SCALER);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<ScalerNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		/// <summary>
		/// UART ports are distinguished by node Index 0 through 3. The _3 and _4 variants have no
		/// JsonIgnore, so Json.NET writes them when serializing.
		/// </summary>
		[JsonIgnore]
		public UartNodeConfig UartConfig => Nodes.FirstOrDefault(x => x.Type == NodeType.UART && x.Index == 0)?.Configuration;

		[JsonIgnore]
		public UartNodeConfig UartConfig_2 => Nodes.FirstOrDefault(x => x.Type == NodeType.UART && x.Index == 1)?.Configuration;

		public UartNodeConfig UartConfig_3 => Nodes.FirstOrDefault(x => x.Type == NodeType.UART && x.Index == 2)?.Configuration;

		public UartNodeConfig UartConfig_4 => Nodes.FirstOrDefault(x => x.Type == NodeType.UART && x.Index == 3)?.Configuration;

		[JsonIgnore]
		public UsbIcronChipNodeConfig UsbIcronChipConfig
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.USB_ICRON_CHIP_LOCAL);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<UsbIcronChipNodeConfig>(Convert.ToString(node.Configuration));
				}

				return null;
			}
		}

		[JsonIgnore]
		private UsbIcronChipNodeStatus UsbIcronChipStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.USB_ICRON_CHIP_LOCAL);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<UsbIcronChipNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		[JsonIgnore]
		public UsbIcronChipNodeConfig UsbIcronChipRemoteConfig
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.USB_ICRON_CHIP_REMOTE);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<UsbIcronChipNodeConfig>(Convert.ToString(node.Configuration));
				}

				return null;
			}
		}

		[JsonIgnore]
		private UsbIcronChipNodeStatus UsbIcronChipRemoteStatus
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.USB_ICRON_CHIP_REMOTE);

				if (node != null)
				{
					return JsonConvert.DeserializeObject<UsbIcronChipNodeStatus>(Convert.ToString(node.Status));
				}

				return null;
			}
		}

		[JsonIgnore]
		public ColorGeneratorNodeConfig ColorGeneratorConfig =>
			Nodes.FirstOrDefault(x => x.Type == NodeType.COLOR_GENERATOR && x.Index == 0)?.Configuration;

		/// <summary>
		/// Parses the compressor configuration dynamically and returns its always_compress member.
		/// Any exception while parsing or converting that member to bool yields false.
		/// </summary>
		[JsonIgnore]
		public bool VideoCompressed
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.VIDEO_COMPRESSOR);
				try
				{
					if (node != null)
					{
						dynamic config = JsonConvert.DeserializeObject(Convert.ToString(node.Configuration));
						return config.always_compress;
					}
				}
				catch (Exception) { return false; }

				return false;
			}
		}

		/// <summary>
		/// Unlike VideoCompressed, this has no exception handling, so a parse or conversion failure
		/// propagates to the caller.
		/// </summary>
		[JsonIgnore]
		public string VideoInput
		{
			get
			{
				NodeObject node = Nodes.FirstOrDefault(x => x.Type == NodeType.VIDEO_INPUT);

				if (node != null)
				{
					dynamic nodeStatus = JsonConvert.DeserializeObject(Convert.ToString(node.Status));

					return nodeStatus.connector_type;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Only receivers have a mode. It is taken from the encoder's input named "main"
		/// (case-insensitive). A subscription source means GENLOCK. A device source defers to the
		/// frame buffer configuration's mode. Every other case is UNKNOWN.
		/// </summary>
		[JsonIgnore]
		public DisplayMode DisplayMode
		{
			get
			{
				if (!this.IsReceiver)
				{
					return DisplayMode.UNKNOWN;
				}

				NodeObject node = this.Nodes.FirstOrDefault(x => x.Type == NodeType.HDMI_ENCODER);

				if (node == null || node.Inputs == null)
				{
					return DisplayMode.UNKNOWN;
				}

				NodeInput input = node.Inputs.FirstOrDefault(x => x.Name.ToLower() == "main");

				if (input == null)
				{
					return DisplayMode.UNKNOWN;
				}

				if (input.Status == null || input.Status.SourceReference == null)
				{
					return DisplayMode.UNKNOWN;
				}

				if (input.Status.SourceReference.RefClass == SourceReference.RefClasses.SUBSCRIPTION)
				{
					return DisplayMode.GENLOCK;
				}

				if (input.Status.SourceReference.RefClass == SourceReference.RefClasses.DEVICE && this.FrameBuffer != null)
				{
					return this.FrameBuffer.DisplayMode;
				}

				return DisplayMode.UNKNOWN;
			}
		}

		/// <summary>
		/// Maps DisplayMode onto the coarser OutputMode, and every unmatched value, UNKNOWN
		/// included, becomes FASTSWITCH. Each comparison re-reads DisplayMode and so rescans the
		/// nodes.
		/// </summary>
		[JsonIgnore]
		public OutputMode OutputMode
		{
			get
			{
				if (this.DisplayMode == DisplayMode.MULTIVIEW)
				{
					return OutputMode.MULTIVIEW;
				}

				if (this.DisplayMode == DisplayMode.WALL_FAST_SWITCHED ||
					this.DisplayMode == DisplayMode.WALL_GENLOCKED)
				{
					return OutputMode.WALL;
				}

				if (this.DisplayMode == DisplayMode.GENLOCK)
				{
					return OutputMode.GENLOCK;
				}

				if(this.DisplayMode == DisplayMode.GENLOCK_SCALING)
				{
					return OutputMode.GENLOCK_SCALING;
				}

				return OutputMode.FASTSWITCH;
			}
		}

		[JsonIgnore]
		public bool HasNodeAnalogAudioInputOutput => this.hasNodeType(NodeType.ANALOG_AUDIO_INPUT_OUTPUT);

		[JsonIgnore]
		public bool HasNodeAnalogAudioOutput => this.hasNodeType(NodeType.ANALOG_AUDIO_OUTPUT);

		[JsonIgnore]
		public bool HasNodeAnalogAudioInput => this.hasNodeType(NodeType.ANALOG_AUDIO_INPUT);

		[JsonIgnore]
		public bool HasNodeButton => this.hasNodeType(NodeType.BUTTON);

		[JsonIgnore]
		public bool HasNodeCEC => this.hasNodeType(NodeType.CEC);

		[JsonIgnore]
		public bool HasNodeColorGenerator => this.hasNodeType(NodeType.COLOR_GENERATOR);

		[JsonIgnore]
		public bool HasNodeGPIO => this.hasNodeType(NodeType.GPIO);

		[JsonIgnore]
		public bool HasNodeUART => this.hasNodeType(NodeType.UART);

		[JsonIgnore]
		public bool HasNodeInfraredDecoder => this.hasNodeType(NodeType.INFRARED_DECODER);

		[JsonIgnore]
		public bool HasNodeInfraredEncoder => this.hasNodeType(NodeType.INFRARED_ENCODER);

		[JsonIgnore]
		public bool HasNodeI2SAudioInput => this.hasNodeType(NodeType.I2S_AUDIO_INPUT);

		[JsonIgnore]
		public bool HasNodeI2SAudioOuput => this.hasNodeType(NodeType.I2S_AUDIO_OUTPUT);

		[JsonIgnore]
		public bool HasNodeLED => this.hasNodeType(NodeType.LED);

		[JsonIgnore]
		public bool HasNodeScaler => this.hasNodeType(NodeType.SCALER);

		[JsonIgnore]
		public bool HasNodeUSBIcronChipLocal => this.hasNodeType(NodeType.USB_ICRON_CHIP_LOCAL);

		[JsonIgnore]
		public bool HasNodeUSBIcronChipRemote => this.hasNodeType(NodeType.USB_ICRON_CHIP_REMOTE);

		[JsonIgnore]
		public bool HasNodeVideoCompressor => this.hasNodeType(NodeType.VIDEO_COMPRESSOR);

		[JsonIgnore]
		public bool HasNodeVideoInput => this.hasNodeType(NodeType.VIDEO_INPUT);

		[JsonIgnore]
		public bool HasNodeFrameBuffer => this.hasNodeType(NodeType.FRAME_BUFFER);

		[JsonIgnore]
		public bool HasNodeFrameRateConverter => this.hasNodeType(NodeType.FRAME_RATE_CONVERTER);

		[JsonIgnore]
		public bool HasNodeHDMIDecoder => this.hasNodeType(NodeType.HDMI_DECODER);

		[JsonIgnore]
		public bool HasNodeHDMIEncoder => this.hasNodeType(NodeType.HDMI_ENCODER);

		[JsonIgnore]
		public bool HasNodeHDMIMonitor => this.hasNodeType(NodeType.HDMI_MONITOR);

		[JsonIgnore]
		public bool HasNodeNetworkInterface => this.hasNodeType(NodeType.NETWORK_INTERFACE);

		[JsonIgnore]
		public bool HasNodeNetworkSwitch => this.hasNodeType(NodeType.NETWORK_SWITCH);

		[JsonIgnore]
		public bool HasNodeNullSource => this.hasNodeType(NodeType.NULL_SOURCE);

		/// <summary>
		/// error must be non-null because its DeviceID is read. The device gets empty lists and no
		/// identity, so DeviceState reports from Error alone.
		/// </summary>
		public static DeviceObject CreateWithError(DeviceError error)
		{
			return new DeviceObject(error.DeviceID, null, null, null, null, null, null, null, false, false)
			{
				Error = error
			};
		}

		// Scrub object for properties that exactly match the system's generated properties, according to the system's configuration
		public void ScrubForPropertyDifference(DeviceObject sourceDevice)
		{
			// Modifies only this device's Configuration and Nodes and leaves sourceDevice
			// unchanged. Comparisons use null propagation, so values that are null on both sides
			// count as equal.
			if (sourceDevice == null)
			{
				return;
			}

			// Scrub Device Configuration
			if (sourceDevice.Configuration?.DeviceName == this.Configuration?.DeviceName)
			{
				// This also happens when both configurations or both names are null.
				this.Configuration = null;
			}

			// Scrub Nodes
			if (this.HasNodeColorGenerator && sourceDevice.HasNodeColorGenerator &&
				this.ColorGeneratorConfig?.Enable == sourceDevice.ColorGeneratorConfig?.Enable &&
				this.ColorGeneratorConfig?.Color == sourceDevice.ColorGeneratorConfig?.Color)
			{
				this.Nodes.RemoveAll(x => x.Type == NodeType.COLOR_GENERATOR);
			}

			// Only the left button's action is compared, but a match removes every BUTTON node.
			if (this.HasNodeButton && sourceDevice.HasNodeButton &&
				this.ButtonLeft.Action?.Value == sourceDevice.ButtonLeft.Action?.Value)
			{
				this.Nodes.RemoveAll(x => x.Type == NodeType.BUTTON);
			}

			// Get rid of Led if its default behavior is expected
			if (this.HasNodeLED && sourceDevice.HasNodeLED &&
				this.LedConfig?.Function?.Value == sourceDevice.LedConfig?.Function?.Value)
			{
				this.Nodes.RemoveAll(x => x.Type == NodeType.LED);
			}

			// Get rid of Uart nodes if they are all on the recommended defaults
			if (this.HasNodeUART && sourceDevice.HasNodeUART)
			{
				// Each UART index is compared and removed separately, from index 3 down to 0.
				// Removing one index leaves the other UART nodes in place.
				if (this.UartConfig_4 != null &&
					sourceDevice.UartConfig_4 != null &&
					this.UartConfig_4.BaudRate == sourceDevice.UartConfig_4.BaudRate &&
					this.UartConfig_4.DataBits == sourceDevice.UartConfig_4.DataBits &&
					this.UartConfig_4.Parity == sourceDevice.UartConfig_4.Parity &&
					this.UartConfig_4.StopBits == sourceDevice.UartConfig_4.StopBits)
				{
					this.Nodes.RemoveAll(x => x.Type == NodeType.UART && x.Index == 3);
				}

				if (this.UartConfig_3 != null &&
					sourceDevice.UartConfig_3 != null &&
					this.UartConfig_3.BaudRate == sourceDevice.UartConfig_3.BaudRate &&
					this.UartConfig_3.DataBits == sourceDevice.UartConfig_3.DataBits &&
					this.UartConfig_3.Parity == sourceDevice.UartConfig_3.Parity &&
					this.UartConfig_3.StopBits == sourceDevice.UartConfig_3.StopBits)
				{
					this.Nodes.RemoveAll(x => x.Type == NodeType.UART && x.Index == 2);
				}

				if (this.UartConfig_2 != null &&
					sourceDevice.UartConfig_2 != null &&
					this.UartConfig_2.BaudRate == sourceDevice.UartConfig_2.BaudRate &&
					this.UartConfig_2.DataBits == sourceDevice.UartConfig_2.DataBits &&
					this.UartConfig_2.Parity == sourceDevice.UartConfig_2.Parity &&
					this.UartConfig_2.StopBits == sourceDevice.UartConfig_2.StopBits)
				{
					this.Nodes.RemoveAll(x => x.Type == NodeType.UART && x.Index == 1);
				}

				if (this.UartConfig != null &&
					sourceDevice.UartConfig != null &&
					this.UartConfig.BaudRate == sourceDevice.UartConfig.BaudRate &&
					this.UartConfig.DataBits == sourceDevice.UartConfig.DataBits &&
					this.UartConfig.Parity == sourceDevice.UartConfig.Parity &&
					this.UartConfig.StopBits == sourceDevice.UartConfig.StopBits)
				{
					this.Nodes.RemoveAll(x => x.Type == NodeType.UART && x.Index == 0);
				}

				// Receiver-specific nodes
				if (this.IsReceiver)
				{
					// Get rid of Analog Audio Output nodes if they are all on the recommended defaults
					if (this.HasNodeAnalogAudioOutput && sourceDevice.HasNodeAnalogAudioOutput &&
						this.AnalogAudioOuput?.Main == sourceDevice.AnalogAudioOuput?.Main)
					{
						this.Nodes.RemoveAll(x => x.Type == NodeType.ANALOG_AUDIO_OUTPUT);
					}

					// The entire encoder node is removed when the audio input source selection
					// matches.
					if (this.HasNodeHDMIEncoder && sourceDevice.HasNodeHDMIEncoder &&
						this.HdmiEncoderNode?.SourceSelection?.Value == sourceDevice.HdmiEncoderNode?.SourceSelection?.Value)
					{
						this.Nodes.RemoveAll(x => x.Type == NodeType.HDMI_ENCODER);
					}
				}

				// Transmitter-specific nodes
				if (this.IsTransmitter)
				{
					// Get rid of Analog Audio Input/Output nodes if they are all on the recommended defaults
					if (this.HasNodeAnalogAudioInputOutput && sourceDevice.HasNodeAnalogAudioInputOutput &&
						this.AnalogAudio.Direction == sourceDevice.AnalogAudio.Direction)
					{
						this.Nodes.RemoveAll(x => x.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT);
					}

					// Get rid of Hdmi Decoder if its on the recommended defaults
					if (this.HasNodeHDMIDecoder && sourceDevice.HasNodeHDMIDecoder &&
						this.HDMIDecoder.Hdcp22SupportDisable == sourceDevice.HDMIDecoder.Hdcp22SupportDisable &&
						this.HDMIDecoder.HdcpSupportEnable == sourceDevice.HDMIDecoder.HdcpSupportEnable &&
						this.ConnectorOptions.Value == sourceDevice.ConnectorOptions.Value)
					{
						this.Nodes.RemoveAll(x => x.Type == NodeType.HDMI_DECODER);
					}
				}
			}
		}
	}
}
