using System;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Utilities;
using System.Threading.Tasks;

namespace Echo.Icron.Requestor
{
    /// <summary>
    /// Requestor for commands to ICRON extender devices. Most commands return an
    /// AcknowledgeResponse, and most exist in both Task and Sync forms.
    /// </summary>
    public interface ITranslatorRequestor : IDisposable
    {    /// <summary>
         /// Instruct an ICRON device to use a static IP
         /// </summary>
         /// <param name="request"></param>
         /// <returns>AcknowledgeResponse</returns>
        System.Threading.Tasks.Task<Echo.Messages.Icron.Responses.AcknowledgeResponse> UseStaticIP(Messages.Icron.Requests.UseStaticIPRequest request);

        /// <summary>
        /// Instruct an ICRON device to use DHCP
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AcknowledgeResponse</returns>
        System.Threading.Tasks.Task<Echo.Messages.Icron.Responses.AcknowledgeResponse> UseDhcp(Messages.Icron.Requests.UseDhcpRequest request);

        /// <summary>
        /// Instruct the TX to pair with an RX.
        /// </summary>
        /// <param name="request">The pair to device request</param>
        /// <returns>AcknowledgeResponse</returns>
        System.Threading.Tasks.Task<Echo.Messages.Icron.Responses.AcknowledgeResponse> PairToDevice(Echo.Messages.Icron.Requests.PairToDeviceRequest request);

        /// <summary>
        /// Instruct the TX to remove a single RX
        /// </summary>
        /// <param name="request">The remove device pairing request</param>
        /// <returns>AcknowledgeResponse</returns>
        System.Threading.Tasks.Task<Echo.Messages.Icron.Responses.AcknowledgeResponse> RemoveDevicePairing(Echo.Messages.Icron.Requests.RemoveDevicePairingRequest request);

        /// <summary>
        /// Returns basic device info
        /// </summary>
        /// <param name="request"></param>
        /// <returns>The device information response</returns>
        System.Threading.Tasks.Task<Echo.Messages.Icron.Responses.GetAllDevicesInformationResponse> GetAllDevicesInformation(Echo.Messages.Icron.Requests.GetAllDevicesInformationRequest request);

        /// <summary>
        /// Returns basic device info synchronously
        /// </summary>
        /// <param name="request"></param>
        /// <returns>The device information response</returns>
        GetAllDevicesInformationResponse GetAllDevicesInformationSync(GetAllDevicesInformationRequest request);

        /// <summary>
        /// Instruct an ICRON device to use a static IP synchronously
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AcknowledgeResponse</returns>
        AcknowledgeResponse UseStaticIPSync(UseStaticIPRequest request);

        /// <summary>
        /// Reset the device asynchronously
        /// </summary>
        /// <param name="request"></param>
        Task ResetDeviceAsync(ResetDeviceRequest request);

        /// <summary>
        /// Reset the device synchronously
        /// </summary>
        /// <param name="request"></param>
        void ResetDeviceSync(ResetDeviceRequest request);

        /// <summary>
        /// remove all pairings asynchronously
        /// </summary>
        /// <param name="request"></param>
        Task RemoveAllPairingsAsync(RemoveAllPairingsRequest request);

        /// <summary>
        /// Instruct an ICRON device to use DHCP synchronously
        /// </summary>
        /// <param name="request"></param>
        /// <returns>AcknowledgeResponse</returns>
        AcknowledgeResponse UseDhcpSync(UseDhcpRequest request);

        /// <summary>
        /// Instruct the TX to pair with an RX synchronously
        /// </summary>
        /// <param name="request">The pair to device request</param>
        /// <returns>AcknowledgeResponse</returns>
        AcknowledgeResponse PairToDeviceSync(PairToDeviceRequest request);

        /// <summary>
        /// Instruct the TX to remove a single RX. synchronously
        /// </summary>
        /// <param name="request">The remove device pairing request</param>
        /// <returns>AcknowledgeResponse</returns>
        AcknowledgeResponse RemoveDevicePairingSync(RemoveDevicePairingRequest request);

        /// <summary>
        /// Get extended info for all devices
        /// </summary>
        /// <param name="request"></param>
        /// <returns>The device extended information response</returns>
        Task<DeviceExtendedInformationResponse> GetAllDevicesExtendedInformation(DeviceExtendedInformationRequest request);

        /// <summary>
        /// Get extended info for all devices synchronously
        /// </summary>
        /// <param name="request"></param>
        /// <returns>The device extended information response</returns>
        DeviceExtendedInformationResponse GetAllDevicesExtendedInformationSync(DeviceExtendedInformationRequest request);

        /// <summary>
        /// Get configuration info for an ICRON device
        /// </summary>
        /// <param name="request"></param>
        /// <returns>ConfigurationInformationResponse</returns>
        Task<Echo.Messages.Icron.Responses.ConfigurationInformationResponse> GetConfigurationInformation(Echo.Messages.Icron.Requests.ConfigurationInformationRequest request);

        /// <summary>
        /// Get configuration info for an ICRON device synchronously
        /// </summary>
        /// <param name="request"></param>
        /// <returns>ConfigurationInformationResponse</returns>
        ConfigurationInformationResponse GetConfigurationInformationSync(ConfigurationInformationRequest request);

        /// <summary>
        /// Sets the alternate filter strategy for MDS appliances.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Acknowledgement response to request</returns>
        Task<AcknowledgeResponse> SetFilteringStrategy(FilterStrategyRequest request);

        /// <summary>
        /// Sets the alternate filter strategy for MDS appliances. Synchronous version.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Acknowledgement response to request</returns>
        AcknowledgeResponse SetFilteringStrategySync(FilterStrategyRequest request);

        /// <summary>
        /// Pings a device.
        /// </summary>
        /// <param name="request">The ping request to send.</param>
        /// <returns>AcknowledgeResponse</returns>
        Task<AcknowledgeResponse> Ping(PingRequest request);

        /// <summary>
        /// Pings a device. Synchronous call.
        /// </summary>
        /// <param name="request">The ping request to send.</param>
        /// <returns>AcknowledgeResponse</returns>
        AcknowledgeResponse PingSync(PingRequest request);
    }
}
