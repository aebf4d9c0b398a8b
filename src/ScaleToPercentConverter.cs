/*
 * Converts a scale factor to a percentage for binding and back: 1.257 becomes 125, truncated by
 * the int cast, and 125 returns as 1.25.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace ArmyProject
{
    public class ScaleToPercentConverter : IValueConverter 
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)(int)((double)value * 100);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value / 100;
        }
    }
}
