using Echo.Messages.AutoDiscover;
using Echo.Messages.AutoDiscover.Fanout;
using Echo.Messages.Enums;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Echo.AutoDiscoverHost
{
    /// <summary>
    /// Keeps per-device state in memory and flushes it to the config file at most once every 30
    /// seconds, only when a change flagged _write.
    /// </summary>
    public class HostDeviceState : IDisposable
    {
        private Timer _writeTimer;
        private bool _write;
        private Object _writeLock = new object();
        /// <summary>
        /// States that belong to a running process; none can still be running after a restart, so
        /// Load resets them to Idle.
        /// </summary>
        private List<AutoDiscoverHostState> _invalidLoadStates = new List<AutoDiscoverHostState>()
        {
            AutoDiscoverHostState.Error,
            AutoDiscoverHostState.Initializing,
            AutoDiscoverHostState.ClearDevice,
            AutoDiscoverHostState.Validation,
            AutoDiscoverHostState.Active,
            AutoDiscoverHostState.Updating,
            AutoDiscoverHostState.BatteryDead
        };
        public ConcurrentDictionary<string, StateInfo> DeviceStates { get; private set; }
        public event EventHandler<StateChange> StateChangeEvent;
        /// <summary>
        /// ValidateNetworkMismatch compares the stored error text against this exact string, so
        /// changing it breaks clearing of errors saved under the old text.
        /// </summary>
        private const string NETWORK_MISMATCH_MESSAGE = "Network Mismatch\r\nAssign an IP to ensure USB communication will work";

        /// <summary>
        /// Constructor that loads the device state
        /// </summary>
        /// <param name="tracer"></param>
        public HostDeviceState(ITracer tracer)
        {
            Load(tracer);
            _write = false;
            // One-shot timer; WriteTimer re-arms it after each write, so writes never overlap even
            // when one takes longer than 30 seconds.
            _writeTimer = new Timer(WriteTimer, null, 30000, Timeout.Infinite);
        }

        /// <summary>
        /// Adds a new device to the device state
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="name"></param>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public bool AddState(string deviceID, string name, EntityTypeEnum entityType)
        {
          if (!string.IsNullOrEmpty(deviceID))
          {
            StateInfo si = new StateInfo(deviceID, name, entityType);
            bool added = DeviceStates.TryAdd(deviceID, si);

            if (added)
            {
              lock (_writeLock)
              {
                _write = true;
              }
            }

            // The event fires even when the ID already existed; the added flag tells listeners
            // whether anything changed.
            this.StateChangeEvent?.Invoke(this, new StateChange(AutoDiscoverHostStateChangeEventType.Add, si, added));
            return added;
          }
          return false;
        }

        /// <summary>
        /// Gets all information about a device
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="newCopy"></param>
        /// <returns></returns>
        public StateInfo GetState(string deviceID, bool newCopy = false)
        {
            if (!string.IsNullOrEmpty(deviceID))
            {
                // Linear scan instead of a key lookup; a missing key yields the default pair,
                // which the next line detects.
                KeyValuePair<string, StateInfo> device = DeviceStates.FirstOrDefault(entry => entry.Key == deviceID);
                if (!device.Equals(default(KeyValuePair<string, StateInfo>)))
                {
                    if (newCopy)
                    {
                        // Without newCopy the caller gets the stored instance, and mutating it
                        // changes the dictionary entry directly.
                        return new StateInfo(device.Value);
                    }
                    else
                    {
                        return device.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes a device from the device state
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public bool RemoveState(string deviceID)
        {
            if (!string.IsNullOrEmpty(deviceID))
            {
                StateInfo deletedDevice;
                bool removed = DeviceStates.TryRemove(deviceID, out deletedDevice);

                if (removed)
                {
                  lock (_writeLock)
                  {
                    _write = true;
                  }
                }

                // On failure deletedDevice is null, so listeners may get a null state with removed
                // set to false.
                this.StateChangeEvent?.Invoke(this, new StateChange(AutoDiscoverHostStateChangeEventType.Remove, deletedDevice, removed));
                return removed;
            }
            return false;
        }

        /// <summary>
        /// Removes all devices from the device state
        /// </summary>
        /// <returns></returns>
        public bool RemoveAll()
        {
            bool ret = true;

            // ConcurrentDictionary enumeration tolerates removal during the loop; a device removed
            // elsewhere meanwhile makes the result false.
            foreach (var device in DeviceStates)
            {
                if(!RemoveState(device.Key))
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Updates stored state
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="stateInfo"></param>
        /// <returns></returns>
        public bool UpdateState(string deviceID, StateInfo stateInfo)
        {
            StateInfo prevState = GetState(deviceID);

            if (prevState != null)
            {
                // The Update methods below pass the same instance they fetched, so the comparison
                // is reference equality and the swap succeeds unless another thread replaced the
                // entry in between.
                bool updated = DeviceStates.TryUpdate(deviceID, stateInfo, prevState);
                if (updated)
                {
                  lock (_writeLock)
                  {
                    _write = true;
                  }
                }

                this.StateChangeEvent?.Invoke(this, new StateChange(AutoDiscoverHostStateChangeEventType.Update, stateInfo, updated));
                return updated;
            }
            return false;
        }

        /// <summary>
        /// Updates the specified device state
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UpdateDeviceState(string deviceID, AutoDiscoverHostState state)
        {
            StateInfo prevState = GetState(deviceID);

            if (prevState != null)
            {
                // This mutates the stored instance before UpdateState, so the change is visible
                // even if the swap fails.
                prevState.DeviceState = state;
                return UpdateState(deviceID, prevState);
            }
            return false;
        }

        /// <summary>
        /// Updates icron state if the device has an icron
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UpdateIcronState(string deviceID, AutoDiscoverHostState state)
        {
            StateInfo prevState = GetState(deviceID);

            if (prevState != null)
            {
                //If the device has an icron running update the state,
                //otherwise reset the icron state to idle
                prevState.IcronState = prevState.HasIcron ? state : AutoDiscoverHostState.Ready;
                return UpdateState(deviceID, prevState);
            }
            return false;
        }

        /// <summary>
        /// Updates device IP information
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="networkMode"></param>
        /// <param name="ip"></param>
        /// <param name="subnet"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public bool UpdateDeviceIPInformation(string deviceID, NetworkMode networkMode, string ip, string subnet, string gateway)
        {
            StateInfo prevState = GetState(deviceID);

            if (prevState != null)
            {
                prevState.DeviceNetworkMode = networkMode;
                prevState.DeviceIP = ip;
                prevState.DeviceSubnet = subnet;
                prevState.DeviceGateway = gateway;
                return UpdateState(deviceID, prevState);
            }
            return false;
        }

        /// <summary>
        /// Updates icron IP information
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="networkMode"></param>
        /// <param name="ip"></param>
        /// <param name="subnet"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public bool UpdateIcronIPInformation(string deviceID, bool hasIcron, NetworkMode networkMode, string ip, string subnet, string gateway)
        {
            StateInfo prevState = GetState(deviceID);

            if (prevState != null)
            {
                prevState.HasIcron = hasIcron;
                prevState.Icron.Mode = networkMode;
                prevState.Icron.IPAddress = ip;
                prevState.Icron.Subnet = subnet;
                prevState.Icron.Gateway = gateway;
                // Runs before UpdateState because it re-reads the entry through GetState and may
                // set or clear a validation error on the same instance.
                ValidateNetworkMismatch(deviceID);
                return UpdateState(deviceID, prevState);
            }
            return false;
        }


      /// <summary>
      /// Clears the device error
      /// </summary>
      /// <param name="deviceID"></param>
      /// <returns></returns>
      public bool ClearDeviceError(string deviceID)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsDeviceError = false;
          prevState.Error.DeviceErrorMessage = string.Empty;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Sets the device error
      /// </summary>
      /// <param name="deviceID"></param>
      /// <param name="errorMessage"></param>
      /// <returns></returns>
      public bool SetDeviceError(string deviceID, string errorMessage)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsDeviceError = true;
          prevState.Error.DeviceErrorMessage = errorMessage;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Clears device validation error
      /// </summary>
      /// <param name="deviceID"></param>
      /// <returns></returns>
      public bool ClearDeviceValidationError(string deviceID)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsDeviceValidationError = false;
          prevState.Error.DeviceValidationErrorMessage = string.Empty;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Sets the device validation error
      /// </summary>
      /// <param name="deviceID"></param>
      /// <param name="errorMessage"></param>
      /// <returns></returns>
      public bool SetDeviceValidationError(string deviceID, string errorMessage)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsDeviceValidationError = true;
          prevState.Error.DeviceValidationErrorMessage = errorMessage;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Clears the icron validation
      /// </summary>
      /// <param name="deviceID"></param>
      /// <returns></returns>
      public bool ClearIcronValidationError(string deviceID)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsIcronValidationError = false;
          prevState.Error.IcronValidationErrorMessage = string.Empty;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Sets the icron validation error
      /// </summary>
      /// <param name="deviceID"></param>
      /// <param name="errorMessage"></param>
      /// <returns></returns>
      public bool SetIcronValidationError(string deviceID, string errorMessage)
      {
        StateInfo prevState = GetState(deviceID);

        if (prevState != null)
        {
          prevState.Error.IsIcronValidationError = true;
          prevState.Error.IcronValidationErrorMessage = errorMessage;
          return UpdateState(deviceID, prevState);
        }
        return false;
      }

      /// <summary>
      /// Loads the device state
      /// </summary>
      /// <param name="tracer"></param>
      private void Load(ITracer tracer)
        {
            DeviceStates = new ConcurrentDictionary<string, StateInfo>();
            if (File.Exists(WelrolorPath.HostDeviceStateFilePath))
            {
                // An unreadable file falls back to an empty dictionary, so startup continues with
                // no devices.
                Dictionary<string, StateInfo> JSONDeviceStates = FileHandle.ReadConfigFile<Dictionary<string, StateInfo>>(tracer, WelrolorPath.HostDeviceStateFilePath, new Dictionary<string, StateInfo>());

                foreach (KeyValuePair<string, StateInfo> kvp in JSONDeviceStates)
                {
                    //Ensure the device state is set to idle after load since no processes are running.
                    if (_invalidLoadStates.Contains(kvp.Value.DeviceState))
                    {
                        kvp.Value.DeviceState = AutoDiscoverHostState.Ready;
                    }
                    //Ensure the icron device state is set to idle after load since no processes are running.
                    if (_invalidLoadStates.Contains(kvp.Value.IcronState))
                    {
                        kvp.Value.IcronState = AutoDiscoverHostState.Ready;
                    }
                    DeviceStates.TryAdd(kvp.Key, kvp.Value);
                }
            }
        }

        public void ValidateNetworkMismatch(string deviceID)
        {

          //Check if there is a network issue and also make sure this update was not a validation error
          //This check is so it just doesn't give an error when 2 updates are coming at the same time
          StateInfo stateInfo = GetState(deviceID);
          // Flags only DHCP device with static extender; the error check keeps a second concurrent
          // update from setting it again.
          if (stateInfo.DeviceNetworkMode == NetworkMode.DHCP && stateInfo.HasIcron && stateInfo.Icron.Mode == NetworkMode.MANUAL
               && !stateInfo.Error.IsIcronValidationError)
          {
            //Throw error when a network mismatch occurs and the icron is static when the projector is set to DHCP
            SetIcronValidationError(deviceID, NETWORK_MISMATCH_MESSAGE);
            return;
          }

          //If we are back to validation and there was an icron network validation error where the icron was static and the projector dhcp
          //Clear the error and allow the projector to attempt to connect to commstation
          else if ((stateInfo.DeviceNetworkMode == NetworkMode.MANUAL
               || (stateInfo.DeviceNetworkMode == NetworkMode.DHCP && stateInfo.Icron.Mode == NetworkMode.DHCP))
               && stateInfo.Error.IsIcronValidationError && (stateInfo.Error.IcronValidationErrorMessage == NETWORK_MISMATCH_MESSAGE))
          {
            ClearIcronValidationError(deviceID);
          }
        }

        /// <summary>
        /// Timer callback used to decouple state updates from writes to the disk
        /// </summary>
        /// <param name="state"></param>
        private void WriteTimer(Object state)
        {
            try
            {
                Write();
            }
            catch (IOException)
            {
                // _write stays set, so the next cycle retries the write.
            }
            catch (UnauthorizedAccessException)
            {
                // _write stays set, so the next cycle retries the write.
            }
            // A new timer is built per cycle; the previous one-shot instance is dropped without
            // Dispose.
            _writeTimer = new Timer(WriteTimer, null, 30000, Timeout.Infinite);
        }

        /// <summary>
        /// Writes the device state to the file if there are changes
        /// </summary>
        public void Write()
        {
            // Holding the lock keeps flag changes from other threads from being lost between
            // serializing and clearing _write.
            lock (_writeLock)
            {
                if (_write)
                {
                    //Read in existing file to see if there are changes
                    string jsonInMemory = string.Empty;
                    if (File.Exists(WelrolorPath.HostDeviceStateFilePath))
                        jsonInMemory = File.ReadAllText(WelrolorPath.HostDeviceStateFilePath);
                    string content = JsonConvert.SerializeObject(DeviceStates.ToDictionary(k => k.Key, v => v.Value));
                    // Skips the disk write when the file already holds identical JSON, e.g. a
                    // state set back to its old value.
                    if (!string.Equals(jsonInMemory, content))
                        FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.hostdevicestate.config", content);
                    _write = false;
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_writeTimer != null)
                    {
                        // Stops the timer first so a callback cannot race the final Write below;
                        // pending changes are flushed before disposal.
                        _writeTimer.Change(-1, -1);
                        Write();
                        _writeTimer.Dispose();
                        _writeTimer = null;
                    }                   
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
