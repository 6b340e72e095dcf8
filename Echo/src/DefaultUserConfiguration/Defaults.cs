using System;
using System.Collections.Generic;
using Echo.Utilities;
using Echo;
using Echo.Gpf;
using Echo.Messages.Config;


namespace Echo.DefaultUserConfiguration
{
    /// <summary>
    /// Holds the built-in account setup; every value is built once in the static constructor (NewServiceUser
    /// builds the service account again on request), and the setters replace it for the whole process.
    /// </summary>
    public static class Defaults
    {
        static Defaults()
        {
            // Group ids come from Guid.NewGuid, so they change every run; only the service user
            // has a fixed id.
            defaultUsers = new UserGroupObject(Guid.NewGuid(), "DefaultUsers", isSystemDefaultUserGroup: true, isSystemDefaultAdminGroup: false);

            defaultAdmins = new UserGroupObject(Guid.NewGuid(), "DefaultAdministrators", isSystemDefaultUserGroup: true, isSystemDefaultAdminGroup: true);

            service = NewServiceUser();
        }

        /// <summary>
        /// The service account as it is built at start: password "service", in the default groups, not locked.
        /// </summary>
        public static UserObject NewServiceUser()
        {
            // A fresh random salt is drawn per call, so the stored hash differs on each run
            // even though the password does not.
            string salt = StringCipher.GetRandomSalt();
            string hash = StringCipher.HashPassword("service", salt);

            UserObject.SaltAndHash saltAndHash = new UserObject.SaltAndHash()
            {
                Salt = salt,
                Hash = hash
            };

            List<UserObject.SaltAndHash> saltAndHashList = new List<UserObject.SaltAndHash>()
            {
                saltAndHash
            };

            // The service account lists both group names, so it only stays in those groups while
            // the group objects keep these names; assigning new groups does not update the list.
            return new UserObject(Constants.serviceUserGUID, "service", saltAndHashList, "user", string.Empty, string.Empty, string.Empty, new List<string> 
            { defaultUsers.Name, defaultAdmins.Name }, new List<UserObject.PasswordRecovery>());
        }

        private static UserGroupObject defaultUsers { get; set; }
        private static UserGroupObject defaultAdmins { get; set; }
        private static UserObject service { get; set; }


        #region Properties
        public static UserGroupObject DefaultUsers
        {
            get
            {
                return defaultUsers;
            }

            set
            {
                defaultUsers = value;
            }
        }

        public static UserGroupObject DefaultAdmins
        {
            get
            {
                return defaultAdmins;
            }

            set
            {
                defaultAdmins = value;
            }
        }

        public static string ServiceUserEncryptedAuthToken(string hostName)
        {
            // Nothing is cached; server options are read again for the given host on every call.
            var serverOptionsHelper = Helper.GetGlobalPasswordAndAuthToken(Utilities.ServerOptionsHelper.Helper.GetServerOptions(hostName));
            return serverOptionsHelper.EncryptedAuthToken;
        }

        public static UserObject ServiceUser
        {
            get
            {
                return service;
            }

            set
            {
                service = value;
            }
        }
        #endregion
    }
}
