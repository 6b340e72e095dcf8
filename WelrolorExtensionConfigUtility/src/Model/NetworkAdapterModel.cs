/*
 * Describes one network adapter by its description, interface type and IP address, all held as
 * strings. It raises PropertyChanged whenever one of them is set, and DisplayValue joins the three
 * into one line for display.
 */
using System.ComponentModel;

namespace WelrolorExtensionConfigUtility.Model
{
    public class NetworkAdapterModel : INotifyPropertyChanged
    {
        #region Constructors/Destructors

        /// <summary>
        /// Fields start empty rather than null, so the getters return empty strings until set and
        /// DisplayValue then reads " -  - ".
        /// </summary>
        public NetworkAdapterModel()
        {
            this._description = string.Empty;
            this._networkInterfaceType = string.Empty;
            this._ip = string.Empty;
        }
        #endregion Constructors/Destructors

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Fields
        private string _description;
        private string _networkInterfaceType;
        private string _ip;
        #endregion Fields

        #region Properties
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }
        public string NetworkInterfaceType
        {
            get { return _networkInterfaceType; }
            set
            {
                _networkInterfaceType = value;
                OnPropertyChanged("NetworkInterfaceType");
            }
        }
        public string IP
        {
            get { return _ip; }
            set
            {
                _ip = value;
                OnPropertyChanged("IP");
            }
        }
        /// <summary>
        /// The order is description, then IP, then interface type, separated by " - ". It is
        /// recomputed on each read.
        /// </summary>
        public string DisplayValue { get { return string.Format("{0} - {1} - {2}", Description, IP, NetworkInterfaceType); }}
        #endregion Properties

        #region Methods

        /// <summary>
        /// The property name is passed as a literal, so renaming a property also needs the matching
        /// string here changed.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion Methods
    }
}
