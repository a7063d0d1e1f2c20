/*
 * Draws a gate as a horizontal line across the vertical middle of the control, with a dot at its
 * right end, painted directly in OnRender rather than through the path element's own geometry. The
 * caption follows the view model's FullGateName through a PropertyChanged subscription made on
 * Loaded. Opacity follows the preview flag and SliderPercent, and pointer moves and size changes
 * cause a redraw. Right-clicking on the path hit-tests the click and opens the shared edit-point
 * context menu.
 */
namespace DSP.View.UserControls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using DSP.Theme.Controls;
    using DSP.ViewModels;
    using DSP.Models;

    /// <summary>
    /// Interaction Logic for GateDiagram.xaml
    /// </summary>
    public partial class GateDiagram : DiagramBase {
        /// <summary>
        /// Last right-click position, relative to the path, and whether it landed on the path;
        /// replaced on every right click.
        /// </summary>
        private global::DSP.View.UserControls.GateDiagram.PointParam hitPoint;

        /// <summary>
        /// Both accessors cast ViewModel to GateViewModel, so any other view model type raises
        /// InvalidCastException here.
        /// </summary>
        public global::DSP.Models.Gate GateModel {
            get {
                return ((global::DSP.ViewModels.GateViewModel)(this.ViewModel)).Model;
            }
            set {
                ((global::DSP.ViewModels.GateViewModel)(this.ViewModel)).Model = value;
            }
        }

        public GateDiagram() {
            this.InitializeComponent();
            this.Loaded += new global::System.Windows.RoutedEventHandler(this.OnLoaded);
            this.PreviewChanged += (sender, e) => this.UpdateOpacity();
            this.InputPointerMoved += (sender, e) => this.UpdateInputPointer();
            this.path.MouseRightButtonDown += new global::System.Windows.Input.MouseButtonEventHandler(this.OnPathMouseRightButtonDown);
            // Assigns the edit-point menu to the path up front; the handler ignores its arguments,
            // so passing null is fine.
            this.OnPathMouseEnter(this, null);
        }

        /// <summary>
        /// Also called from OnLoaded with null arguments, which are ignored; a null or empty
        /// FullGateName gives an empty caption.
        /// </summary>
        private void OnViewModelPropertyChanged(object a, global::System.ComponentModel.PropertyChangedEventArgs c) {
            try {
                if (string.IsNullOrEmpty(((global::DSP.ViewModels.GateViewModel)(this.ViewModel)).FullGateName)) {
                    this.Caption = "";
                } else {
                    this.Caption = ((global::DSP.ViewModels.GateViewModel)(this.ViewModel)).FullGateName;
                }
            } catch (global::System.Exception) {
            }
        }

        private void UpdateOpacity() {
            try {
                // Preview hides the diagram completely; otherwise SliderPercent is used directly
                // as the opacity, which WPF reads on a 0 to 1 scale.
                if (this.IsPreview) {
                    this.Opacity = 0;
                } else {
                    this.Opacity = this.SliderPercent;
                }
            } catch (global::System.Exception) {
            }
        }

        private void UpdateInputPointer() {
            this.InvalidateVisual();
        }

        private void OnLoaded(object a, global::System.Windows.RoutedEventArgs c) {
            // Setup only runs for a visible control.
            if (this.IsVisible) {
                ((global::DSP.ViewModels.GateViewModel)(this.ViewModel)).IsChangingSync = false;
                global::System.ComponentModel.INotifyPropertyChanged notifier = this.ViewModel as global::System.ComponentModel.INotifyPropertyChanged;
                if (notifier != null) {
                    // Removing before adding keeps exactly one subscription when Loaded fires
                    // again, for example after the control is re-added to the tree.
                    notifier.PropertyChanged -= new global::System.ComponentModel.PropertyChangedEventHandler(this.OnViewModelPropertyChanged);
                    notifier.PropertyChanged += new global::System.ComponentModel.PropertyChangedEventHandler(this.OnViewModelPropertyChanged);
                }
                // Sets the caption at once instead of waiting for the first property change.
                this.OnViewModelPropertyChanged(this, null);
                this.SetValue(global::DSP.Theme.Controls.DiagramBase.StartIndicatorProperty, true);
            }
        }

        protected override void OnRender(global::System.Windows.Media.DrawingContext drawingContext) {
            try {
                // Base content is drawn first so the gate line and dot paint over it.
                base.OnRender(drawingContext);
                this.DrawCurve(drawingContext);
            } catch (global::System.Exception) {
            }
        }

        private void RefreshDiagram() {
            try {
                this.InvalidateVisual();
            } catch (global::System.Exception) {
            }
        }

        private void DrawCurve(global::System.Windows.Media.DrawingContext drawingContext) {
            try {
                // The pen in DrawGate reads this thickness, so it must be set before drawing.
                this.path.StrokeThickness = 2;
                this.DrawGate(drawingContext);
            } catch (global::System.Exception) {
            }
        }

        /// <summary>
        /// Example: at 200 by 50 the line runs from (3,25) to (197,25), inset 3 pixels from each
        /// side, and the dot sits at (197,25).
        /// </summary>
        private void DrawGate(global::System.Windows.Media.DrawingContext drawingContext) {
            try {
                global::System.Collections.Generic.List<global::System.Windows.Point> points = new global::System.Collections.Generic.List<global::System.Windows.Point>();
                global::System.Windows.Point start = new global::System.Windows.Point();
                start.X = 3;
                start.Y = (this.ActualHeight / 2);
                points.Add(start);
                points.Add(new global::System.Windows.Point(this.ActualWidth - 3, this.ActualHeight / 2));
                global::System.Windows.Media.StreamGeometry geometry = new global::System.Windows.Media.StreamGeometry();
                using (global::System.Windows.Media.StreamGeometryContext context = geometry.Open()) {
                    for (var index = 0; index < points.Count; index++) {
                        // The first point opens an unfilled, open figure, and every later point
                        // adds a stroked segment.
                        if (index == 0) {
                            context.BeginFigure(points[index], false, false);
                            continue;
                        }
                        context.LineTo(points[index], true, false);
                    }
                }
                // A frozen geometry cannot be changed afterwards, so WPF does not need to track it
                // for changes.
                geometry.Freeze();
                drawingContext.DrawGeometry(null, new global::System.Windows.Media.Pen(this.Foreground, this.path.StrokeThickness), geometry);
                global::DSP.View.UserControls.GateDiagram.PointParam endPoint = new global::DSP.View.UserControls.GateDiagram.PointParam();
                endPoint.Position = points[points.Count - 1];
                this.DrawPoint(drawingContext, endPoint);
            } catch (global::System.Exception) {
            }
        }

        private void DrawPoint(global::System.Windows.Media.DrawingContext drawingContext, global::DSP.View.UserControls.GateDiagram.PointParam point) {
            try {
                // Radius 4 gives an 8-pixel dot filled like the controlPoint element, with no
                // outline.
                drawingContext.DrawEllipse(this.controlPoint.Fill, null, point.Position, 4, 4);
            } catch (global::System.Exception) {
            }
        }

        private void OnPathMouseRightButtonDown(object a, global::System.Windows.Input.MouseButtonEventArgs c) {
            this.IsTabStop = true;
            this.path.Cursor = global::System.Windows.Input.Cursors.Hand;
            this.hitPoint = new global::DSP.View.UserControls.GateDiagram.PointParam();
            // Measured against the path so the hit test below uses the same coordinates.
            this.hitPoint.Position = c.GetPosition(this.path);
            // A non-null result means the click fell on the path's rendered shape.
            this.hitPoint.IsHit = global::System.Windows.Media.VisualTreeHelper.HitTest(this.path, this.hitPoint.Position) != null;
            if (this.hitPoint.IsHit) {
                // On the first hit the shared menu is attached and placed on this control; later
                // hits just reopen it.
                if (this.ContextMenu == null) {
                    this.ContextMenu = global::DSP.View.ViewResources.editPointMenu;
                    this.ContextMenu.PlacementTarget = this;
                    this.ContextMenu.IsOpen = true;
                } else {
                    this.ContextMenu.IsOpen = true;
                }
            }
        }

        private void OnPathMouseEnter(object a, global::System.Windows.Input.MouseEventArgs c) {
            this.path.ContextMenu = global::DSP.View.ViewResources.editPointMenu;
        }

        private void OnMouseEventsMouseLeftButtonDown(object a, global::System.Windows.Input.MouseButtonEventArgs c) {
        }

        /// <summary>
        /// Drawing coordinates come from ActualWidth and ActualHeight, so a resize needs a redraw.
        /// </summary>
        private void OnDiagramSizeChanged(object a, global::System.Windows.SizeChangedEventArgs c) {
            this.RefreshDiagram();
        }

        /// <summary>
        /// Pairs a position with a hit flag, for right-click hit tests and for the end-point dot.
        /// </summary>
        public class PointParam {
            public global::System.Windows.Point Position { get; set; }

            public bool IsHit { get; set; }
        }
    }

}
