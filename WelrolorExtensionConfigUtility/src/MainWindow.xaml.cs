using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Responses;
using EdidHelperLibrary;
using Microsoft.Win32;
using WelrolorExtensionConfigUtility.Model;
using WelrolorExtensionConfigUtility.Service;

namespace WelrolorExtensionConfigUtility
{
    /// <summary>
    /// The program's one window: pick a local adapter, connect to the control server at its address,
    /// list the devices and change the selected device's button action, video input, HDCP, HDCP 2.2
    /// and EDID. Every outcome goes to the message list.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly DataService _dataService = new DataService();
        private WelrolorInteraction _interaction;
        private List<DeviceModel> _devices = new List<DeviceModel>();

        public MainWindow()
        {
            InitializeComponent();
            cbAdapters.ItemsSource = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => new NetworkAdapterModel { Description = n.Description, NetworkInterfaceType = n.NetworkInterfaceType.ToString(), IP = a.Address.ToString() }))
                .ToList();
            cbAdapters.SelectedIndex = 0;
            cbButton.ItemsSource = Enum.GetValues(typeof(ButtonAction));
            cbVideoInput.ItemsSource = Enum.GetValues(typeof(DeviceModel.VideoInputEnum));
            lbMessages.ItemsSource = _dataService.GetMessages();
            Closed += (s, e) => _interaction?.Dispose();
        }

        private DeviceModel SelectedDevice => dgDevices.SelectedIndex >= 0 && dgDevices.SelectedIndex < _devices.Count ? _devices[dgDevices.SelectedIndex] : null;

        private static DeviceModel ToDeviceModel(DeviceObject d)
        {
            List<int> buttonActions = new[] { d.ButtonLeft, d.ButtonRight }.Where(b => b?.Action != null).Select(b => b.Action.Value).ToList();
            return new DeviceModel(d.DeviceID, d.NetworkInterface?.IP?.IPAddress, d.Identity?.FirmwareVersion,
                d.IsTransmitter ? EntityTypeEnum.Transmitter : d.IsReceiver ? EntityTypeEnum.Receiver : EntityTypeEnum.None,
                (d.ButtonLeft?.Action?.Value ?? 0) != (int)ButtonAction.NONE, (DeviceModel.VideoInputEnum)(d.ConnectorOptions?.Value ?? 0),
                d.EDIDString, buttonActions, d.HDMIDecoder?.HdcpSupportEnable ?? false, d.HDMIDecoder?.Hdcp22SupportDisable ?? false);
        }

        private void AddMessage(string message)
        {
            _dataService.AddMessage(message);
            lbMessages.Items.Refresh();
            lbMessages.ScrollIntoView(lbMessages.Items[lbMessages.Items.Count - 1]);
        }

        private void ShowError(string title, string message)
        {
            AddMessage(title + ": " + message);
            new CustomMessageBox(title, message, this, CustomMessageBox.CustomMessageBoxStyle.OK).ShowDialog();
        }

        private async void cmdConnect_Click(object sender, RoutedEventArgs e)
        {
            var adapter = cbAdapters.SelectedItem as NetworkAdapterModel;
            if (adapter == null)
                return;
            _interaction?.Dispose();
            _interaction = null;
            try
            {
                _interaction = new WelrolorInteraction(adapter.IP);
                AddMessage("Connected to " + adapter.IP);
                await RefreshDevices();
            }
            catch (Exception ex)
            {
                ShowError("Connect", ex.Message);
            }
        }

        private async Task RefreshDevices()
        {
            DeviceOrDeviceGroupInformationResponse response = await _interaction.GetDevices();
            if (!response.IsSuccess)
            {
                AddMessage("Get devices: " + response.Status + " " + response.ErrorMessage);
                return;
            }
            int selected = dgDevices.SelectedIndex;
            _devices = response.ResponseResult.Devices.Select(ToDeviceModel).ToList();
            dgDevices.ItemsSource = _devices.Select(d => new
            {
                d.DeviceID, d.IP, d.Firmware, d.EntityType, d.Button0Enabled,
                Buttons = string.Join(", ", d.ButtonActionList.Select(v => (ButtonAction)v)),
                d.VideoInput, d.EDID, d.HDCPEnabled, d.HDCP22Disabled
            }).ToList();
            dgDevices.SelectedIndex = selected < _devices.Count ? selected : -1;
            AddMessage(_devices.Count + " devices");
        }

        private void dgDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DeviceModel device = SelectedDevice;
            wpEdit.IsEnabled = device != null;
            if (device == null)
                return;
            cbButton.SelectedItem = (ButtonAction)(device.ButtonActionList.Count > 0 ? device.ButtonActionList[0] : 0);
            cbVideoInput.SelectedItem = device.VideoInput;
            chkHdcp.IsChecked = device.HDCPEnabled;
            chkHdcp22Disabled.IsChecked = device.HDCP22Disabled;
            txtEdid.Text = device.EDID;
        }

        /// <summary>
        /// Sends one change for the selected device, reports the outcome and reads the devices again.
        /// </summary>
        private async void Apply(string what, Func<string, Task<Response>> change)
        {
            DeviceModel device = SelectedDevice;
            if (device == null || _interaction == null)
                return;
            try
            {
                Response response = await change(device.DeviceID);
                AddMessage(string.Format("{0} {1}: {2} {3}", device.DeviceID, what, response.Status, response.ErrorMessage));
                await RefreshDevices();
            }
            catch (Exception ex)
            {
                ShowError(what, ex.Message);
            }
        }

        private void cmdButton_Click(object sender, RoutedEventArgs e) =>
            Apply("button action", id => _interaction.EnableButton(id, (int)(ButtonAction)cbButton.SelectedItem));

        private void cmdVideoInput_Click(object sender, RoutedEventArgs e) =>
            Apply("video input", id => _interaction.SetVideoInput(id, (int)(DeviceModel.VideoInputEnum)cbVideoInput.SelectedItem));

        private void cmdHdcp_Click(object sender, RoutedEventArgs e) =>
            Apply("HDCP", id => _interaction.EnableHDCP(id, chkHdcp.IsChecked == true));

        private void cmdHdcp22_Click(object sender, RoutedEventArgs e) =>
            Apply("HDCP 2.2", id => _interaction.DisableDHCP22(id, chkHdcp22Disabled.IsChecked == true));

        private void cmdEdid_Click(object sender, RoutedEventArgs e)
        {
            DeviceModel device = SelectedDevice;
            if (device != null && new CustomMessageBox("EDID", "Send this EDID to " + device.DeviceID + "?", this, CustomMessageBox.CustomMessageBoxStyle.Yes_No).ShowDialog() == true)
                Apply("EDID", id => _interaction.SetEdid(id, txtEdid.Text.Trim()));
        }

        private void cmdLoadEdid_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "EDID files (*.bin;*.dat;*.txt;*.hex)|*.bin;*.dat;*.txt;*.hex|All files (*.*)|*.*" };
            if (dialog.ShowDialog(this) != true)
                return;
            try
            {
                string edid;
                using (FileStream stream = File.OpenRead(dialog.FileName))
                    edid = EdidFileHelper.ReadToHexString(stream);
                if (edid == null)
                    ShowError("EDID", "Not an EDID file: " + dialog.FileName);
                else
                    txtEdid.Text = edid;
            }
            catch (Exception ex)
            {
                ShowError("EDID", ex.Message);
            }
        }

        private void lbMessages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbMessages.SelectedItem is MessageModel message)
            {
                _dataService.DeleteMessage(message.ID);
                lbMessages.Items.Refresh();
            }
        }
    }
}
