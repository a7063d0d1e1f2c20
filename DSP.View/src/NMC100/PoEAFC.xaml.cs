/*
 * Shows the microphone feedback suppressor settings and sends each user change to the current
 * device. OnLoaded uses the first FEEDBACKSUPPRESSOR entry as the data context and takes the
 * filter list from it. OnEdited and OnFilterEdited read the changed control's Tag and call one
 * MicrophoneTrans setter inside the callback passed to SendToCurrent. OnClear sends the clear
 * request. Both edit handlers read the model field, so they depend on OnLoaded having run first.
 */
using System;
using System.Windows;

namespace DSP.View.NMC100
{
    using DSP.Models;

    /// <summary>
    ///     麦克风的反馈抑制页：控件绑定 ParamManager 的 FEEDBACKSUPPRESSOR 模型及其陷波滤波器，设备上报的值随之显示；
    ///     用户改动的值（控件的 Tag 为模型的属性名）经 MicrophoneTrans 发给当前设备
    /// </summary>
    public partial class PoEAFC
    {
        /// <summary>
        /// Set on each Loaded; the edit handlers read values from this model, not from the control
        /// that raised the event.
        /// </summary>
        private AFC model;

        public PoEAFC()
        {
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only element 0 of the dictionary list is used, and the cast throws if that entry is
            // not an AFC.
            this.model = (AFC)ParamManager.NMCDspParamDic["FEEDBACKSUPPRESSOR"][0];
            this.DataContext = this.model;
            this.list_filters.ItemsSource = this.model.ChanAFCList;
        }

        private void OnEdited(object sender, EventArgs e)
        {
            // A missing Tag gives null, which matches no case, so the callback sends nothing.
            string name = (string)((FrameworkElement)sender).Tag;
            // 开关 0 为绕过、1 为工作；带宽原值发送，其余以百分之一发送
            MicrophoneTrans.SendToCurrent((instance, dev, type) =>
            {
                switch (name)
                {
                    case "Bypass": MicrophoneTrans.SetFeedbackIfBypass(instance, dev, this.model.Bypass ? 0 : 1, type); break;
                    case "Bw": MicrophoneTrans.SetFeedbackQ(instance, dev, this.model.Bw, type); break;
                    case "Step": MicrophoneTrans.SetFeedbackStep(instance, dev, this.model.N_Step.Value, type); break;
                    case "PanicThreshold": MicrophoneTrans.SetFeedbackPanic(instance, dev, this.model.N_PanicThreshold.Value, type); break;
                    case "FltDepth": MicrophoneTrans.SetFeedbackFilterDepth(instance, dev, this.model.N_FltDepth.Value, type); break;
                    case "FbThreshold": MicrophoneTrans.SetFeedbackThreshold(instance, dev, this.model.N_FbThreshold.Value, type); break;
                }
            });
        }

        /// <summary>
        ///     滤波器以其在 ChanAFCList 中的位置为序号
        /// </summary>
        private void OnFilterEdited(object sender, EventArgs e)
        {
            FrameworkElement control = (FrameworkElement)sender;
            ChanAFC filter = (ChanAFC)control.DataContext;
            // The index is taken once, before sending, and a row whose item is not in the list
            // gets -1.
            int index = this.model.ChanAFCList.IndexOf(filter);
            MicrophoneTrans.SendToCurrent((instance, dev, type) =>
            {
                switch ((string)control.Tag)
                {
                    case "FC": MicrophoneTrans.SetFeedbackFilterFreq(instance, dev, index, filter.N_FC.Value, type); break;
                    case "Gain": MicrophoneTrans.SetFeedbackFilterGain(instance, dev, index, filter.N_Gain.Value, type); break;
                    case "NType": MicrophoneTrans.SetFeedbackFilterMode(instance, dev, index, filter.NType, type); break;
                }
            });
        }

        /// <summary>
        ///     清除设备找到的陷波滤波器；设备回报后 Main 把模型中的滤波器复位
        /// </summary>
        private void OnClear(object sender, RoutedEventArgs e)
        {
            MicrophoneTrans.SendToCurrent(MicrophoneTrans.ClearFeedbackArgs);
        }
    }
}
