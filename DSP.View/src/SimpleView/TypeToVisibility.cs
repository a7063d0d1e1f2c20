/*
 * Binding converter that shows an element only for TCP or UDP communication types and otherwise
 * hides it while keeping its layout space.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using DSP.Models;

namespace DSP.View.SimpleView
{
  public class TypeToVisibility : IValueConverter
  {
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value != null)
      {
        // Any non-null value that is not this pair type makes the unboxing cast throw; null yields
        // null.
        KeyValuePair<Enum_COMType, string> p = (KeyValuePair<Enum_COMType, string>)value;
        if (p.Key == Enum_COMType.TCP || p.Key == Enum_COMType.UDP)
        {
          return Visibility.Visible;
        }
        else
        {
          return Visibility.Hidden;
        }
      }
      else
      {
        return null;
      }
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
