/*
 * Shows the editing controls for one EQ band bound through DataContext. The constructor first
 * builds the XAML, then sets the scale marks on the frequency, gain and Q sliders, then hooks a
 * handler that hides the top grid row when the bound EQSection has a nonzero EQTypeVisibility.
 * Mouse wheel input over a combo box is swallowed.
 */
using DSP.Common;
using DSP.Models;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Theme.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using SimpleMvvmToolkit;
using DSP.Protocol;
using System.Windows.Interop;
using System.Windows.Threading;

namespace DSP.View.UserControls
{
    /// <summary>
    /// EQParamsItem.xaml 的交互逻辑
    /// </summary>
    public partial class EQParamsItem : UserControl
    {
        //======================================================
        //=========constructor function define begin   
        //======================================================
        #region
        public EQParamsItem()
        {

            // Must run before InitializeControlSize, which sets properties on the sliders that the
            // XAML creates.
            InitializeComponent();
            InitializeControlSize();
            EventsInit();
        }
        private void EventsInit()
        {
            this.DataContextChanged += EQParamsItem_DataContextChanged;
        }

        /// <summary>
        /// Only an EQSection context acts here; a null or other context leaves the layout
        /// unchanged. The row is set to zero height, and nothing here restores it if a later
        /// context has EQTypeVisibility of 0.
        /// </summary>
        private void EQParamsItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EQSection eq = this.DataContext as EQSection;
            if (eq != null)
            {
                //EQTypeVisibility =1表示不允许用户切换
                if (eq.EQTypeVisibility != 0)
                {
                    this.grid_main.RowDefinitions[0].Height = new GridLength(0);
                }
                
            }
        }

        private void InitializeControlSize()
        {
            // Skipped in the designer, so the sliders keep their defaults there. Each array lists
            // the marks along a slider's scale; the frequency marks, for example, run from 20 to
            // 20000.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.slider_freq.DividedPoints = new double[] { 20,50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                this.slider_gain.DividedPoints = new double[] { -24, 18 };
                this.slider_q.DividedPoints = new double[] { 0.02,0.1, 0.5, 1, 5, 10, 50};
            }
        }
        #endregion
        //======================================================
        //=========constructor function define end   
        //======================================================
        //======================================================
        //=========event slot function member define begin   
        //======================================================
        #region
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the tunneling preview event handled keeps the wheel from reaching the combo
            // box and from bubbling on to its parents.
            e.Handled = true;
        }
        #endregion
        //======================================================
        //=========event slot function member define end   
        //======================================================
    }
}
