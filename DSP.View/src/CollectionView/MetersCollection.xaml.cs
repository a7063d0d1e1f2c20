/*
 * Hosts the input and output meter panels for one device. The panels are bound to that device's
 * channel data while the control is visible and cleared when it is hidden. The device address
 * given to the constructor selects two things: the message manager whose TopParamSetted event
 * triggers a rebind, and the DSP modules checked before each panel is bound. Resizing rescales
 * every meter and label from the control's height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Net;
using DSP.Protocol;
using DSP.Config;
using DSP.ViewModels;
using DSP.Theme;
using DSP.View.SimpleView;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// MetersCollection.xaml 的交互逻辑
    /// </summary>
    public partial class MetersCollection : UserControl
    {
        private IPAddress devIP;

        public MetersCollection(IPAddress devIP)
        {
            this.devIP = devIP;
            InitializeComponent();
            HelperCollection.DicMsgManager[this.devIP].TopParamSetted += new EventHandler<NetEventArgs>(TreeView_TopParamSetted);
        }

        private void TreeView_TopParamSetted(object sender, NetEventArgs args)
        {
            // Rebinds only while Visibility is Visible. A hidden control stays unbound until
            // IsVisibleChanged reports it shown again.
            if(Visibility == Visibility.Visible)
            {
                GetData();
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible binds the panels. Becoming hidden sets every meter's DataContext to
            // null, so hidden meters stop referring to the channel view models.
            if((bool)e.NewValue == true)
            {
                GetData();
            }
            else
            {
                ClearData();
            }
        }

        private void GetData()
        {
            DspModule dspIn = DSPParamConfigCollection.GetDspModule(devIP, EnumDspType.INPUT);
            DspModule dspOut = DSPParamConfigCollection.GetDspModule(devIP, EnumDspType.OUTPUT);

            // A panel is bound only when the device has a DSP module of that type. Otherwise its
            // meters keep whatever DataContext and visibility they already had.
            if(dspIn != null)
            {
                input_meters.BindData(devIP);
            }

            if(dspOut != null)
            {
                output_meters.BindData(devIP);
            }
        }

        private void ClearData()
        {
            input_meters.UnBindData();
            output_meters.UnBindData();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With a zero height the formulas below give negative sizes, so layout is skipped
            // until the control has a real height.
            if(ActualHeight == 0) return;
            // Example: an ActualHeight of 364.2 gives a meter height of 100, a progress bar top
            // and bottom margin of about 5.33, and a label top margin of about 9.33.
            double titleheadheight = (ActualHeight - 33.2) / 3.31;
            double scaleheight = (ActualHeight - 99) / 49.75;
            double labelTopMargin = (ActualHeight + 100) / 49.75;

            input_meters.leftLabels.Height = titleheadheight;
            input_meters.rightLabels.Height = titleheadheight;
            input_meters.leftLabels.Margin = new Thickness(-15, labelTopMargin, 0, 0);
            input_meters.rightLabels.Margin = new Thickness(0 , labelTopMargin, 29, 0);

            // The same height and margins are applied to every meter in both panels, so the
            // scales, bars and side labels stay aligned.
            foreach(InputMeterView meter in input_meters.pannel_meter.Children)
            {
                meter.scale.Height = titleheadheight;
                meter.meter.Height = titleheadheight;
                meter.meter.progressBar.Margin = new Thickness(0, (scaleheight), 0, scaleheight);
            }

            output_meters.leftLabels.Height = titleheadheight;
            output_meters.rightLabels.Height = titleheadheight;
            output_meters.leftLabels.Margin = new Thickness(-15, labelTopMargin, 0, 0);
            output_meters.rightLabels.Margin = new Thickness(0, labelTopMargin, 29, 0);
            foreach(OutputMeterView meter in output_meters.pannel_meter.Children)
            {
                meter.scale.Height = titleheadheight;
                meter.meter.Height = titleheadheight;
                meter.meter.progressBar.Margin = new Thickness(0, (scaleheight), 0, scaleheight);
            }
        }
    }
}
