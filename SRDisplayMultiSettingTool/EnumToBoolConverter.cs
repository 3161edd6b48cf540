using System;
using System.Globalization;
using System.Windows.Data;

namespace SRDisplayMultiSettingTool
{
    /// <summary>
    /// Checks the radio button whose ConverterParameter names the bound enum value; checking it
    /// sets that value.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString() == (string)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
        }
    }
}
