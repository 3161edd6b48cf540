using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SRDisplayXRSettingTool;

namespace SRDisplayMultiSettingTool
{
    /// <summary>
    /// The main window. The view model drives it through the Create... panel methods; the
    /// messenger's casts show and hide the busy overlay and rebuild the display panel.
    /// </summary>
    public partial class MainWindow : Window
    {
        private MultiSettingToolMainViewModel _viewModel = new MultiSettingToolMainViewModel();

        /// <summary>
        /// The display last picked in the single display panel; the first one at start.
        /// </summary>
        private int _selectedSingleDisplayIndex;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;

            // Casts also come from background tasks, so each runs on this window's dispatcher.
            SRDisplayMessenger.Instance.ShowOverlay += show => Dispatcher.Invoke(() =>
            {
                Overlay.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            });
            SRDisplayMessenger.Instance.CloseOverlay += () => Dispatcher.Invoke(() =>
            {
                Overlay.Visibility = Visibility.Collapsed;
            });
            SRDisplayMessenger.Instance.RefreshUI += () => Dispatcher.Invoke(RefreshDisplayPanel);
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await _viewModel.LoadedAsync();

            // Fitting reads the display list, so it follows the window's moves only after loading.
            LocationChanged += (s, a) => _viewModel.UpdateScrollBar();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _viewModel.WindowClosing();
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            _viewModel.WindowStateChanged(WindowState);
        }

        private void RefreshDisplayPanel()
        {
            switch (_viewModel.SelectedOutputType)
            {
                case OutputType.SingleDisplay:
                    CreateSingleDisplayModePanel();
                    break;

                case OutputType.MultiDisplay:
                    CreateSRDisplayCustomButtons();
                    break;

                case OutputType.MultiOutput:
                    CreateMultiOutputModePanel();
                    break;
            }
        }

        public void CreateSingleDisplayModePanel()
        {
            DisplayPanel.Children.Clear();
            var devices = _viewModel.ConnectableSingleDisplayDeviceInfos;
            for (int i = 0; i < devices.Length; i++)
            {
                int index = i;
                AddDisplayRadioButton(devices[i], index == _selectedSingleDisplayIndex, () =>
                {
                    _selectedSingleDisplayIndex = index;
                    _viewModel.ChangeSelectedSingleDisplay(index);
                });
            }
        }

        public void CreateSRDisplayCustomButtons()
        {
            DisplayPanel.Children.Clear();
            foreach (var session in _viewModel.MultiSRDisplayDeviceInfoList)
            {
                DisplayPanel.Children.Add(new SRDisplayCustomButton
                {
                    Content = DisplayName(session.info),
                    Command = _viewModel.ClickedSRDisplayCustomButton,
                    CommandParameter = session.sessionIndex
                });
            }
            ChangeSelectedSRDisplayButton(_viewModel.UsedMultiSessionHandleIndex);
        }

        public void CreateMultiOutputModePanel()
        {
            DisplayPanel.Children.Clear();
            var sessions = _viewModel.MultiSRDisplayDeviceInfoList;
            for (int i = 0; i < sessions.Count; i++)
            {
                int index = i;
                AddDisplayRadioButton(sessions[i].info, sessions[i].sessionIndex == _viewModel.UsedMultiSessionHandleIndex, () =>
                {
                    _viewModel.ChangeSelectMultiOutputDisplay(index);
                });
            }
        }

        /// <summary>
        /// Colours the button of the given session; the others keep their style's colour.
        /// </summary>
        public void ChangeSelectedSRDisplayButton(int sessionIndex)
        {
            foreach (var button in DisplayPanel.Children.OfType<SRDisplayCustomButton>())
            {
                if ((int)button.CommandParameter == sessionIndex)
                {
                    button.Background = Brushes.SkyBlue;
                }
                else
                {
                    button.ClearValue(BackgroundProperty);
                }
            }
        }

        /// <summary>
        /// Click, not Checked, switches the display, so rebuilding a panel never switches one.
        /// </summary>
        private void AddDisplayRadioButton(SonyOzDeviceInfo info, bool isChecked, Action clicked)
        {
            var radioButton = new RadioButton { Content = DisplayName(info), IsChecked = isChecked };
            radioButton.Click += (s, e) => clicked();
            DisplayPanel.Children.Add(radioButton);
        }

        private static string DisplayName(SonyOzDeviceInfo info)
        {
            return info.product_id + " " + info.device_serial_number;
        }
    }
}
