/*
 * Shows one selector button for each input channel of the current device and records which channel
 * the user picks. InitializeComponent must run before InitList, which fills radioButtonList with
 * the sixteen buttons that the later steps index. Both PageLoaded and the TopParamSetted handler
 * show only as many buttons as the device's TOTALINPUTNUM, posting that work to the page's
 * Dispatcher. The chosen channel is stored in the current device's parameter manager, so the page
 * shares its selection with whatever else reads CurrentInputChanIndex.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DSP.Models;
using DSP.Config;
using DSP.Protocol;

namespace DSP.View.Pages
{
    /// <summary>
    /// InputChannels.xaml interaction logic
    /// </summary>
    public partial class InputChannels : Page
    {
        /// <summary>
        /// Holds the sixteen buttons in channel order, so position i is channel index i.
        /// </summary>
        List<RadioButton> radioButtonList;
        /// <summary>
        /// Initializes a new instance of the <see cref="InputChannels"/> class.
        /// </summary>
        public InputChannels()
        {
            // Created before InitializeComponent because InitList adds to it once the named
            // buttons exist.
            radioButtonList = new List<RadioButton>();
            InitializeComponent();
            InitCommand();
            InitList();
        }

        void InitCommand()
        {
            // Removing the handler first keeps the same manager from calling it twice when the
            // page is built again for the same device.
            HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].TopParamSetted -= MsgManager_TopParamSetted;
            HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].TopParamSetted += MsgManager_TopParamSetted;
        }

        void MsgManager_TopParamSetted(object sender, NetEventArgs e)
        {
            try
            {
                // BeginInvoke runs the update on the page's UI thread, where the buttons can be
                // changed.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // With TOTALINPUTNUM of 8, buttons 0 to 7 stay visible and 8 to 15 collapse.
                    for (int i = 0; i < 16; i++)
                    {
                        if (i < DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALINPUTNUM)
                        {
                            radioButtonList[i].Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            radioButtonList[i].Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void InitList()
        {
            radioButtonList.AddRange(new RadioButton[] { rBtn_1, rBtn_2, rBtn_3, rBtn_4, rBtn_5, rBtn_6, rBtn_7, rBtn_8, rBtn_9, rBtn_10, rBtn_11, rBtn_12, rBtn_13, rBtn_14, rBtn_15, rBtn_16 });
        }

        void ParamButtonClick(object sender, RoutedEventArgs e)
        {
            RadioButton current = sender as RadioButton;
            if (current != null)
            {
                // Each button's Tag must hold integer text from 0 to 15, because PageLoaded uses
                // the stored value as an index into radioButtonList.
                ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP].CurrentInputChanIndex = int.Parse(current.Tag.ToString());
            }
        }

        void PageLoaded(object sender, RoutedEventArgs e)
        {
            // Checks the button for the channel remembered from earlier, so the page reopens on
            // the same input.
            radioButtonList[ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP].CurrentInputChanIndex].IsChecked = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                for (int i = 0; i < 16; i++)
                {
                    if (i < DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALINPUTNUM)
                    {
                        radioButtonList[i].Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        radioButtonList[i].Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }));
        }

        private void SizeChangedHandle(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
