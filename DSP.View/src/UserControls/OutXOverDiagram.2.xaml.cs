/*
 * Draws a crossover diagram for one XOver model and lets the user drag its pan handles. Setting
 * XOverModel moves the PropertyChanged subscription from the old model to the new one, so each
 * model change calls Render, which clears the points and redraws once the control has a model and
 * a non-zero size. Right-button down starts pan actions, mouse move passes the position to
 * OnPanDraging, and button up finishes them. Loading and resizing set needsAllUpdate and call
 * RnderAllUpdate, which reads slot 2 of CloundStatus to decide whether the full update is
 * finished.
 */
using DSP.Common.Validation;
using DSP.Common.Constants;
using DSP.Models;
using DSP.ViewModels.ViewModels;
using DSP.ViewModels;
using DSP.ViewModels.Events;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ColorPicker.Models;
using DSP.Protocol;
using System.Drawing.Imaging;
using DSP.Models.Interface;
using DSP.View.UserControls.EQ;
using DSP.ViewModels.ViewModels.Tooltip;
using DSP.ViewModels.ViewModels.EQPage;
using DSP.Theme.Controls;

namespace DSP.View.UserControls
{
    public partial class OutXOverDiagram : EQBase
    {
        #region P

        public class XOverPointParam
        {
            public Point Point;
            public bool CalcAmp;
            public bool CalcFreq;
        }

        private XOver xOver;
        public XOver XOverModel
        {
            get { return xOver; }
            set
            {
                // Unsubscribing the old model first keeps a replaced model from still triggering
                // redraws of this control.
                if (xOver != null)
                {
                    xOver.PropertyChanged -=new PropertyChangedEventHandler(xOver_PropertyChanged);                   
                }
                xOver = value;
                if (xOver != null)
                {
                    xOver.PropertyChanged+=new PropertyChangedEventHandler(xOver_PropertyChanged);    
                }
            }
        }
        #endregion






        #region E

        void xOver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Render();
        }

        #endregion


        #region C

        #region A
        public OutXOverDiagram()
        {
            InitializeComponent();
            // The last argument asks for handled events too, so pan actions are finished on
            // right-button up even when a child element has already marked the event handled.
            AddHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler(pan_MouseLeftButtonUp), true);
        }
        #endregion
        #region Rnd
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Render();
        }

        private void Render()
        {
            // The text is cleared before the early returns, so it stays blank even when nothing is
            // drawn.
            timeShow.Text = "";
            if (xOver == null) return;
            if (ActualWidth == 0 || ActualHeight == 0) return;
            Tick();
            ClearPoints();

            RenderPointAndPath();            
        }
        #endregion


        #region Input
        private void pan_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            if (xOver == null) return;
            // For BandMiddle the left, middle and right pans all start from the same pointer
            // position and move together; every other type drives only the middle pan.
            if (xOver._XOverType == XOverLinkType.BandMiddle)
            {
                xOver.Status.PanLeft.ActionDown(e.GetPosition(this));
                xOver.Status.PanMiddle.ActionDown(e.GetPosition(this));
                xOver.Status.PanRight.ActionDown(e.GetPosition(this));
            }
            else
                xOver.Status.PanMiddle.ActionDown(e.GetPosition(this));
            OnConfigChanged();
        }
        private void pan_MouseMove(object sender, MouseEventArgs e)
        {
          
            OnPanDraging(sender, e.GetPosition(this));            
        }

        private void pan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
            if (xOver == null) return;
            // This branch mirrors the one in the button-down handler, so every pan started there
            // is finished here.
            if (xOver._XOverType == XOverLinkType.BandMiddle)
            {
                xOver.Status.PanLeft.ActionFinish();
                xOver.Status.PanMiddle.ActionFinish();
                xOver.Status.PanRight.ActionFinish();
            }
            else
                xOver.Status.PanMiddle.ActionFinish();
        }
        #endregion

        private void EQBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            needsAllUpdate = true;
            RnderAllUpdate();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            needsAllUpdate = true;
            RnderAllUpdate();
        }

        private void RnderAllUpdate()
        {
            if (xOver == null || needsAllUpdate == false) return;
            if (ActualWidth == 0 || ActualHeight == 0) return;

            CloudStatus cs = (CloudStatus)xOver.CloundStatus[2];


            // Normal or Good renders and completes the update. Blur or Bad renders, then sets Good
            // but leaves needsAllUpdate set. For example, Blur renders and becomes Good, and the
            // next load or resize renders again and ends at Normal. Any other status does nothing,
            // and the flag stays set.
            if (cs == CloudStatus.Normal || cs == CloudStatus.Good)
            {
                Render();
                xOver.CloundStatus[2] = CloudStatus.Normal;
                needsAllUpdate = false;
            }
            else if (cs == CloudStatus.Blur || cs == CloudStatus.Bad)
            {
                Render();

                xOver.CloundStatus[2] = CloudStatus.Good;
            }
        }

       
        #endregion

       
    }
}
