/*
 * Edits a channel's gain limits. The constructor records whether it got an input or an output
 * channel. For an input, the limits are shown as whole numbers and written back when OK is
 * pressed. Cancel closes without a result.
 */
using DSP.Models;
using System.Windows;
using System.Windows.Controls;
using DSP.Protocol;
using DSP.Common;
using static System.Net.Mime.MediaTypeNames;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_gainLimit.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_gainLimit :DSP.Theme.Controls.Dialogs.ChildWindow
    {
        ChanInput _chanInput;
        ChanOutput _chanOutput;
        /// <summary>
        /// 0 means input and 1 means output; this value selects the branch in InitControl and
        /// Button_Click.
        /// </summary>
        int _chanType;
        public wnd_gainLimit(object chan)
        {
            InitializeComponent();
            if (chan is ChanInput)
            {
                _chanInput = chan as ChanInput;    
                _chanType = 0;
            }
            else if(chan is ChanOutput)
            {
                _chanOutput = chan as ChanOutput;    
                _chanType = 1;
            }
            InitControl();
        }

        private void InitControl()
        {
            switch (_chanType)
            {
                case 0:
                    // The "0" format rounds to a whole number, so 12.6 shows as 13, and saving
                    // without an edit stores 13.
                    tbox_maxgain.Text = _chanInput.MaxGain.ToString("0");
                    tbox_mingain.Text = _chanInput.MinGain.ToString("0");
                    break;
                case 1:
                    break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            switch (_chanType)
            {
                case 0:
                    // Both values are parsed before either is set; on empty or non-numeric text
                    // nothing changes and the dialog stays open.
                    if (!float.TryParse(tbox_maxgain.Text, out float maxGain) || !float.TryParse(tbox_mingain.Text, out float minGain))
                        break;
                    _chanInput.MaxGain = maxGain;
                    _chanInput.MinGain = minGain;
                    // Setting DialogResult closes the dialog and returns true.
                    this.DialogResult = true;
                    break;
                case 1:
                    break;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Closes with DialogResult left unset, so the limits stay unchanged.
            this.Close();
        }
    }
}
