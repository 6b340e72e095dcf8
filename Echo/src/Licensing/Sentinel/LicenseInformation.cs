using System;
using System.Collections.Generic;
using System.ComponentModel;
using SentinelRMSCore.Structs;

namespace Echo.Licensing.Sentinel
{
    /// <summary>
    /// Stores license information for a specific license in C#.  Mirrors the VLSFeatureInformation structure in the Sentinel RMS SDK.
    /// </summary>
    public class licenseInformation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null) { PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property)); }
        }

        private VLSFeatureInfo _featureInfoStruct;
        private List<clientInformation> _activeClients;
        private VLSlicenseInfo _licenseInfo;
        private bool _errRequest;
        private string _errRequestInfo = "";
        /// <summary>
        /// Marker value the SDK uses in num_licenses for an unlimited licence; the same literal is
        /// repeated in licenseModelSummary.
        /// </summary>
        private int _unlimitedValue = 2097150;
        private licenseInformation() { }
        /// <summary>
        /// The constructor queries the local licence manager at once through a new SDK instance, so
        /// building one costs a server call; failures there are swallowed.
        /// </summary>
        public licenseInformation(VLSFeatureInfo featureInfoStruct)
        {
            _featureInfoStruct = featureInfoStruct;
            getLicenseInfo(0); // index 0
        }

        /// <summary>
        /// Gets the name of a feature.
        /// </summary>
        public string featureName
        {
            get { return _featureInfoStruct.feature_name; }
        }

        /// <summary>
        /// Gets the feature version number
        /// </summary>
        public string featureVersion
        {
            get { return _featureInfoStruct.version; }
        }

        /// <summary>
        /// Gets a flag indicating if the license is stand alone.
        /// </summary>
        public bool isStandAlone => _featureInfoStruct.is_standalone == 1;

        /// <summary>
        /// Gets the expiration date of the license.
        /// </summary>
        public DateTime expirationDate => Utils.ConvertFromUnixTimestamp(_featureInfoStruct.death_day);

        /// <summary>
        /// Gets the total number of licences available for use.
        /// </summary>
        public int totalLicencesAvailable
        {
            get { return _featureInfoStruct.num_licenses; }
        }

        /// <summary>
        /// Gets a flag indicating if the license is unlimited or if the client size in meaningless.
        /// </summary>
        public bool isUnlimited => _featureInfoStruct.num_licenses == _unlimitedValue;

        /// <summary>
        /// Gets the number of licenses that are currently in use non-reserved users.
        /// </summary>
        public int licensesInUse
        {
            // Counts both free-pool and reserved use; for 3 from the pool and 2 reserved this
            // returns 5.
            get { return _featureInfoStruct.lic_from_free_pool + _featureInfoStruct.lic_from_resv; }
            set
            {
                // The setter overwrites only the free-pool part, so reading back gives value plus
                // lic_from_resv.
                _featureInfoStruct.lic_from_free_pool = value;
                OnPropertyChanged("licensesInUse");
                // inUse derives from licensesInUse, so it is raised too for bindings to refresh.
                OnPropertyChanged("inUse");
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the license is local commuter license.  A commuter license when used is first located then sent from the server to client. 
        /// </summary>
        public bool isCommuterLicense => _featureInfoStruct.isCommuter == 1;

        /// <summary>
        /// Gets a flag indicating whether the license is an actual installed local commuter license.  A commuter license when used is first located then sent from the server to client.
        /// </summary>
        public bool isCommutedLicense => _featureInfoStruct.isCommuter == 2;

        /// <summary>
        /// Gets the total number of commuter licenses available.
        /// </summary>
        public int totalLicsCommuter
        {
            get
            {
                // Unlimited licences report the marker value instead of adding key counts, which
                // keeps the sum from meaning anything false.
                return !isUnlimited
                    ? _featureInfoStruct.commuter_keys_left + _featureInfoStruct.commuted_keys
                    : _unlimitedValue;
            }
        }

        /// <summary>
        /// Gets the number of commuter licenses that are available.
        /// </summary>
        public int commuterLicensesLeft
        {
            get { return !isUnlimited ? _featureInfoStruct.commuter_keys_left : _unlimitedValue; }
        }

        /// <summary>
        /// Gets the number of commuter licenses used.
        /// </summary>
        public int commuterInUse
        {
            get { return _featureInfoStruct.commuted_keys; }
        }

        /// <summary>
        /// Gets a flag indicating whether the license is in use.
        /// </summary>
        public bool inUse => licensesInUse > 0;

        /// <summary>
        /// Gets the total license reserved.
        /// </summary>
        public int totalLicReserved
        {
            get { return _featureInfoStruct.total_resv; }
        }

        /// <summary>
        /// Gets the number of reserved licenses in use.
        /// </summary>
        public int totalReservedInUse
        {
            get { return _featureInfoStruct.lic_from_resv; }
        }

        /// <summary>
        /// Gets or Sets the flag to indicate if there are any errors communicating to the Sentinel RMS server.
        /// </summary>
        public bool errorRequesting
        {
            get { return _errRequest; }
            set
            {
                _errRequest = value;
                OnPropertyChanged("errorRequesting");
            }
        }

        /// <summary>
        /// Gets or Sets the flag to indicate if there are any errors from the sentinel server.
        /// </summary>
        public string errorRequestInfo
        {
            get { return _errRequestInfo; }
            set
            {
                _errRequestInfo = value;
                OnPropertyChanged("errorRequestInfo");
            }
        }

        /// <summary>
        /// Gets a list of information about all clients that are using the license.
        /// </summary>
        /// <param name="rmsInstance">A instance of the RMSDKCore class which is used to communicate to the Sentinel RMS server.</param>
        public List<clientInformation> activeClients(SentinelRMSCore.RMSDKCore rmsInstance)
        {
            // Every call goes back to the server and rebuilds the list.
            getClientInfo(rmsInstance);
            return _activeClients;
        }

        /// <summary>
        /// Gets a VLSlicenseInfo structure to provide information about licenses of this particular feature.
        /// </summary>
        /// <param name="rmsInstance">A instance of the RMSDKCore class which is used to communicate to the Sentinel RMS server.</param>
        public VLSlicenseInfo licenseInfo(SentinelRMSCore.RMSDKCore rmsInstance)
        {
            // Refreshes the cached struct from the server on each call before returning it.
            getLicenseInfo(rmsInstance, 0); // index 0
            return _licenseInfo;
        }

        /// <summary>
        /// Gets a hash of the license in the license file.
        /// </summary>
        /// <param name="rmsInstance">A instance of the RMSDKCore class which is used to communicate to the Sentinel RMS server.</param>
        public string licenseHash(SentinelRMSCore.RMSDKCore rmsInstance)
        {
            return licenseInfo(rmsInstance).license_hash;
        }

        /// <summary>
        /// Gets a string containing a human readable summary of the license model and associated attributes and options.
        /// </summary>
        public string licenseModelSummary
        {
            get
            {
                string _licenseModelSummary = "";

                // The trailing ", " separates this from the model part added next, which always
                // follows.
                if (_featureInfoStruct.isRedundant == 1) { _licenseModelSummary += "Redundant, "; } //note the comma and whitespace

                if (_featureInfoStruct.is_standalone == 1)
                {
                    _licenseModelSummary += "Standalone";
                }
                else
                {
                    // Network licences always add a user count, so the summary is never empty past
                    // this point and later separators are always ", ".
                    _licenseModelSummary += "Network, " + (_featureInfoStruct.num_licenses == 2097150 ? "unlimited" : _featureInfoStruct.num_licenses.ToString()) + " users";
                }

                if (_featureInfoStruct.lic_type == 1)
                {//the type is for trial
                    _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + "Trial";

                    string licTrialStatus = "";
                    // Other status values add nothing to the summary.
                    switch (_featureInfoStruct.trial_current_status)
                    {
                        case 0: //Never used yet VLS_TRIAL_UTILIZATION_UNUSED
                            licTrialStatus = "Unused";
                            _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + licTrialStatus;
                            break;
                        case 2: //Used up VLS_TRIAL_UTILIZATION_EXHST
                            licTrialStatus = "Exhausted";
                            _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + licTrialStatus;
                            break;
                    }

                    if (_featureInfoStruct.trial_calendar_period_left > 0)
                    {
                        _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + _featureInfoStruct.trial_calendar_period_left + " days left";
                    }
                    if (_featureInfoStruct.trial_elapsed_period_left > 0)
                    {
                        // Whole hours by integer division; 5400 seconds shows as 1 hour, under
                        // 3600 shows as 0.
                        _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + (_featureInfoStruct.trial_elapsed_period_left / 3600) + " hours left"; //trial_elapsed_period_left in seconds so convert to hours
                    }
                }

                if (_featureInfoStruct.isCommuter == 1)
                {
                    _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + "Commuter";
                }

                // A positive death_day is a real date; -1 marks a perpetual licence; other values
                // add nothing.
                if (_featureInfoStruct.death_day > 0)
                {
                    _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + "Expires " + Utils.ConvertFromUnixTimestamp(_featureInfoStruct.death_day).ToShortDateString();
                }
                else
                {
                    // Note the trailing space after "Perpetual".
                    if (_featureInfoStruct.death_day == -1) { _licenseModelSummary += (_licenseModelSummary.Length > 0 ? ", " : "") + "Perpetual "; }
                }

                return _licenseModelSummary;
            }
        }

        /// <summary>
        /// Gets a string containing the most relevant license expiry information (depending on the license model of the corresponding license). 
        /// </summary>
        public string expires
        {
            get
            {
                string _expires = "";
                // For trials only remaining periods are shown; calendar days come first, so the
                // elapsed part joins with ", and ", e.g. "In 10 days, and 2 hours". Empty if
                // neither is left.
                if (_featureInfoStruct.lic_type == 1)
                {//the type is for trial
                    if (_featureInfoStruct.trial_calendar_period_left > 0)
                    {
                        _expires += (_expires.Length > 0 ? ", " : "In ") + _featureInfoStruct.trial_calendar_period_left + " days";
                    }
                    if (_featureInfoStruct.trial_elapsed_period_left > 0)
                    {
                        _expires += (_expires.Length > 0 ? ", and " : "In ") + (_featureInfoStruct.trial_elapsed_period_left / 3600) + " hours"; //trial_elapsed_period_left in seconds so convert to hours
                    }
                }
                else
                {
                    if (_featureInfoStruct.death_day > 0)
                    {
                        _expires += (_expires.Length > 0 ? ", " : "") + "Expires " + Utils.ConvertFromUnixTimestamp(_featureInfoStruct.death_day).ToShortDateString();
                    }
                    if (_featureInfoStruct.death_day == -1) { _expires += (_expires.Length > 0 ? ", " : "") + "Perpetual "; }
                }
                return _expires;
            }
        }

        ///<summary>loads the list of clients using this license</summary>
        public void getClientInfo(SentinelRMSCore.RMSDKCore rmsInstance)
        {
            VLSClientInfo[] vlsClinetInfo = new VLSClientInfo[0];
            // Error handle 0 makes the SDK report failures as exceptions, which the catch below
            // relies on.
            uint returnCode = rmsInstance.VLSerrorHandle(0);
            try
            {
                returnCode = rmsInstance.VLSsetContactServer("localhost");
                // The result array starts empty so a handled error yields an empty client list
                // rather than null.
                returnCode = rmsInstance.VLSgetClientInfo(featureName, featureVersion, ref vlsClinetInfo);//can be slow
            }
            catch (SentinelRMSCore.RMSException.RMSLicenseCoreException ex)
            {
                // Error code 9 is tolerated and leaves an empty list; any other code is rethrown.
                if (ex.getErrorCode() != 9) { throw ex; }
            }
            _activeClients = new List<clientInformation>();
            foreach (VLSClientInfo vlsClientInfo in vlsClinetInfo)
            {
                _activeClients.Add(new clientInformation(vlsClientInfo));
            }

        }

        private void getLicenseInfo(SentinelRMSCore.RMSDKCore rmsInstance, int index)
        {
            VLSlicenseInfo vlsLicenseInfo;
            vlsLicenseInfo = new VLSlicenseInfo();
            // The SDK needs structSz set to the marshalled size before it fills the struct.
            vlsLicenseInfo.structSz = System.Runtime.InteropServices.Marshal.SizeOf(vlsLicenseInfo);
            try
            {
                uint returnCode = rmsInstance.VLSgetLicenseInfo(featureName, featureVersion, 0, null, 0, index, ref vlsLicenseInfo);
            }
            catch (SentinelRMSCore.RMSException.RMSLicenseCoreException ex)
            {
                // Errors are swallowed, leaving a struct with only structSz set as the cached
                // result.
                ex.getErrorMessage();
            }
            _licenseInfo = vlsLicenseInfo;
        }

        /// <summary>
        /// Used by the constructor, which has no SDK instance, so this one creates and initialises
        /// its own.
        /// </summary>
        private void getLicenseInfo(int index)
        {
            VLSlicenseInfo vlsLicenseInfo;
            vlsLicenseInfo = new VLSlicenseInfo();
            vlsLicenseInfo.structSz = System.Runtime.InteropServices.Marshal.SizeOf(vlsLicenseInfo);

            try
            {
                SentinelRMSCore.RMSDKCore rmsInstance = new SentinelRMSCore.RMSDKCore();
                rmsInstance.VLSerrorHandle(0);
                rmsInstance.VLSinitialize();
                rmsInstance.VLSsetContactServer("localhost");
                uint returnCode = rmsInstance.VLSgetLicenseInfo(featureName, featureVersion, 0, null, 0, index, ref vlsLicenseInfo);
            }
            catch (SentinelRMSCore.RMSException.RMSLicenseCoreException ex)
            {
                ex.getErrorMessage();
            }
            _licenseInfo = vlsLicenseInfo;
        }
    }
}
