/*
 * Draws a level-scale diagram from an SPL model into the renderDiagram drawing, redrawing it on
 * size changes, on each OnRender and whenever the model raises PropertyChanged while the control
 * is loaded. Each redraw first draws an outline and one set of horizontal grid lines per label
 * entry, then draws the label text. That order matters because drawing the grid writes each
 * label's Ypos, and the text pass then reads it. Mouse handlers record the press position and drop
 * the minimum height while the mouse is held down.
 */
using DSP.Models;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using DSP.Common;

namespace DSP.View.UserControls
{
    /// <summary>
    /// SPL Diagram User Control
    /// </summary>
    public partial class SPLDiagram : Theme.Controls.DiagramBase
    {
        /// <summary>
        /// Carries no data; a new instance is created on each redraw and handed to DrawSplGridText.
        /// </summary>
        public class PointParam
        {
        }

        /// <summary>Construct the Diagram</summary>
        public SPLDiagram()
        {
            // Any resize redraws straight away, so the grid follows the new size.
            this.SizeChanged += (a, b) => { RenderDiagram(); };

            // Model subscription is skipped in the designer, so design-time rendering uses no live
            // model events.
            if(!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += (a, b) =>
                {
                    // Clears any earlier subscription first, so loading the control again does not
                    // attach the handler twice.
                    UnsubscribeModel();
                    if (SPLModel != null)
                    {
                        subscribedModel = SPLModel;
                        subscribedModel.PropertyChanged += SPLModel_PropertyChanged;
                    }
                };
                // Detaching on unload keeps the model from holding a reference to this control and
                // calling it after it leaves the tree.
                Unloaded += (a, b) => { UnsubscribeModel(); };
            }

            this.MouseLeftButtonDown += SPLDiagram_MouseLeftButtonDown;
            this.MouseMove += SPLDiagram_MouseMove;
            this.MouseLeftButtonUp += SPLDiagram_MouseLeftButtonUp;

            // Floor of 37 units, which the mouse-move handler can lower to zero.
            this.MinHeight = 37;

            InitializeComponent();
        }

        /// <summary>
        /// The model instance whose PropertyChanged this control is attached to, kept so the same
        /// instance can be detached later.
        /// </summary>
        private SPL subscribedModel;

        private void SPLModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change triggers a full redraw, whichever property changed.
            RenderDiagram();
        }

        private void UnsubscribeModel()
        {
            if (subscribedModel != null)
            {
                subscribedModel.PropertyChanged -= SPLModel_PropertyChanged;
                subscribedModel = null;
            }
        }

        #region DependencyProperties

        public static readonly DependencyProperty SPLModelProperty =
            DependencyProperty.Register("SPLModel", typeof(SPL), typeof(SPLDiagram));

        /// <summary>SPLModel DependencyProperty Helper</summary>
        public SPL SPLModel
        {
            get { return (SPL)GetValue(SPLModelProperty); }
            set { SetValue(SPLModelProperty, value); }
        }
        #endregion

        #region ▄▄▄▄▄▄▄▄▄▄▄▄ Rendering ▄▄▄▄▄▄▄▄▄▄▄▄▄

        /// <summary>Render the diagram</summary>
        /// <param name="drawingContext">Parent DrawingContext</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            RenderDiagram();

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Everything drawn between RenderOpen and Close replaces renderDiagram's earlier content;
        /// without Close nothing is committed. With no model, the drawing is left empty.
        /// </summary>
        private void RenderDiagram()
        {
            var ctx = renderDiagram.RenderOpen();

            if (SPLModel != null)
            {                
                PointParam prms = new PointParam();               
                // Must run before DrawSplGridText, because drawing the grid sets the Ypos values
                // that the text pass reads.
                RenderBair(ctx);               
                DrawSplGridText(ctx, prms);
            }
            ctx.Close();
        }

        private void RenderBair(DrawingContext ctx)
        {
            // Sizes come from the model's ActualHeight and ActualWidth, not from this control's
            // own size.
            var height = SPLModel.ActualHeight;
            var width = SPLModel.ActualWidth;

            var alpha = 255;

            var backgroundColor = DrawingContent.SplBackgtoundColor;

            var backgroundBrush = new SolidColorBrush(Color.FromArgb((byte)alpha, backgroundColor.R, backgroundColor.G, backgroundColor.B));
            
            // A null brush means only the outline is stroked, with a 0.5-wide pen in the
            // background colour.
            ctx.DrawRectangle(null, new Pen(backgroundBrush, 0.5), new Rect(0, 0, width, height));
            DrawSPLGrid(ctx, width, height, (byte)alpha);
        }

