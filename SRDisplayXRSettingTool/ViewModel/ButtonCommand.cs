/*
 * Steps the WPF Slider passed as the command parameter up or down by its SmallChange, with the
 * direction fixed at construction, and reports itself as always executable.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace SRDisplayXRSettingTool.ViewModel
{
    public class ButtonCommand : ICommand
    {
        private bool _isPlusAction;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public ButtonCommand(bool flag)
        {
            _isPlusAction = flag;
        }

        public void Execute(object parameter)
        {
            // The parameter must be a Slider, because any other type makes this cast throw.
            Slider s = (Slider)parameter;
            if (_isPlusAction)
            {
                if (s.Value < s.Maximum)
                    s.Value += s.SmallChange;
            }
            else
            {
                if (s.Value > s.Minimum)
                    s.Value -= s.SmallChange;
            }
        }
    }
}
