/*
 * Switches the active display session when a button passes a new index. It shows an overlay, hides
 * the old session's camera window, stores the index and restyles the buttons on the UI thread.
 * Then, on a background task, it broadcasts the change, shows the new session's camera window,
 * refreshes the UI and reads the display version, and finally closes the overlay.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SRDisplayXRSettingTool;

namespace SRDisplayMultiSettingTool
{
    public class SRDisplayCustomButtonCommand : ICommand
    {
        public event System.EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            MainWindow mainWindow = (MainWindow)Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow);
            MultiSettingToolMainViewModel ViewModel = (MultiSettingToolMainViewModel)mainWindow.DataContext;

            // Index 파라미터를 int로 변환
            int index = (int)parameter;
            // Reselecting the current index does nothing, so no overlay or camera restart happens.
            if (index != ViewModel.UsedMultiSessionHandleIndex)
            {
                SRDisplayMessenger.Instance.CastShowOverlay(true);

                // 우선 기존의 카메라 View를 종료시킨다.
                SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(false, ViewModel.UsedMultiSessionHandleIndex);

                // 바뀐 값을 할당하고.
                ViewModel.UsedMultiSessionHandleIndex = index;

                // UI를 바꿔주고 버튼컬러도 바꿔주고.
                mainWindow.ChangeSelectedSRDisplayButton(ViewModel.UsedMultiSessionHandleIndex);

                await Task.Run(() =>
                {
                    // 해당되는 디스플레이의 정보를 바꾸고
                    SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(ViewModel.UsedMultiSessionHandleIndex);

                    SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(true, ViewModel.UsedMultiSessionHandleIndex);

                    // 새로 바뀐 디스플레이 정보를 불러와 세팅한다.
                    SRDisplayMessenger.Instance.CastRefreshUI();

                    ViewModel.UpdateDisplayVersion();
                });

                // This runs after the awaited task, back on the UI thread, so the overlay closes
                // only when the switch has finished.
                SRDisplayMessenger.Instance.CastCloseOverlay();
            }
        }

    }
}
