/*
 * A borderless dialog that shows a title, a message and one or two buttons, and reports which
 * button closed it through DialogResult. Both constructors center it on its owner, or on the
 * screen when there is none, and apply a button style; the second leaves the texts empty for
 * SetCustomMessageBox to fill later.
 */
using System.Windows;
using System.Windows.Input;



namespace WelrolorExtensionConfigUtility
{
    public partial class CustomMessageBox : Window
    {
        // Constructor
        public CustomMessageBox( string title, string message, Window owner, CustomMessageBoxStyle customMessageBoxStyle )
        {
            InitializeComponent();

            Owner = owner;
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            // The exclamation mark appears only when there is a title; null or "" gives no mark.
            tbExclamation.Text = string.IsNullOrEmpty( title ) ? string.Empty : "!";
            tbTitle.Text = title;
            tbMessage.Text = message;

            switch ( customMessageBoxStyle )
            {
                case CustomMessageBoxStyle.OK:
                    // OK collapses the cancel button's grid column to zero width so one button
                    // shows; OK_Cancel matches no case and keeps the XAML layout and labels.
                    cdCancel.Width = ( GridLength )new GridLengthConverter().ConvertFrom( "0" );
                    break;

                case CustomMessageBoxStyle.Yes_No:
                    cmdOK.Content = "Yes";
                    cmdCancel.Content = "No";
                    break;
            }
        }

        // Constructor
        public CustomMessageBox( Window owner, CustomMessageBoxStyle customMessageBoxStyle )
        {
            InitializeComponent();

            Owner = owner;
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            tbExclamation.Text = string.Empty;
            tbTitle.Text = string.Empty;
            tbMessage.Text = string.Empty;

            switch ( customMessageBoxStyle )
            {
                case CustomMessageBoxStyle.OK:
                    cdCancel.Width = ( GridLength )new GridLengthConverter().ConvertFrom( "0" );
                    break;

                case CustomMessageBoxStyle.Yes_No:
                    cmdOK.Content = "Yes";
                    cmdCancel.Content = "No";
                    break;
            }
        }

        /// <summary>
        /// Changes only what the given style needs, so a column hidden or labels changed by an
        /// earlier call stay as they are.
        /// </summary>
        public void SetCustomMessageBox( string title, string message, CustomMessageBoxStyle customMessageBoxStyle )
        {
            tbExclamation.Text = string.IsNullOrEmpty( title ) ? string.Empty : "!";
            tbTitle.Text = title;
            tbMessage.Text = message;

            switch ( customMessageBoxStyle )
            {
                case CustomMessageBoxStyle.OK:
                    cdCancel.Width = ( GridLength )new GridLengthConverter().ConvertFrom( "0" );
                    break;

                case CustomMessageBoxStyle.Yes_No:
                    cmdOK.Content = "Yes";
                    cmdCancel.Content = "No";
                    break;
            }
        }

        void cmdOK_Click( object sender, RoutedEventArgs e )
        {
            // DialogResult becomes the return value of ShowDialog, true for OK or Yes; setting it
            // needs the box to have been opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        void cmdCancel_Click( object sender, RoutedEventArgs e )
        {
            DialogResult = false;
            Close();
        }

        private void dpTitle_MouseDown( object sender, MouseButtonEventArgs e )
        {
            // DragMove works only while the left button is down, so the check keeps other buttons
            // from calling it.
            if ( e.LeftButton == MouseButtonState.Pressed )
            {
                DragMove();
            }
        }

        public enum CustomMessageBoxStyle
        {
            OK,
            OK_Cancel,
            Yes_No
        }
    }
}
