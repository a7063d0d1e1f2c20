/*
 * Code-behind for one output channel strip bound to a ChanOutput, showing its gain slider, name
 * and group colour. When the DataContext changes it caches the channel's device IP and type and
 * subscribes to that device's GroupSetted event. Each event looks up which output group holds this
 * channel in the device's parameter data and tints the slider with that group's brush. The cached
 * IP keys the shared static dictionaries for message managers, parameter managers and DSP configs.
 * Edits from the gain box, name box and slider go back onto the bound ChanOutput, and menu items
 * forward requests by IP or channel index.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.View.UserControls;
using DSP.ViewModels;
using Point = System.Windows.Point;

#endregion

namespace DSP.View.SimpleView;

/// <summary>
/// OutputView.xaml 的交互逻辑
/// </summary>
public partial class OutputView : UserControl
{
    #region Constructor

    public OutputView()
    {
        InitializeComponent();
        DataContextChanged += UIOutput_DataContextChanged;
        // The twelve slider divider positions, from -72 to 12, are set only at run time, not in
        // the designer.
        if (!DesignerProperties.GetIsInDesignMode(this))
            metroSlider.DividedPoints = new[] { -72d, -60d, -48d, -36d, -24d, -12d, -6d, -3d, 0d, 3d, 6d, 12d };
    }

    #endregion

    #region Attribute and Property

    /// <summary>
    /// Cached from the DataContext; ip selects this device's entries in the static dictionaries and
    /// type selects the group layout read in UIOutput_GroupSetted.
    /// </summary>
    private ChanOutput output;
    private IPAddress ip;
    private EnumDeviceType type;

    #endregion

    #region Method
    private void UIOutput_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        output = DataContext as ChanOutput;
        if (output != null)
        {
            ip = output.DevIP;
            type = output.DeviceType;
            // Removing before adding keeps one subscription when the DataContext is rebound to a
            // channel on the same device, so group events are not handled twice.
            HelperCollection.DicMsgManager[ip].GroupSetted -= UIOutput_GroupSetted;
            HelperCollection.DicMsgManager[ip].GroupSetted += UIOutput_GroupSetted;
        }
    }

    private void UIOutput_PowerOnDefaultsSetted(object sender, NetEventArgs e)
    {
        // Ignores events from other devices and does nothing until a ChanOutput is bound.
        if (e.IP.Equals(ip) && output != null)
        {
            output.Level = -7200f;
        }
    }

    private void UIOutput_GroupSetted(object sender, NetEventArgs e)
    {
        // Stays -1 unless a group's mask has this channel's bit set; the first matching group wins
        // because each loop breaks on a hit.
        var tag = -1;
        switch (type)
        {
            case EnumDeviceType.NetAmpPower:
            case EnumDeviceType.AudioProcessor:
            case EnumDeviceType.NetAmp:
                #region NetAmpPower
                if (ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group != null)
                {
                    // This layout holds two words per group. mask[0] covers channels 0 to 31
                    // and mask[1] covers channels 32 and up, so group i reads one of them by
                    // channel range.
                    if (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM > 32)//2035的设备
                    {
                        for (var i = 0; i < ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group.Length; i++)
                        {
                            if (output.ChanIndex >= 32)
                            {
                                // Stops once i reaches 16, where 2 * 16 + 1 = 33 exceeds 32, so at
                                // most groups 0 to 15 are checked.
                                if(i * 2 + 1>32) break;
                                if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group[i].mask[1], output.ChanIndex))
                                {
                                    // The modulo wraps group indexes onto the brush list, so with
                                    // 8 brushes group 9 would use brush 1.
                                    metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                    tag = i;
                                    break;
                                }
                            }
                            else
                            {
                                // Stops at i = 16, since 2 * 16 = 32, matching the limit of the
                                // other branch.
                                if (i * 2 >= 32) break;
                                if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group[i].mask[0], output.ChanIndex))
                                {
                                    metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                    tag = i;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group.Length; i++)
                        {
                            if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_Normal.group.output_group[i].mask[0], output.ChanIndex))
                            {
                                metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                tag = i;
                                break;
                            }
                        }
                    }
                }
                #endregion
                break;
            case EnumDeviceType.Processor4Aec:
                #region Processor4Aec
                if (ParamManagerCollection.DicParamManager[ip].TagSetup_4Aec.group.output_group!=null)
                { 
                    // In this layout each output_group entry is itself the bit mask, one word per
                    // group, rather than a struct holding mask words.
                    for (var i = 0; i < ParamManagerCollection.DicParamManager[ip].TagSetup_4Aec.group.output_group.Length; i++)
                    {
                        if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_4Aec.group.output_group[i],output.ChanIndex))
                        {
                            metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                            tag = i;
                            break;
                        }
                    }
                }
                #endregion
                break;
            case EnumDeviceType.DSP64:
                #region DSP64
                for (var i = 0; i < ParamManagerCollection.DicParamManager[ip].TagSetup_64D.group.output_group.Length; i++)
                {
                    // The mask word is chosen by channel / 32 and the bit by channel % 32, so
                    // channel 40 reads mask[1], bit 8.
                    if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_64D.group.output_group[i].mask[(int) Math.Floor(output.ChanIndex/32f)],output.ChanIndex%32))
                    {
                        metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                        tag = i;
                        break;
                    }
                }
                #endregion
                break;
            case EnumDeviceType.DSP44DA:
                #region DSP44DA
                // As with Processor4Aec, each entry is a single mask word tested directly with the
                // channel index.
                for (var i = 0; i < ParamManagerCollection.DicParamManager[ip].TagSetup_44DA.group.output_group.Length; i++)
                {
                    if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[ip].TagSetup_44DA.group.output_group[i], output.ChanIndex))
                    {
                        metroSlider.Background = GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                        tag = i;
                        break;
                    }
                }
                #endregion
                break;

        }
        if (tag < 0)
        {
            // No group holds the channel, so the slider falls back to the theme's GroupBgBrush
            // resource.
            metroSlider.Background = (SolidColorBrush)Application.Current.TryFindResource("GroupBgBrush");
        }
        // GroupIndex receives the matched group or -1, keeping the model in step with the colour
        // shown.
        if (output != null)
            output.GroupIndex = tag;
    }

    private void pannel_main_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The phase grid's top margin grows by one fifth of the height above 358: 358 gives 15,
        // 458 gives 35, and heights below 283 give a negative margin.
        var gap = 15 + (ActualHeight - 358) / 5;
        phaseGrid.Margin = new Thickness(0, gap, 0, 0);
    }

    #region 增益(gain)事件响应

    private void MTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        // Focusing the gain box runs the same apply step as pressing Return.
        OnGainChanged();
    }

    private void MTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return) OnGainChanged();
    }

    private void OnGainChanged()
    {
        float result = 0;
        // A failed parse leaves the model untouched; a parsed value is applied only while the text
        // box reports no DataContext of its own.
        if (float.TryParse(tbox_gain.Text, out result))
            if (tbox_gain.DataContext == null)
            {
                var o = DataContext as ChanOutput;
                if (o != null)
                {
                    o.Gain = result;
                    // Once the text box has this DataContext, later calls skip the write, because
                    // the null check above no longer passes.
                    tbox_gain.DataContext = o;
                }
            }
    }

    private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        // Paste is offered only when this device's clipboard list holds at least one copied
        // channel.
        if (output != null)  output.IsCanPaste =  ParamManagerCollection.DicParamManager[ip].AllChanDataClipboardList.Count > 0;
    }

    private void tbox_chanName_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Double-clicking reveals the name editor; ValueChanged below hides it again once editing
        // finishes.
        tbox_chanName.Visibility = Visibility.Visible;
    }

    private void tbox_chanName_ValueChanged(object sender, RoutedEventArgs e)
    {
        tbox_chanName.Visibility = Visibility.Collapsed;
    }

    private void menu_group_Click(object sender, RoutedEventArgs e)
    {
        var ne = new NetEventArgs();
        ne.IP = ip;
        // The request carries only the device IP, not this channel's index.
        CommonMsgManager.NotifySetGroup(ne);
    }
    #endregion


    private void menu_gain_Click(object sender, RoutedEventArgs e)
    {
        // Asks this device's message manager to show the output gain and limiter view for this
        // channel index.
        HelperCollection.DicMsgManager[ip].NotifyMsg_OutputGainLimiterShow(output.ChanIndex);
    }
    #endregion

    private void MyTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        var sen = sender as TextBox;
        // The shared output field is refreshed from the current DataContext before the name is
        // written to it.
        output = DataContext as ChanOutput;
        if (sen != null && output != null)
        {
            output.ChanName = sen.Text;
        }
    }

    private void metroSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
    {
        var sen = sender as MetroSlider;
        var o = DataContext as ChanOutput;
        if (o != null && sen != null)
        {
            // BeginInvoke queues the work on the UI dispatcher, so it runs after this handler
            // returns rather than inside it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // This 100 ms sleep blocks the UI thread before RealValue is read and written to
                // Gain.
                Thread.Sleep(100);
                o.Gain = (float)sen.RealValue;
            }));
        }
    }
}
