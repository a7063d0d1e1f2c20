/*
 * A WPF equalizer control built on EQBase that turns its gain, frequency and Q inputs on or off
 * from bindable flags, and offers a bubbling routed event plus a plain GEQ model reference. Bypass
 * and the three CanChange flags all write the same IsEnabled properties, so whichever flag changed
 * last decides an input's state. Rendering fills the available area with a transparent brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

using DSP.Theme.Controls;
using System.Windows.Media.Effects;
using DSP.Common;
using NAudio;
using SimpleMvvmToolkit;
using DSP.Protocol;
using DSP.Models;
using Microsoft.Threading.Tasks;
using ColorPicker;


namespace DSP.View.UserControls
{
    /// <summary>
    /// Interaction logic for InGEQDiagram.xaml
    /// </summary>
    public partial class InGEQDiagram : DSP.Theme.Controls.EQBase
    {

        #region Members





        #endregion



        #region EventHandlers

        /// <summary>
        /// A bubbling routed event registered as "IsParamChanged", so handlers attached on ancestor
        /// elements also receive it when it is raised here.
        /// </summary>
        public static readonly RoutedEvent IsParamChangeEvent =
            EventManager.RegisterRoutedEvent("IsParamChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(InGEQDiagram));

        public event RoutedEventHandler IsParamChanged
        {
            add { AddHandler(IsParamChangeEvent, value); }
            remove { RemoveHandler(IsParamChangeEvent, value); }
        }

        /// <summary>
        /// A plain CLR auto-property rather than a dependency property, so it cannot be the target
        /// of a WPF binding and raises no change notification.
        /// </summary>
        public GEQ EQModel
        {
            get;

            set;
        }





        #endregion

        #region Dependency Properties

        public bool Bypass
        {
            get { return (bool)GetValue(BypassProperty); }
            set { SetValue(BypassProperty, value); }

        }
        /// <summary>
        /// The callback copies the new value straight into IsEnabled, so true enables and false
        /// disables all three inputs, and any input still null is skipped. WPF calls it only when
        /// the value actually changes. Because the default is false, assigning false first leaves
        /// the inputs as the XAML set them.
        /// </summary>
        public static DependencyProperty BypassProperty =
             DependencyProperty.Register("Bypass", typeof(bool), typeof(InGEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
             {
                 var Current = (InGEQDiagram)d;
                 if (Current.GainUpDown != null)
                     Current.GainUpDown.IsEnabled = (bool)e.NewValue;
                 if (Current.FreqUpDown != null)
                     Current.FreqUpDown.IsEnabled = (bool)e.NewValue;
                 if (Current.QUpDown != null)
                     Current.QUpDown.IsEnabled = (bool)e.NewValue;
             }));


        public bool IsDBWidth
        {
            get { return (bool)GetValue(IsDBWidthProperty); }
            set { SetValue(IsDBWidthProperty, value); }

        }
        /// <summary>
        /// Defaults to false, has no change callback and binds one-way by default, unlike its
        /// sibling flags.
        /// </summary>
        public static DependencyProperty IsDBWidthProperty =
             DependencyProperty.Register("IsDBWidth", typeof(bool), typeof(InGEQDiagram), new PropertyMetadata(false));

        public bool CanChangeGain
        {
            get { return (bool)GetValue(CanChangeGainProperty); }
            set { SetValue(CanChangeGainProperty, value); }

        }
        /// <summary>
        /// This and Bypass both write GainUpDown.IsEnabled. For example, if Bypass becomes true and
        /// CanChangeGain then becomes false, gain ends up disabled.
        /// </summary>
        public static DependencyProperty CanChangeGainProperty =
             DependencyProperty.Register("CanChangeGain", typeof(bool), typeof(InGEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
             {
                 var Current = (InGEQDiagram)d;
                 if (Current.GainUpDown != null)
                     Current.GainUpDown.IsEnabled = (bool)e.NewValue;

             }));

        public bool CanChangeQ
        {
            get { return (bool)GetValue(CanChangeQProperty); }
            set { SetValue(CanChangeQProperty, value); }

        }
        public static DependencyProperty CanChangeQProperty =
             DependencyProperty.Register("CanChangeQ", typeof(bool), typeof(InGEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
             {
                 var Current = (InGEQDiagram)d;
                 if (Current.QUpDown != null)
                     Current.QUpDown.IsEnabled = (bool)e.NewValue;

             }));

        public bool CanChangeFreq
        {
            get { return (bool)GetValue(CanChangeFreqProperty); }
            set { SetValue(CanChangeFreqProperty, value); }

        }


        public static DependencyProperty CanChangeFreqProperty =
           DependencyProperty.Register("CanChangeFreq", typeof(bool), typeof(InGEQDiagram), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
           {
               var Current = (InGEQDiagram)d;
               if (Current.FreqUpDown != null)
                   Current.FreqUpDown.IsEnabled = (bool)e.NewValue;

           }));

        public int FilterNum
        {
            get { return (int)GetValue(FilterNumProperty); }
            set { SetValue(FilterNumProperty, value); }
        }

        /// <summary>
        /// Defaults to 2 and binds two-way by default. The callback returns at once, so a change
        /// has no side effect here.
        /// </summary>
        public static readonly DependencyProperty FilterNumProperty =
            DependencyProperty.Register("FilterNum", typeof(int), typeof(InGEQDiagram), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                return;
            }));

        #endregion

        #region Constructor

        public InGEQDiagram()
        {
            InitializeComponent();
        }

        void EQModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {

        }


        #endregion
        #region Render Functions


        protected override void OnRender(DrawingContext drawingContext)
        {

            // A transparent brush, unlike a null brush, makes the whole AvailableWidth by
            // AvailableHeight area respond to mouse hit-testing.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, AvailableWidth, AvailableHeight));
        }


        Point DrawAxes(Point CenterPoint)
        {

            return CenterPoint;
        }



        #region Draw Methods

        public void DrawCurve(DrawingContext g)
        {


        }



        void RenderCurve(DrawingContext a)
        {

        }
        #endregion


        #endregion

        #region Event Handlers
        #region Try Implement

        /// <summary>
        /// Passes the event on to the base class unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            return;
        }

        #endregion


        /// <summary>
        /// Does not call the base method, so any OnMouseLeave handling in the base class does not
        /// run; OnMouseUp below behaves the same way.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
        }



        protected override void OnMouseUp(MouseButtonEventArgs e)
        {

        }





        void ParamValue_Changed()
        {

        }





        #endregion
        #region Method


        /// <summary>
        /// Sets only the first element of XAxisScale to 0. A null array throws
        /// NullReferenceException and an empty one throws IndexOutOfRangeException.
        /// </summary>
        private void getxAxisSpacing(double v, double max, double[] XAxisAscending, ref double[] XAxisScale)
        {
            XAxisScale[0] = 0;
        }



        #endregion
        
        

        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
