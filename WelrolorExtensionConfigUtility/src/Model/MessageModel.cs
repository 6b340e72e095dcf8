/*
 * Holds one numbered text message and raises PropertyChanged when ID or Message is set, so bound
 * views can refresh; ToolTip joins both into one string.
 */
using System.ComponentModel;

namespace WelrolorExtensionConfigUtility.Model
{
    public class MessageModel : INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Fields
        private int _id;
        private string _message;
        #endregion Fields

        #region Properties
        public int ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string ToolTip
        {
            get
            {
                // This is recomputed on each read: ID 3 and Message "Saved" give "3: Saved", and a
                // null message leaves "3: ".
                return _id.ToString() + ": " + _message;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Setters call this on every assignment, even when the value is unchanged; with no
        /// subscribers nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion Methods
    }
}
