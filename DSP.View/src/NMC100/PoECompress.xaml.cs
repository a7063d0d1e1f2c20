/*
 * Shows the microphone's two-band compressor, draws one transfer curve per band and sends each
 * user change to the current device. The constructor gives each diagram its own Compress object.
 * OnLoaded binds the first COMPRESS entry, subscribes to its changes and draws once. Every model
 * change queues ShowCurves on the UI thread, which copies the shared bypass and each band's
 * threshold and ratio into the two curve objects and invalidates both diagrams. OnEdited maps the
 * changed control's Tag to one MicrophoneTrans setter and band index.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DSP.View.NMC100
{
    using DSP.Models;

    /// <summary>
    ///     麦克风的分频压缩器页：控件绑定 ParamManager 的 COMPRESS 模型，设备上报的值随之显示；
    ///     用户改动的值（控件的 Tag 为模型的属性名）经 MicrophoneTrans 发给当前设备
    /// </summary>
    public partial class PoECompress
    {
        private InCompress model;

        /// <summary>
        ///     CompressDiagram 画单频段的传输曲线，每个频段一条，跟随模型的开关、门限和比率
        /// </summary>
        private readonly Compress lowCurve = new Compress();
        private readonly Compress highCurve = new Compress();

        public PoECompress()
        {
            this.InitializeComponent();
            // Gives the split slider its ten division values, from 20 up to 20000.
            this.slider_split.DividedPoints = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            // The diagrams keep these references, so ShowCurves changes the curves in place and
            // only has to ask for a redraw.
            this.lowDiagram.CompressModel = this.lowCurve;
            this.highDiagram.CompressModel = this.highCurve;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.model = (InCompress)ParamManager.NMCDspParamDic["COMPRESS"][0];
            this.DataContext = this.model;
            // Removing before adding leaves a single handler when Loaded fires again for the same
            // model, so each change queues one redraw, not several.
            this.model.PropertyChanged -= this.OnModelChanged;
            this.model.PropertyChanged += this.OnModelChanged;
            // Draws the current values at once, since no change event may arrive until the device
            // reports something.
            this.ShowCurves();
        }

        /// <summary>
        ///     模型可能在设备的回调线程里改变，曲线在界面线程里重画
        /// </summary>
        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change queues a redraw, including ones the curves do not use, such as
            // attack or gain, and each queued call reads the latest model values.
            this.Dispatcher.BeginInvoke(new Action(this.ShowCurves));
        }

        private void ShowCurves()
        {
            // Both bands follow the model's single Bypass flag.
            this.lowCurve.Bypass = this.highCurve.Bypass = this.model.Bypass;
            this.lowCurve.Threshold = this.model.LowThreshold;
            this.lowCurve.Ratio = this.model.LowRatio;
            this.highCurve.Threshold = this.model.HighThreshold;
            this.highCurve.Ratio = this.model.HighRatio;
            this.lowDiagram.InvalidateVisual();
            this.highDiagram.InvalidateVisual();
        }

        private void OnEdited(object sender, EventArgs e)
        {
            string name = (string)((FrameworkElement)sender).Tag;
            // 频段序号与 Main 读上报（ProcCompTag）时相同：拐点以 1 为低频段，其余参数以 0 为低频段；
            // 开关 0 为绕过、1 为工作；门限、比率、增益以百分之一发送
            MicrophoneTrans.SendToCurrent((instance, dev, type) =>
            {
                switch (name)
                {
                    case "Bypass": MicrophoneTrans.SetCompressorIfBypass(instance, dev, this.model.Bypass ? 0 : 1, type); break;
                    case "SplitFreq": MicrophoneTrans.SetCompressorSplitFreq(instance, dev, this.model.SplitFreq, type); break;
                    case "LowSoft": MicrophoneTrans.SetCompressorKnee(instance, dev, 1, this.model.LowSoft, type); break;
                    case "LowThreshold": MicrophoneTrans.SetCompressorThreshold(instance, dev, 0, this.model.N_LowThreshold.Value, type); break;
                    case "LowRatio": MicrophoneTrans.SetCompressorRatio(instance, dev, 0, this.model.N_LowRatio.Value, type); break;
                    case "LowAttack": MicrophoneTrans.SetCompressorAttack(instance, dev, 0, this.model.LowAttack, type); break;
                    case "LowRelease": MicrophoneTrans.SetCompressorRelease(instance, dev, 0, this.model.LowRelease, type); break;
                    case "LowGain": MicrophoneTrans.SetCompressorGain(instance, dev, 0, this.model.N_LowGain.Value, type); break;
                    case "HighSoft": MicrophoneTrans.SetCompressorKnee(instance, dev, 0, this.model.HighSoft, type); break;
                    case "HighThreshold": MicrophoneTrans.SetCompressorThreshold(instance, dev, 1, this.model.N_HighThreshold.Value, type); break;
                    case "HighRatio": MicrophoneTrans.SetCompressorRatio(instance, dev, 1, this.model.N_HighRatio.Value, type); break;
                    case "HighAttack": MicrophoneTrans.SetCompressorAttack(instance, dev, 1, this.model.HighAttack, type); break;
                    case "HighRelease": MicrophoneTrans.SetCompressorRelease(instance, dev, 1, this.model.HighRelease, type); break;
                    case "HighGain": MicrophoneTrans.SetCompressorGain(instance, dev, 1, this.model.N_HighGain.Value, type); break;
                }
            });
        }
    }
}
