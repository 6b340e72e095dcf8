using Echo;
using System;
using Echo.Messages;
using System.Threading.Tasks;
using Echo.Messages.GlobalSettings;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Messages.GlobalSettings.Responses;
using Echo.Messages.GlobalSettings.EventArgs;

namespace Echo.Global.Settings.Requestor
{
    /// <summary>
    /// Requestor for global settings. SettingsChangedEvent raises changes, and each setter exists
    /// in both Task and Sync forms.
    /// </summary>
    public interface IRequestor : IDisposable
    {
        /// <summary>
        /// Raised when the global settings change, so holders of earlier GetSettings results know
        /// to fetch again.
        /// </summary>
        event EventHandler<SettingsChangedEventArgs> SettingsChangedEvent;

        /// <summary>
        /// A general method to get the current settings from CONFIG and
        /// according to the settings type passed in retrieve a specific
        /// type of setting or all the current ones at once.
        /// </summary>
        /// <param name="request">The type of requestor to get.</param>
        /// <returns>A config response for you to check and use.</returns>
        Task<GetSettingsResponse> GetSettings(GetSettingsRequest request);
        /// <summary>
        /// Set the active RS232 Serverr
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<SetActiveRS232ServerResponse> SetActiveRS232Server(SetActiveRS232ServerRequest request);

        /// <summary>
        /// Sets the entire JsonApiTcpObject. The user MUST get the settings
        /// first using the <see cref="GetSettings(GetSettingsRequest)" />
        /// </summary>
        /// <param name="request">The request to set the JsonApiTcpObject</param>
        /// <returns>The response indicating success or not.</returns>
        Task<SetJsonApiTcpResponse> SetJsonApiTcp(SetJsonApiTcpRequest request);

        /// <summary>
        /// Set the security level
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<SetSecurityLevelResponse> SetSecurityLevel(SetSecurityLevelRequest request);

        /// <summary>
        /// Set some server properties. The user MUST get the settings
        /// first using the <see cref="GetSettings(GetSettingsRequest)" />.
        /// </summary>
        /// <param name="request">The request to set the SetServerPropertiesObject object.</param>
        /// <returns>The response indicating success or not.</returns>
        Task<SetServerPropertiesResponse> SetServerProperties(SetServerPropertiesRequest request);

        /// <summary>
        /// Toggles the wall fast switching option on and off.
        /// </summary>
        /// <param name="request">The request to enable or disable the wall fast switching option.</param>
        /// <returns>The response indicating success or not.</returns>
        Task<SetWallFastSwitchModeResponse> SetWallFastSwitchMode(SetWallFastSwitchModeRequest request);

        /// <summary>
        /// Sets the XYSwitch TCP object.
        /// </summary>
        /// <param name="request">The request to set the XY Switch object.</param>
        /// <returns>The response indicating success or not.</returns>
        Task<SetXYSwitchTcpResponse> SetXYSwitchTcp(SetXYSwitchTcpRequest request);

        /// <summary>
        /// Get settings synchronously.
        /// </summary>
        /// <param name="request">The type of requestor to get.</param>
        /// <returns>A config response for you to check and use.</returns>
        GetSettingsResponse GetSettingsSync(GetSettingsRequest request);

        /// <summary>
        /// Set the active RS232 Serverr synchronously.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        SetActiveRS232ServerResponse SetActiveRS232ServerSync(SetActiveRS232ServerRequest request);

        /// <summary>
        /// Sets the entire JsonApiTcpObject synchronously. The user MUST get the settings
        /// first using the <see cref="GetSettings(GetSettingsRequest)" />.
        /// </summary>
        /// <param name="request">The request to set the JsonApiTcpObject</param>
        /// <returns>The response indicating success or not.</returns>
        SetJsonApiTcpResponse SetJsonApiTcpSync(SetJsonApiTcpRequest request);

        /// <summary>
        /// Set the security level synchronously.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        SetSecurityLevelResponse SetSecurityLevelSync(SetSecurityLevelRequest request);

        /// <summary>
        /// Sets the server properties synchronously. The user MUST get the settings
        /// first using the <see cref="GetSettings(GetSettingsRequest)" />
        /// </summary>
        /// <param name="request">The request to set the SetServerPropertiesObject object.</param>
        /// <returns>The response indicating success or not.</returns>
        SetServerPropertiesResponse SetServerPropertiesSync(SetServerPropertiesRequest request);

        /// <summary>
        /// Toggles the wall fast switching option on and off synchronously.
        /// </summary>
        /// <param name="request">The request to enable or disable the wall fast switching option.</param>
        /// <returns>The response indicating success or not.</returns>
        SetWallFastSwitchModeResponse SetWallFastSwitchModeSync(SetWallFastSwitchModeRequest request);

        /// <summary>
        /// Sets the XYSwitch TCP object synchronously.
        /// </summary>
        /// <param name="request">The request to set the XY Switch object.</param>
        /// <returns>The response indicating success or not.</returns>
        SetXYSwitchTcpResponse SetXYSwitchTcpSync(SetXYSwitchTcpRequest request);

        /// <summary>
        /// Reload the settings in this object.
        /// </summary>
        void ReloadConfiguration();
    }
}