        private void DrawSPLGrid(DrawingContext ctx, double width, double height, byte alpha)
        {
            if (SPLModel == null) return;
            var centerX = 0;

            var verticalAdjustment = 1.2;

            var grayColor = DrawingContent.SplGridColor;

            var grayPen = new Pen(new SolidColorBrush(Color.FromArgb(alpha, grayColor.R, grayColor.G,grayColor.B)), 1);

            // The lines for one label entry are collected into a single geometry and drawn with
            // one call.
            foreach (var wrtPoint in SPLModel.LabelInfo)
            {
                var tempGeometry = new StreamGeometry();
                tempGeometry.FillRule = FillRule.EvenOdd;
                using (var geometryContext = tempGeometry.Open() )
                {
                    switch (wrtPoint.Key.Text)
                    { 
                        
                        // Draws a fixed scale: i takes -8.4, -5.4, -2.4, 0.6 and 3.6, and stops at
                        // 6.6, giving five lines.
                        case "Refeence":
                            double i = -8.4;
                            while (i < 5.6)
                            {
                                // Maps i into height and writes it back into the label, so after
                                // the loop Ypos holds the last line's position (i = 3.6). Example:
                                // SplMinRangeAbs -8.4, MaximumRangeAbs 14, height 100 gives Ypos
                                // 100 for i = -8.4.
                                wrtPoint.Key.Ypos = ((1.0 - ((i - SPLModel.SplMinRangeAbs) / SPLModel.MaximumRangeAbs)) * height);

                                // Every line position is stretched by 1.2. The text pass uses the
                                // same factor, so labels line up with their lines.
                                var verticalGrid = (wrtPoint.Key.Ypos * verticalAdjustment);

                                if (SPLModel.IsSingleChannelMode)
                                {
                                    // Figures are open and unfilled; the LineTo segment is
                                    // stroked, so each figure is one plain horizontal line.
                                    geometryContext.BeginFigure(new Point(centerX, verticalGrid), false, false);
                                    geometryContext.LineTo(new Point(centerX * 1000000 + 0 * width, verticalGrid), true, false);                               
                                }
                                else
                                {
                                    geometryContext.BeginFigure(new Point(centerX, verticalGrid), false, false);
                                    // With centerX at 0, the line runs from x 0 to width / 2.
                                    geometryContext.LineTo(new Point(centerX * 1000000 + width/ 2, verticalGrid), true, false);
                                }
                                i += 3;
                            }
                            break;

                        default:
                            // This reuses the i declared in the first case, because all sections
                            // of a switch share one scope. Step must be positive or the loop never
                            // ends.
                            i= SPLModel.Step;
                            while (i <= SPLModel.MaximumRange)
                            {
                                // Example: Step 10, MaximumRange 40, SplMinRange 0, height 100
                                // gives Ypos 75, 50, 25 and 0, drawn at y 90, 60, 30 and 0. Ypos
                                // is left at 0.
                                wrtPoint.Key.Ypos = ((1.0 - ((i - SPLModel.SplMinRange) / SPLModel.MaximumRange)) * height);

                                var verticalGrid = (wrtPoint.Key.Ypos * verticalAdjustment);

                                geometryContext.BeginFigure(new Point(centerX, verticalGrid), false, false);
                                // With centerX at 0, the line spans the full width.
                                geometryContext.LineTo(new Point(centerX * 1000000 + width, verticalGrid), true, false);
                                i += SPLModel.Step;
                            }
                            break;
                    }
                }
                // Freezing makes the geometry read-only before it is handed to the drawing
                // context.
                tempGeometry.Freeze();
                ctx.DrawGeometry

                    (null, grayPen,tempGeometry);
            }
        }


        private void DrawSplGridText(DrawingContext ctx, PointParam prms)
        {
            // A disabled model gets a grid but no labels.
            if (!SPLModel.IsEnabled) return;

            // Inactive models draw their labels more faintly: alpha 120 instead of 220.
            var alpha = SPLModel.IsActive ? (byte)220 : (byte)120;

            var color = DrawingContent.SplLabelColor;
            var grayBrush = new SolidColorBrush(Color.FromArgb(alpha, color.R, color.G, color.B));
           
            foreach (var wrtPoint in SPLModel.LabelInfo)
            {
                FormattedText formattedText = null;
                switch (wrtPoint.Key.Text)
                {
                    case "Refeence":
                        {
                            // The seven fixed labels stack upward from the last reference line,
                            // one text height apart. "+8.4" sits just above the line and "-8.4"
                            // sits seven heights above it.
                            var verticalGrid = wrtPoint.Key.Ypos * 1.2;
                            formattedText = new FormattedText("+8.4", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - formattedText.Height));
                            formattedText = new FormattedText("+5.6", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 2 * formattedText.Height));
                            formattedText = new FormattedText("+2.8", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 3 * formattedText.Height));
                            formattedText = new FormattedText("✮0", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 4 * formattedText.Height));
                            formattedText = new FormattedText("-2.8", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 5 * formattedText.Height));
                            formattedText = new FormattedText("-5.6", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 6 * formattedText.Height));
                            formattedText = new FormattedText("-8.4", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12, grayBrush);
                            ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, verticalGrid - 7 * formattedText.Height));
                            break;
                        } 
                    default:
                        // Entries whose text is "0" get grid lines but no label.
                        if (wrtPoint.Key.Text == "0") continue;
                        formattedText = new FormattedText(wrtPoint.Key.Text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Mincho"), 12 , grayBrush);
                        // Each label sits one text height above its line, so its bottom edge
                        // touches the line.
                        ctx.DrawText(formattedText, new Point(SPLModel.LabelPosition, wrtPoint.Key.Ypos * 1.2 - formattedText.Height));
                        break;
                }
               
            }
        }
        #endregion
        #region ▄▄▄▄▄▄▄▄▄▄▄▄ MouseEvents ▄▄▄▄▄▄▄▄▄▄▄▄▄

        private void SPLDiagram_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only stores the press position; this handler does not start any drag state.
            mousePointDown2 = e.GetPosition(this);
        }

        private void SPLDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            // While mouseDown is set, moving the mouse removes the 37-unit floor set in the
            // constructor.
            if (mouseDown) this.MinHeight = 0;
        }

        /// <summary>
        /// MouseLeftButtonUp Event
        /// </summary>
        private void SPLDiagram_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion
    }
}
