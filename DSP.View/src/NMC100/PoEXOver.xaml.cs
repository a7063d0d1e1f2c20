/*
 * Mirrors one shared crossover model in the page's controls and sends each user edit to the
 * current device one parameter at a time. OnLoaded fetches the model and hands it to the bindings
 * and the diagram. Every edit path ends in Send with a property name, which picks the matching
 * setter: releasing the diagram, editing a control, or closing a filter-type drop-down. A user's
 * type change can move the level, which is queued in movedLevel and sent after the type when the
 * drop-down closes. Send reads the model's values when its callback runs, so it sends whatever the
 * model holds then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.NMC100
{
    using DSP.Models;
    using DSP.Protocol.AES67;

    /// <summary>
    ///     麦克风的分频器页：控件绑定 ParamManager 的 XOVER 模型，设备上报的值随之显示；
    ///     用户改动的值（控件的 Tag 为模型的属性名）经 MicrophoneTrans 发给当前设备，高通为 1 号滤波器，低通为 0 号（HighLowEnum）
    /// </summary>
    public partial class PoEXOver
    {
        /// <summary>
        /// Null until OnLoaded runs; Send and OnFilterTypeChanged dereference it, so both rely on
        /// the page having loaded first.
        /// </summary>
        private XOver model;
        /// <summary>
        ///     随用户选的类型改变、尚待发送的斜率（HighLevel 或 LowLevel）
        /// </summary>
        private string movedLevel;

        public PoEXOver()
        {
            this.InitializeComponent();
            // Both sliders get the same array, so the two frequency scales always share their
            // points from 20 to 20000.
            this.slider_highFreq.DividedPoints = this.slider_lowFreq.DividedPoints
                = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Index 0 of the XOVER list is the same entry PoEPEQ.InitXOver binds its high and low
            // pass panel to.
            this.model = (XOver)ParamManager.NMCDspParamDic["XOVER"][0];
            this.DataContext = this.model;
            this.xOverDiagram.XOverModel = this.model;
        }

        /// <summary>
        ///     拖动图上的点会改变两个滤波器的频率和增益，松开时一并发送
        /// </summary>
        private void OnDiagramMouseUp(object sender, MouseButtonEventArgs e)
        {
            foreach (string name in new[] { "HighFreq", "HighGain", "LowFreq", "LowGain" })
            {
                // All four values are sent even if only one filter's point moved.
                this.Send(name);
            }
        }

        private void OnEdited(object sender, EventArgs e)
        {
            // A Tag matching no case in Send's switch makes the callback send nothing.
            this.Send((string)((FrameworkElement)sender).Tag);
        }

        /// <summary>
        ///     斜率列表随滤波器类型（同 SimpleView/OutXOver）：Bessel、Butterworth 列 EnumLevelTypeClass，Linkwitz-Riley 列 EnumLevelTypeLinkWitzClass；
        ///     用户在下拉中选的类型把斜率放回列表的第一项，斜率因此改变时记下，关下拉时随类型发送
        /// </summary>
        private void OnFilterTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox type = (ComboBox)sender;
            // Any Tag other than HighFilterType is treated as the low-pass combo.
            bool high = (string)type.Tag == "HighFilterType";
            ComboBox level = high ? this.combobox_highLevel : this.combobox_lowLevel;
            // Captured before the list is swapped, because resetting the level selection can
            // change the model's level through its binding.
            short before = high ? this.model.HighLevel : this.model.LowLevel;
            level.ItemsSource = (high ? this.model.HighFilterType : this.model.LowFilterType) == (short)DSP.Common.Filters2.FilterType.linkwitz_riley
                ? EnumLevelTypeLinkWitzClass.StringDic : EnumLevelTypeClass.StringDic;
            // Only a user pick has the drop-down open; a type set by binding or device update
            // swaps the list but keeps the level and queues nothing.
            if (type.IsDropDownOpen)
            {
                level.SelectedIndex = 0;
                // If the first entry equals the old level, nothing extra is queued.
                if ((high ? this.model.HighLevel : this.model.LowLevel) != before)
                {
                    // The level combo's Tag is the property name Send expects.
                    this.movedLevel = (string)level.Tag;
                }
            }
        }

        private void OnFilterTypeClosed(object sender, EventArgs e)
        {
            // The type goes out before the level, so the device receives the new type first.
            this.OnEdited(sender, e);
            if (this.movedLevel != null)
            {
                this.Send(this.movedLevel);
                // Cleared so a later close with no level change does not resend it.
                this.movedLevel = null;
            }
        }

        private void Send(string name)
        {
            const int High = (int)HighLowEnum.HIGH_PASS, Low = (int)HighLowEnum.LOW_PASS;
            // 设备上 0 为绕过、1 为工作；增益以百分之一dB发送
            MicrophoneTrans.SendToCurrent((instance, dev, type) =>
            {
                switch (name)
                {
                    // The bypass flag is inverted: HighBypass true sends 0.
                    case "HighBypass": MicrophoneTrans.SetCrossoverIfBypass(instance, dev, High, this.model.HighBypass ? 0 : 1, type); break;
                    case "HighFilterType": MicrophoneTrans.SetCrossoverType(instance, dev, High, this.model.HighFilterType, type); break;
                    case "HighLevel": MicrophoneTrans.SetCrossoverOrder(instance, dev, High, this.model.HighLevel, type); break;
                    case "HighFreq": MicrophoneTrans.SetCrossoverFreq(instance, dev, High, this.model.HighFreq, type); break;
                    case "HighGain": MicrophoneTrans.SetCrossoverGain(instance, dev, High, this.model.N_HighGain.Value, type); break;
                    case "LowBypass": MicrophoneTrans.SetCrossoverIfBypass(instance, dev, Low, this.model.LowBypass ? 0 : 1, type); break;
                    case "LowFilterType": MicrophoneTrans.SetCrossoverType(instance, dev, Low, this.model.LowFilterType, type); break;
                    case "LowLevel": MicrophoneTrans.SetCrossoverOrder(instance, dev, Low, this.model.LowLevel, type); break;
                    case "LowFreq": MicrophoneTrans.SetCrossoverFreq(instance, dev, Low, this.model.LowFreq, type); break;
                    case "LowGain": MicrophoneTrans.SetCrossoverGain(instance, dev, Low, this.model.N_LowGain.Value, type); break;
                }
            });
        }
    }
}
