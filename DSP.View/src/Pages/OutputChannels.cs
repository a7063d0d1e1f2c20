/*
 * Shows sixteen output-channel radio buttons for the current device, looked up by its IP in shared
 * dictionaries. Clicking a button stores its Tag as the current output channel index, and loading
 * the page checks the button at that index. After load, and on each TopParamSetted event, button
 * visibility is recomputed on the UI dispatcher so that only the first TOTALOUTPUTNUM buttons
 * show. The list is filled after InitializeComponent because the named buttons exist only from
 * then on.
 */
namespace DSP.View.Pages
{
    using System;
    using System.Collections.Generic;
    using DSP.Config;
    using DSP.Models;
    using DSP.Protocol;
    using System.Windows;
    using System.Windows.Controls;
    public partial class OutputChannels : Page
    {
        /// <summary>
        /// Holds rBtn_1 to rBtn_16 in order, so list position 0 is rBtn_1 and the channel index can
        /// be used directly as a list index.
        /// </summary>
        private List<RadioButton> allOutputChannels;
        public OutputChannels()
        {
            this.allOutputChannels = new List<RadioButton>();
            this.InitializeComponent();
            this.InitRadioBtnList();
            this.ObserveSelectedOutputChannelChanged();
        }
        private void ObserveSelectedOutputChannelChanged()
        {
            // Removing the same handler first keeps this page from being subscribed twice.
            HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].TopParamSetted -= new EventHandler<NetEventArgs>(this.ParamManager_TopParamSetted);
            HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].TopParamSetted += new EventHandler<NetEventArgs>(this.ParamManager_TopParamSetted);
        }
        private void ParamManager_TopParamSetted(object sender, NetEventArgs e)
        {
            try
            {
                // BeginInvoke queues the visibility update onto the page's UI thread.
                base.Dispatcher.BeginInvoke(new Action(this.handleOutputChannelNumChanged), new object[0]);
            }
            catch (System.Exception exception)
            {
                throw exception;
            }
        }
        private void InitRadioBtnList()
        {
            this.allOutputChannels.AddRange(new RadioButton[] {
                this.rBtn_1, this.rBtn_2, this.rBtn_3, this.rBtn_4, this.rBtn_5, this.rBtn_6, this.rBtn_7, this.rBtn_8,
                this.rBtn_9, this.rBtn_10, this.rBtn_11, this.rBtn_12, this.rBtn_13, this.rBtn_14, this.rBtn_15, this.rBtn_16});
        }
        private void mOutputChannel_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button != null)
            {
                // Tag must hold an integer string, or int.Parse throws.
                ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP].CurrentOutputChanIndex = int.Parse(button.Tag.ToString());
            }
        }
        private void Me_Loaded(object sender, RoutedEventArgs e)
        {
            // The stored index must lie in 0 to 15, or the list indexer throws.
            this.allOutputChannels[ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP].CurrentOutputChanIndex].IsChecked = true;
            base.Dispatcher.BeginInvoke(new Action(this.handleOutputChannelNumChanged), new object[0]);
        }
        private void handleOutputChannelNumChanged()
        {
            // Example: with TOTALOUTPUTNUM 8, buttons 0 to 7 become visible and 8 to 15 collapse.
            for (int i = 0; i < 0x10; i++)
            {
                if (i >= DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALOUTPUTNUM)
                {
                    this.allOutputChannels[i].Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.allOutputChannels[i].Visibility = Visibility.Visible;
                }
            }
        }
    }
}
