using Echo.Messages.Config;
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    /// <summary>
    /// Result of creating a device, carrying it.
    /// </summary>
    public class CreateDeviceResponse : BaseResponse    // <requirement>Devices/DeviceConfigurationManager.cs</requirement>
    {
        public DeviceObject Device { get; set; }
        public CreateDeviceResponse(bool success, string message, DeviceObject device) : base(success, message)
        {
            Device = device;
        }
    }
    public class GetAllDevicesResponse : BaseResponse   // <requirement>Devices/DeviceConfigurationManager.cs</requirement>
    {
        public List<DeviceObject> Devices { get; set; }
        public GetAllDevicesResponse(bool success, string message, List<DeviceObject> devices) : base(success, message)
        {
            Devices = devices;
        }
    }
    public class GetDevicesByIDResponse : BaseResponse  // <requirement>Devices/DeviceConfigurationManager.cs</requirement>
    {
        public List<DeviceObject> Devices { get; set; }
        public GetDevicesByIDResponse(bool success, string message, List<DeviceObject> devices) : base(success, message)
        {
            Devices = devices;
        }
    }
    
    /// <summary>
    /// Devices chosen by index; exposed as a field, unlike the property-based lists beside it.
    /// </summary>
    public class GetDevicesByIndicesResponse : BaseResponse
    {
        public List<DeviceObject> DeviceList;
        public GetDevicesByIndicesResponse(bool success, string message, List<DeviceObject> deviceList) : base(success, message)
        {
            DeviceList = deviceList;
        }
    }
    /// <summary>
    /// Lists everything a device deletion removed, including display arrays and layouts deleted
    /// along with it.
    /// </summary>
    public class DeleteDevicesByIDResponse : BaseResponse   // <requirement>Devices/DeviceConfigurationManager.cs</requirement>
    {

        /// <summary>
        /// A list of the Display Array IDs deleted by this transaction.
        /// </summary>
        /// <value>
        /// The display arrays that were deleted by this transaction.
        /// </value>
        public List<string> DisplayArrayIDs { get; set; } = new List<string>();

        /// <summary>
        /// A list of the Layout IDs deleted by this transaction.
        /// </summary>
        /// <value>
        /// The layouts that were deleted by this transaction.
        /// </value>
        public List<string> LayoutIDs { get; set; } = new List<string>();

        /// <summary>
        /// A list of the Device IDs deleted by this transaction.
        /// </summary>
        /// <value>
        /// The devices that were deleted by this transaction.
        /// </value>
        public List<DeletedDeviceObject> Devices { get; set; } = new List<DeletedDeviceObject>();
        

        public DeleteDevicesByIDResponse(bool success, string message, List<string> displayArrayIDs, List<string> layoutIDs, List<DeletedDeviceObject> devices) : base(success, message)
        {
            // Null arguments keep the empty-list initializers, so these three lists are never null
            // after construction.
            if (displayArrayIDs != null)
                DisplayArrayIDs = displayArrayIDs;

            if (layoutIDs != null)
                LayoutIDs = layoutIDs;

            if (devices != null)
                Devices = devices;
        }
    }

    /// <summary>
    /// Names of the factory EDIDs, stored as passed.
    /// </summary>
    public class GetFactoryEDIDListResponse : BaseResponse
    {
        public List<string> FactoryEDIDs;

        public GetFactoryEDIDListResponse(bool success, string message, List<string> factoryEDIDs) : base(success, message)
        {
            FactoryEDIDs = factoryEDIDs;
        }
    }
}
