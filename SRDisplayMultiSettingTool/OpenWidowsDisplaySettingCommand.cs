/*
 * Command that opens the Windows display settings page by starting the Control Panel executable;
 * it always reports itself as executable.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace SRDisplayMultiSettingTool
{
    public class OpenWidowsDisplaySettingCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Process.Start("control", "/name Microsoft.Display");
        }
    }
}
