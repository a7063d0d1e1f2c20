/*
 * Shows a ColorPicker in a child dialog that can start from an existing solid brush colour and
 * passes each colour change to subscribers as it happens. OK closes with DialogResult true, and
 * Cancel just closes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ColorPicker;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// Interaction logic for wnd_colorSelector.xaml
    /// </summary>
    public partial class wnd_colorSelector : ChildWindow
    {
        /// <summary>
        /// Raised with a null sender. The new Color travels boxed in NetEventArgs.obj.
        /// </summary>
        public event EventHandler<NetEventArgs> ColorChanged;
        public wnd_colorSelector()
        {
            InitializeComponent();
        }

        public wnd_colorSelector(Brush background)
        {
            InitializeComponent();
            // The cast requires a SolidColorBrush; any other Brush type throws
            // InvalidCastException.
            this.ColorPicker.SelectedColor = ((SolidColorBrush)background).Color;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Passes on each change the picker reports through PreviousColorChanged, carrying its
        /// NewValue.
        /// </summary>
        private void ColorPicker_PreviousColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            if (ColorChanged != null)
            {
                NetEventArgs netEventArgs = new NetEventArgs();
                netEventArgs.obj = e.NewValue;
                ColorChanged(null, netEventArgs);
            }
        }
    }
}
