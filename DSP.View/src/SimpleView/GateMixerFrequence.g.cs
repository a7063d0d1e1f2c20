namespace DSP.View.SimpleView {
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// GateMixerFrequence
    /// </summary>
    public partial class GateMixerFrequence : DSP.Theme.Controls.BaseView {
        
        public GateMixerFrequence() {
            this.InitializeComponent();
            
            this.slider_lowFreq.DividedPoints = new double[] {
                    20.0,
                    50.0,
                    100.0,
                    200.0,
                    500.0,
                    1000.0,
                    2000.0,
                    5000.0,
                    10000.0,
                    20000.0};
            this.slider_highFreq.DividedPoints = new double[] {
                    20.0,
                    50.0,
                    100.0,
                    200.0,
                    500.0,
                    1000.0,
                    2000.0,
                    5000.0,
                    10000.0,
                    20000.0};
        }
    }
}
