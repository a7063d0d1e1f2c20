/*
 * Lists the two Dante API states, normal and reset.
 */
using SimpleMvvmToolkit;
using System.Windows.Controls;

using ColorPicker;
using System.Windows;
using DSP.Config;

namespace DSP.View.Dante
{
    public enum Enum_DanteAPIStatus
    {
        /// <summary>
        /// First member, so it is the default value, zero.
        /// </summary>
        DANTE_API_NORMAL,
        DANTE_API_RESET
    }
}
