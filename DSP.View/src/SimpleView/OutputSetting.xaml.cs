/*
 * Code-behind for one device's output channel settings view. The view binds to the device's
 * current output channel and reads a negative current index as channel 0. It rebinds on load, on a
 * channel change and when top-level parameters are set. Each rebind also hides the first analog
 * grid row and refreshes the header prefix. Copy leaves exactly one channel in that device's own
 * clipboard, and paste writes that entry into the current channel.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.Net;
using System.Windows;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// OutputSetting.xaml 的交互逻辑
    /// </summary>
    public partial class OutputSetting : Theme.Controls.BaseView
    {
        private bool FlagLoaded = false;
        public OutputSetting(IPAddress devIP)
        {
            // DevIP is set before the event subscriptions and the header prefix are set up,
            // because both look things up by it.
            DevIP = devIP;
            this.InitializeComponent();
            EventBinding();
            HeaderPrefixInit();
        }

        private void HeaderPrefixInit()
        {
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP);
        }

        private void EventBinding()
        {
            HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += MsgManager_CurrentOutputChanChanged;
            HelperCollection.DicMsgManager[DevIP].TopParamSetted += OutputSetting_TopParamSetted;
            MenuShowed += OutputSetting_Showed;
            Copyed += OutputSetting_Copyed;
            Pasted += OutputSetting_Pasted;
        }

        private void OutputSetting_TopParamSetted(object sender, NetEventArgs e)
        {
            ModelInit();
            // Example of the index guard: a current index of -1 selects ChanOutputList[0], while 3
            // selects ChanOutputList[3].
            this.DataContext = OutputViewModel.OutputModel(DevIP).ChanOutputList[ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex > 0 ? ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex : 0];
        }

        private void OutputSetting_Pasted(object sender, RoutedEventArgs e)
        {
            // Pasting needs a non-null first entry in this device's clipboard; otherwise nothing
            // changes. The target is the current channel, chosen with the same index guard as the
            // binding.
            IsCanPaste = ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Count > 0 && ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList[0] != null;
            if (IsCanPaste)
            {
                OutputViewModel.OutputModel(DevIP).ChanOutputList[ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex > 0 ? ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex : 0].Paste(ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList[0]);
            }
        }

        private void OutputSetting_Copyed(object sender, RoutedEventArgs e)
        {
            // Clearing before adding leaves exactly one entry, the current channel's object from
            // the model.
            ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Clear();
            ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Add(OutputViewModel.OutputModel(DevIP).ChanOutputList[ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex > 0 ? ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex : 0]);
        }

        private void OutputSetting_Showed(object sender, RoutedEventArgs e)
        {
            // Same test as the paste handler, run when the menu opens so IsCanPaste is current
            // before a paste is chosen.
            IsCanPaste = ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList.Count > 0 && ParamManagerCollection.DicParamManager[DevIP].ClipboardChanList[0] != null;
        }

        private void MsgManager_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            ModelInit();
            this.DataContext = OutputViewModel.OutputModel(DevIP).ChanOutputList[ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex > 0 ? ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex : 0];
        }

        private void ModelInit()
        {
            // Reads row 0, so grid_analog must define at least one row. The row is hidden by a
            // zero height on every rebind.
            grid_analog.RowDefinitions[0].Height = new GridLength(0);
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP);
        }

        private void OutputSetting_Loaded(object sender, RoutedEventArgs e)
        {
            ModelInit();
            this.DataContext = OutputViewModel.OutputModel(DevIP).ChanOutputList[ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex > 0 ? ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex : 0];
            FlagLoaded = true;
        }

        private void OutputSetting_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
