/*
 * Declares the contract for a configuration client that both issues configuration requests and
 * sends replies and notifications. Request methods mostly take an encrypted auth token plus
 * arguments and return a typed response, either directly or as a Task. Reply methods take a
 * response built elsewhere plus a replyTo and correlationID, so an answer reaches the queue that
 * asked and can be matched to its request. Fanout methods take only a notification object and
 * return a bool. Newer firmware and folder operations take a single request object and come in
 * async and Sync pairs.
 */
using Echo;
using System;
using System.Collections.Generic;
using Echo.Messages;
using Echo.Messages.Config.Responses;
using Echo.Messages.Config;
using Echo.Messages.Config.Fanout;
using System.Threading.Tasks;
using Echo.Messages.Config.Requests;
using Echo.Messages.Enums;

namespace Echo.Configuration
{
    /// <summary>
    /// Extends IDisposable, so whoever creates an instance owns it and must dispose it; a using
    /// block releases it even when a request throws.
    /// </summary>
    public interface IConfigurationRequestor : IDisposable
    {
        /// <summary>
        /// The user form needs the old password, while ChangeUserPasswordAdmin below takes the
        /// target userid instead of it; both return the same response type, so result handling can
        /// be shared.
        /// </summary>
        Echo.Messages.Config.Responses.ChangeUserPasswordResponse ChangeUserPassword(string encryptedAuthToken, string oldPlainTextPassword, string newPlainTextPassword);
        Echo.Messages.Config.Responses.ChangeUserPasswordResponse ChangeUserPasswordAdmin(string encryptedAuthToken, string newPlainTextPassword, string userid);
        /// <summary>
        /// CreateDevice issues the request, and CreateNewDeviceResponse below is the reply side for
        /// the same response type; that reply method returns void, so unlike the bool Send methods
        /// it gives the caller no delivery signal.
        /// </summary>
        Echo.Messages.Config.Responses.CreateDeviceResponse CreateDevice(string encryptedAuthToken, Echo.Messages.DeviceObject device);
        void CreateNewDeviceResponse(Echo.Messages.Config.Responses.CreateDeviceResponse response, string replyTo, string correlationID);
        Echo.Messages.Config.Responses.CreateDisplayArrayResponse CreateDisplayArray(string encryptedAuthToken, Echo.Messages.Config.DisplayArrayConfigurationObject displayArrayConfiguration);
        void CreateNewDisplayArrayResponse(Echo.Messages.Config.Responses.CreateDisplayArrayResponse response, string replyTo, string correlationID);
        Echo.Messages.Config.Responses.CreateLayoutResponse CreateNewLayout(string encryptedAuthToken, Echo.Messages.Config.DisplayArrayLayoutObject layoutConfiguration);
        void CreateNewLayoutResponse(Echo.Messages.Config.Responses.CreateLayoutResponse response, string replyTo, string correlationID);
        /// <summary>
        /// The password is passed in plain text beside the UserObject rather than inside it.
        /// </summary>
        Echo.Messages.Config.Responses.CreateUserResponse CreateUser(string encryptedAuthToken, Echo.Messages.Config.UserObject user, string plainTextPassword);
        Echo.Messages.Config.Responses.CreateUserGroupResponse CreateUserGroup(string encryptedAuthToken, Echo.Messages.Config.UserGroupObject userGroup);
        /// <summary>
        /// The list form deletes several devices in one call; for display arrays and layouts,
        /// single-string overloads follow and return the same response type as their list forms.
        /// </summary>
        Echo.Messages.Config.Responses.DeleteDevicesByIDResponse DeleteDevicesByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.DeleteDisplayArrayByIDResponse DeleteDisplayArrayByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.DeleteDisplayArrayByIDResponse DeleteDisplayArrayByID(string encryptedAuthToken, string id);
        Echo.Messages.Config.Responses.DeleteLayoutsByIDResponse DeleteLayoutsByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.DeleteLayoutsByIDResponse DeleteLayoutsByID(string encryptedAuthToken, string id);
        /// <summary>
        /// User groups and users have only list forms, so a single ID must be wrapped in a
        /// one-element list.
        /// </summary>
        Echo.Messages.Config.Responses.DeleteUserGroupsByIDResponse DeleteUserGroupsByID(string encryptedAuthToken, System.Collections.Generic.List<string> ids);
        Echo.Messages.Config.Responses.DeleteUsersByIDResponse DeleteUsersByID(string encryptedAuthToken, System.Collections.Generic.List<string> ids);
        /// <summary>
        /// DeviceConnected and DeviceConnectedResponse share a response type; the first requests,
        /// the second sends that response to replyTo tagged with correlationID.
        /// </summary>
        Echo.Messages.Config.Responses.DeviceConnectedResponse DeviceConnected(string encryptedAuthToken, Echo.Messages.DeviceObject device);
        void DeviceConnectedResponse(Echo.Messages.Config.Responses.DeviceConnectedResponse response, string replyTo, string correlationID);
        Echo.Messages.Config.Responses.GetAllDevicesResponse GetAllDevices(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetFactoryEDIDListResponse GetFactoryEDIDList(string encryptedAuthToken);
        /// <summary>
        /// Returns GetAllDevicesResponse, the same type as GetAllDevices, so its result can also be
        /// sent back with SendAllDevicesToRequest.
        /// </summary>
        Echo.Messages.Config.Responses.GetAllDevicesResponse GetConnectedDevices(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetAllDevicesNoLicenseResponse GetAllDevicesNoLicense(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetAllDisplayArraysResponse GetAllDisplayArrays(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetAllLayoutsResponse GetAllLayouts(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetDevicesByIDResponse GetDevicesByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.GetDevicesByIDResponse GetDevicesByID(string encryptedAuthToken, string id);
        /// <summary>
        /// Async overloads mirroring the synchronous GetDevicesByID pair above, with the same
        /// response type.
        /// </summary>
        Task<GetDevicesByIDResponse> GetDevicesByIDAsync(string encryptedAuthToken, List<string> id);
        Task<GetDevicesByIDResponse> GetDevicesByIDAsync(string encryptedAuthToken, string id);
        /// <summary>
        /// Indices are uint, so negative values cannot be passed; TargetGroups picks the group, a
        /// parameter the layout counterparts lack.
        /// </summary>
        Task<GetDevicesByIndicesResponse> GetDevicesByIndicesAsync(string encryptedAuthToken, List<uint> indexList, TargetGroups target);
        Echo.Messages.Config.Responses.GetDevicesByIndicesResponse GetDevicesByIndices(string encryptedAuthToken, List<uint> indexList, TargetGroups target);
        /// <summary>
        /// fanout defaults to true. Defaults on interface members are bound at compile time from
        /// the static type, so a call through this interface that omits it passes true even if an
        /// implementation declares another default; the same holds for writeNow on UpdateDevice.
        /// </summary>
        Echo.Messages.Config.Responses.SyncDevicesResponse SyncDevices(string encryptedAuthToken, bool fanout = true);

        /// <summary>
        /// The method name is plural but the response type is GetDisplayArrayByIDResponse;
        /// SendDisplayArraysByIDToRequest sends that type back.
        /// </summary>
        Echo.Messages.Config.Responses.GetDisplayArrayByIDResponse GetDisplayArraysByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.GetDisplayArrayByIDResponse GetDisplayArraysByID(string encryptedAuthToken, string id);
        Echo.Messages.Config.Responses.GetLayoutsByIDResponse GetLayoutsByID(string encryptedAuthToken, System.Collections.Generic.List<string> id);
        Echo.Messages.Config.Responses.GetLayoutsByIDResponse GetLayoutsByID(string encryptedAuthToken, string id);
        /// <summary>
        /// Only a single-ID async overload exists for layouts; a list of IDs must use the
        /// synchronous GetLayoutsByID.
        /// </summary>
        Task<GetLayoutsByIDResponse> GetLayoutsByIDAsync(string encryptedAuthToken, string id);
        Task<GetLayoutsByIndicesResponse> GetLayoutsByIndicesAsync(string encryptedAuthToken, List<uint> indexList);
        Echo.Messages.Config.Responses.GetLayoutsByIndicesResponse GetLayoutsByIndices(string encryptedAuthToken, List<uint> indexList);
        Echo.Messages.Config.Responses.GetAllUserGroupsResponse GetAllUserGroups(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetAllUsersResponse GetAllUsers(string encryptedAuthToken);
        Echo.Messages.Config.Responses.GetUserGroupsByIDResponse GetUserGroupsByID(string encryptedAuthToken, System.Collections.Generic.List<string> ids);
        Echo.Messages.Config.Responses.GetUserGroupsByNameResponse GetUserGroupsByName(string encryptedAuthToken, System.Collections.Generic.List<string> names);
        Echo.Messages.Config.Responses.GetUsersByIDResponse GetUsersByID(string encryptedAuthToken, System.Collections.Generic.List<string> ids);
        Echo.Messages.Config.Responses.GetUsersByUserIDResponse GetUsersByUserID(string encryptedAuthToken, System.Collections.Generic.List<string> ids);
        /// <summary>
        /// Several device IDs are passed in one call, together with the token.
        /// </summary>
        Echo.Messages.Config.Responses.HasAccessToResponse HasAccessTo(string encryptedAuthToken, System.Collections.Generic.List<string> deviceIDs);
        Echo.Messages.Config.Responses.IsAdminResponse IsAdmin(string encryptedAuthToken);
        Echo.Messages.Config.Responses.ResetServiceAccountResponse ResetServiceAccount(string encryptedAuthToken);
        /// <summary>
        /// Send methods come in pairs: one taking only the response, and a ToRequest form adding
        /// replyTo and correlationID for a reply addressed to one requester.
        /// </summary>
        bool SendAllDevices(Echo.Messages.Config.Responses.GetAllDevicesResponse response);
        bool SendAllDevicesNoLicense(Echo.Messages.Config.Responses.GetAllDevicesNoLicenseResponse response);
        bool SendAllDevicesToRequest(Echo.Messages.Config.Responses.GetAllDevicesResponse response, string replyTo, string correlationID);
        bool SendFactoryEDIDListToRequest(Echo.Messages.Config.Responses.GetFactoryEDIDListResponse response, string replyTo, string correlationID);
        bool SendAllDevicesNoLicenseToRequest(Echo.Messages.Config.Responses.GetAllDevicesNoLicenseResponse response, string replyTo, string correlationID);
        bool SendAllDisplayArrays(Echo.Messages.Config.Responses.GetAllDisplayArraysResponse response);
        bool SendAllDisplayArraysToRequest(Echo.Messages.Config.Responses.GetAllDisplayArraysResponse response, string replyTo, string correlationID);
        bool SendAllLayouts(Echo.Messages.Config.Responses.GetAllLayoutsResponse response);
        bool SendAllLayoutsToRequest(Echo.Messages.Config.Responses.GetAllLayoutsResponse response, string replyTo, string correlationID);
        /// <summary>
        /// These reply senders return void, unlike the bool Send methods around them, so callers
        /// get no success flag.
        /// </summary>
        void SendDeleteDevicesByIDResponse(Echo.Messages.Config.Responses.DeleteDevicesByIDResponse response, string replyTo, string correlationID);
        void SendDeleteDisplayArraysByIDResponse(Echo.Messages.Config.Responses.DeleteDisplayArrayByIDResponse response, string replyTo, string correlationID);
        void SendDeleteLayoutsByIDResponse(Echo.Messages.Config.Responses.DeleteLayoutsByIDResponse response, string replyTo, string correlationID);
        void SendSetFactoryEDIDResponse(Echo.Messages.Config.Responses.SetFactoryEDIDResponse response, string replyTo, string correlationID);
        /// <summary>
        /// Fanout senders take only the notification object, with no replyTo or correlationID, so
        /// they are not bound to any request; the bool reports the send result.
        /// </summary>
        bool SendDeviceAddedFanout(Echo.Messages.Config.Fanout.DeviceAdded response);
        bool SendDeviceDeletedFanout(Echo.Messages.Config.Fanout.DeviceDeleted response);
        bool SendDevicesByIDToRequest(Echo.Messages.Config.Responses.GetDevicesByIDResponse response, string replyTo, string correlationID);
        bool SendDevicesByIndicesToRequest(Echo.Messages.Config.Responses.GetDevicesByIndicesResponse response, string replyTo, string correlationID);
        bool SendSyncDevicesToRequest(Echo.Messages.Config.Responses.SyncDevicesResponse response, string replyTo, string correlationID);
        bool SendDeviceTotalUpdatedDetailsFanout(Echo.Messages.Config.Fanout.DeviceTotalUpdatedDetails response);
        bool SendDeviceUpdatedFanout(Echo.Messages.Config.Fanout.DeviceUpdated response);
        bool SendIcronUpdatedFanout(Echo.Messages.Config.Fanout.IcronUpdated response);
        bool SendDisplayArrayAddedFanout(Echo.Messages.Config.Fanout.DisplayArrayAdded response);
        bool SendDisplayArrayLayoutUpdatedWithDataFanout(Echo.Messages.Config.Fanout.DisplayArrayLayoutUpdatedWithData response);
        bool SendDisplayArraysByIDToRequest(Echo.Messages.Config.Responses.GetDisplayArrayByIDResponse response, string replyTo, string correlationID);
        bool SendDisplayDeletedFanout(Echo.Messages.Config.Fanout.DisplayArrayDeleted response);
        bool SendDisplayUpdatedFanout(Echo.Messages.Config.Fanout.DisplayArrayUpdated response);
        bool SendLayoutAddedFanout(Echo.Messages.Config.Fanout.LayoutAdded response);
        bool SendLayoutDeletedFanout(Echo.Messages.Config.Fanout.LayoutDeleted response);
        bool SendLayoutsByIDToRequest(Echo.Messages.Config.Responses.GetLayoutsByIDResponse response, string replyTo, string correlationID);
        bool SendLayoutsByIndicesToRequest(Echo.Messages.Config.Responses.GetLayoutsByIndicesResponse response, string replyTo, string correlationID);
        bool SendLayoutUpdatedFanout(Echo.Messages.Config.Fanout.LayoutUpdated response);
        void SendUpdateDeviceResponse(Echo.Messages.Config.Responses.UpdateDeviceResponse response, string replyTo, string correlationID);
        void SendUpdateIcronResponse(Echo.Messages.Config.Responses.UpdateIcronResponse response, string replyTo, string correlationID);
        void SendUpdateDisplayArrayResponse(Echo.Messages.Config.Responses.UpdateDisplayArrayResponse response, string replyTo, string correlationID);
        void SendUpdateLayoutResponse(Echo.Messages.Config.Responses.UpdateLayoutResponse response, string replyTo, string correlationID);
        bool SendUserAddedFanout(Echo.Messages.Config.Fanout.UserAdded response);
        bool SendUserDeletedFanout(Echo.Messages.Config.Fanout.UserDeleted response);
        bool SendUserGroupAddedFanout(Echo.Messages.Config.Fanout.UserGroupAdded response);
        bool SendUserGroupDeletedFanout(Echo.Messages.Config.Fanout.UserGroupDeleted response);
        /// <summary>
        /// OutResponse is unconstrained, so any type, value types included, can be passed; nothing
        /// at compile time ties it to a user group response.
        /// </summary>
        bool SendUserGroupRequestResponse<OutResponse>(OutResponse response, string replyTo, string correlationID);
        bool SendUserGroupUpdatedFanout(Echo.Messages.Config.Fanout.UserGroupUpdated response);
        bool SendUserLockoutFanout(Echo.Messages.Config.Fanout.UserLockout response);
        bool SendUserLoginFanout(Echo.Messages.Config.Fanout.UserLogin response);
        /// <summary>
        /// Same generic shape as the user group sender; the type argument is inferred from the
        /// response passed in.
        /// </summary>
        bool SendUserRequestResponse<OutResponse>(OutResponse response, string replyTo, string correlationID);
        bool SendUserUpdatedFanout(Echo.Messages.Config.Fanout.UserUpdated response);
        Echo.Messages.Config.Responses.SetLastLayoutOnDisplayArrayResponse SetLastLayoutOnDisplayArray(string encryptedAuthToken, System.Guid displayArrayID, Echo.Messages.Config.DisplayArrayLayoutObject layout);
        Task<SetLastLayoutOnDisplayArrayResponse> SetLastLayoutOnDisplayArrayAsync(string encryptedAuthToken, System.Guid displayArrayID, DisplayArrayLayoutObject layout);
        void SetLastLayoutOnDisplayArrayResponse(Echo.Messages.Config.Responses.SetLastLayoutOnDisplayArrayResponse response, string replyTo, string correlationID);
        /// <summary>
        /// Takes a list of PasswordRecovery entries nested in UserObject, so all answers are set in
        /// one call.
        /// </summary>
        Echo.Messages.Config.Responses.SetUserAnswersResponse SetUserAnswers(string encryptedAuthToken, System.Collections.Generic.List<Echo.Messages.Config.UserObject.PasswordRecovery> questions);
        /// <summary>
        /// writeNow defaults to false; the sender string is passed beside the device.
        /// </summary>
        Echo.Messages.Config.Responses.UpdateDeviceResponse UpdateDevice(string encryptedAuthToken, string sender, Echo.Messages.DeviceObject device, bool writeNow = false);
        Echo.Messages.Config.Responses.UpdateDisplayArrayResponse UpdateDisplayArray(string encryptedAuthToken, Echo.Messages.Config.DisplayArrayConfigurationObject displayArray);
        /// <summary>
        /// Returns a Task despite lacking an Async suffix, so callers must await it to get the
        /// response or see its exceptions.
        /// </summary>
        Task<UpdateIcronResponse> UpdateIcron(string encryptedAuthToken, string deviceID, IcronObject icron);
        Echo.Messages.Config.Responses.UpdateLayoutResponse UpdateLayout(string encryptedAuthToken, Echo.Messages.Config.DisplayArrayLayoutObject layout);
        Echo.Messages.Config.Responses.UpdateUserResponse UpdateUser(string encryptedAuthToken, Echo.Messages.Config.UserObject user);
        Echo.Messages.Config.Responses.UpdateUserGroupResponse UpdateUserGroup(string encryptedAuthToken, Echo.Messages.Config.UserGroupObject userGroup);
        /// <summary>
        /// Takes a userID instead of an encrypted auth token, as does ValidateUser below, so
        /// neither call needs a token.
        /// </summary>
        Echo.Messages.Config.Responses.ValidateQuestionsResponse ValidateQuestions(string userID, System.Collections.Generic.List<Echo.Messages.Config.UserObject.PasswordRecovery> questions);
        Echo.Messages.Config.Responses.ValidateUserResponse ValidateUser(string userID, string plainTextPassword);
        /// <summary>
        /// Sets a factory EDID on one device from the vic string; its reply is sent with
        /// SendSetFactoryEDIDResponse.
        /// </summary>
        Echo.Messages.Config.Responses.SetFactoryEDIDResponse SetFactoryEDID(string encryptedAuthToken, string deviceID, string vic);

        // system firmware
        Task<GetSystemFirmwareResponse> GetSystemFirmware(GetSystemFirmwareRequest request);
        /// <summary>
        /// Each firmware call has an async and a Sync form taking the same request object and
        /// returning the same response type.
        /// </summary>
        Task<PrepareSystemFirmwareResponse> PrepareSystemFirmware(PrepareSystemFirmwareRequest request);
        GetSystemFirmwareResponse GetSystemFirmwareSync(GetSystemFirmwareRequest request);
        PrepareSystemFirmwareResponse PrepareSystemFirmwareSync(PrepareSystemFirmwareRequest request);

        // folders
        Task<FolderGetAllResponse> GetAllFolders(FolderGetAllRequest request);
        /// <summary>
        /// Folder operations take one request object and no separate encryptedAuthToken parameter,
        /// unlike the older methods above.
        /// </summary>
        Task<FolderAddResponse> AddFolder(FolderAddRequest request);
        Task<FolderDeleteResponse> DeleteFolder(FolderDeleteRequest request);
        Task<FolderUpdateResponse> UpdateFolder(FolderUpdateRequest request);
        Task<SetDeviceFolderResponse> SetDeviceFolder(SetDeviceFolderRequest request);
        /// <summary>
        /// Ordering and folder placement are set separately for devices and layouts, each with its
        /// own request and response types.
        /// </summary>
        Task<SetDeviceOrderResponse> SetDeviceOrder(SetDeviceOrderRequest request);
        Task<SetLayoutFolderResponse> SetLayoutFolder(SetLayoutFolderRequest request);
        Task<SetLayoutOrderResponse> SetLayoutOrder(SetLayoutOrderRequest request);
        Task<SortEntityResponse> SortEntity(SortEntityRequest request);
        /// <summary>
        /// Sync counterparts of the folder tasks above, with matching request and response types.
        /// </summary>
        FolderGetAllResponse GetAllFoldersSync(FolderGetAllRequest request);
        FolderAddResponse AddFolderSync(FolderAddRequest request);
        FolderDeleteResponse DeleteFolderSync(FolderDeleteRequest request);
        FolderUpdateResponse UpdateFolderSync(FolderUpdateRequest request);
        SetDeviceFolderResponse SetDeviceFolderSync(SetDeviceFolderRequest request);
        SetDeviceOrderResponse SetDeviceOrderSync(SetDeviceOrderRequest request);
        SetLayoutFolderResponse SetLayoutFolderSync(SetLayoutFolderRequest request);
        SetLayoutOrderResponse SetLayoutOrderSync(SetLayoutOrderRequest request);
        SortEntityResponse SortEntitySync(SortEntityRequest request);
        /// <summary>
        /// Folder fanout senders take only the notification and return a bool.
        /// </summary>
        bool SendAddFolderFanout(FolderAdded folderAdded);
        bool SendDeleteFolderFanout(FolderDeleted folderDeleted);
        bool SendUpdateFolderFanout(FolderUpdated folderUpdated);
        /// <summary>
        /// These senders lack the Fanout suffix but have the same shape as the fanout methods
        /// above: one notification in, a bool out.
        /// </summary>
        bool SendLayoutFolderSet(LayoutFolderSet layoutFolderSet);
        bool SendLayoutOrderSet(LayoutOrderSet layoutOrderSet);
        bool SendTransmitterFolderSet(TransmitterFolderSet transmitterFolderSet);
        bool SendTransmitterOrderSet(TransmitterOrderSet transmitterOrderSet);
    }
}
