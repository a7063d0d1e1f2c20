/*
 * Draws a compressor transfer curve from a Compress model and lets the user drag two handles to
 * edit its threshold and ratio. Each render recomputes the handle centres and hit boxes from the
 * model, then draws the curve, the shaded area under it and the handles. Mouse down picks a handle
 * by those hit boxes and captures the mouse. Mouse move turns the pointer position back into model
 * values and redraws, and mouse up ends the drag. Model property changes are handled on the
 * dispatcher and redraw the diagram, and two of them also mark a handle as selected.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DSP.Common;
using DSP.Models;
using DSP.Theme.Controls;

namespace DSP.View.UserControls;

public partial class CompressDiagram : DiagramBase
{
	/// <summary>
	/// Pairs a handle's centre (point) with its 12 by 12 hit box (rect). Instances compare by
	/// reference, since Equals is not overridden here.
	/// </summary>
	public class PointParam
	{
		public Rect rect;

		public Point point;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointParam()
		{
		}
	}

	private Compress compressModel;

	private PointParam thresholdPoint;

	private PointParam startPoint;

	private PointParam ratioPoint;

	/// <summary>
	/// Colour that replaces a handle's normal colour while that handle is selected.
	/// </summary>
	private Color selectedColor;

	/// <summary>
	/// The handle being dragged or last picked. It is not cleared on mouse up, so that handle keeps
	/// the selected colour after the drag.
	/// </summary>
	private PointParam selectedPoint;

	/// <summary>
	/// Set on every mouse down and cleared on mouse up. While it is set, mouse moves edit the
	/// selected handle instead of only updating the hover cursor.
	/// </summary>
	private bool isMouseDown;

	/// <summary>
	/// Alpha of the shaded area, chosen on each render: 50 normally, 20 when IsFlat.
	/// </summary>
	private byte fillAlpha;

	/// <summary>
	/// Alpha of the curve and handles, chosen on each render: 180 or 60 normally, 255 or 90 when
	/// Bypass, with the lower value when IsFlat.
	/// </summary>
	private byte lineAlpha;

	public Compress CompressModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return compressModel;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// The handler comes off the old model before the swap, so the old model stops
			// redrawing this control. A null value leaves the control unsubscribed, and OnRender
			// then draws nothing of the model.
			DetachEvents();
			compressModel = value;
			AttachEvents();
			InvalidateVisual();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public CompressDiagram()
	{
		thresholdPoint = new PointParam();
		startPoint = new PointParam();
		ratioPoint = new PointParam();
		selectedColor = Color.FromArgb(byte.MaxValue, (byte)41, (byte)109, (byte)246);
		isMouseDown = false;
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void AttachEvents()
	{
		if (CompressModel != null)
		{
			CompressModel.PropertyChanged += CompressModel_PropertyChanged;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DetachEvents()
	{
		if (CompressModel != null)
		{
			CompressModel.PropertyChanged -= CompressModel_PropertyChanged;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CompressModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// The work is queued on the dispatcher, so it runs later on the UI thread whichever thread
		// raised the event.
		Dispatcher.BeginInvoke(new Action(delegate
		{
			// Two of the watched property names also select the threshold or ratio handle, so it
			// draws in the selected colour. The third name only triggers a redraw.
			if (e.PropertyName == StringTable.Get(27168))
			{
				selectedPoint = thresholdPoint;
				InvalidateVisual();
			}
			else if (e.PropertyName == StringTable.Get(27232))
			{
				selectedPoint = ratioPoint;
				InvalidateVisual();
			}
			else if (e.PropertyName == StringTable.Get(2404))
			{
				InvalidateVisual();
			}
		}));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
		if (CompressModel != null)
		{
			fillAlpha = (byte)((!base.IsFlat) ? 50u : 20u);
			if (CompressModel.Bypass)
			{
				lineAlpha = (byte)((!base.IsFlat) ? 255u : 90u);
			}
			else
			{
				lineAlpha = (byte)((!base.IsFlat) ? 180u : 60u);
			}
			// A brush with zero alpha is invisible but still takes part in WPF hit testing, so
			// mouse events over empty parts of the plot area reach this control.
			drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0), base.CoordinateRect);
			// Points are refreshed first because every draw step and the mouse hit tests read
			// them. The handles are drawn last so they sit above the curve and the fill.
			UpdatePoints();
			DrawCurve(drawingContext);
			DrawFill(drawingContext);
			DrawRatioHandle(drawingContext);
			DrawThresholdHandle(drawingContext);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawThresholdHandle(DrawingContext drawingContext)
	{
		if (!base.CanChangeValue)
		{
			return;
		}
		// Radii 6 and 4 combined with the EvenOdd rule leave a 2-pixel ring with a hole in the
		// middle.
		EllipseGeometry ellipseGeometry = new EllipseGeometry(thresholdPoint.point, 6.0, 6.0);
		EllipseGeometry ellipseGeometry2 = new EllipseGeometry(thresholdPoint.point, 4.0, 4.0);
		GeometryGroup geometryGroup = new GeometryGroup
		{
			FillRule = FillRule.EvenOdd,
			Children = { ellipseGeometry, ellipseGeometry2 }
		};
		// Colour priority: the selected colour wins, otherwise the handle is cyan under Bypass,
		// otherwise white at lineAlpha.
		Color color = default(Color);
		if (CompressModel.Bypass)
		{
			color = Color.FromArgb(byte.MaxValue, (byte)6, (byte)190, (byte)250);
		}
		else
		{
			color = Color.FromArgb(lineAlpha, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
		if (selectedPoint != null && selectedPoint.Equals(thresholdPoint))
		{
			color = selectedColor;
		}
		drawingContext.DrawGeometry(new SolidColorBrush(color), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0), geometryGroup);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdatePoints()
	{
		// The curve always starts at the bottom-left corner of the coordinate area.
		startPoint.point = new Point(base.CoordinateRect.Left, base.CoordinateRect.Bottom);
		ratioPoint.point.X = GetX(0.0);
		// The ratio handle's X is GetX(0.0). Its Y is the threshold plus the span from threshold
		// to GetMaxFreq() divided by Ratio. For example, threshold -20, ratio 4 and GetMaxFreq()
		// returning 0 give -20 + 20 / 4 = -15.
		ratioPoint.point.Y = GetY(CompressModel.Threshold + (GetMaxFreq() - CompressModel.Threshold) / CompressModel.Ratio);
		ratioPoint.rect = new Rect(ratioPoint.point.X - 6.0, ratioPoint.point.Y - 6.0, 12.0, 12.0);
		// The same Threshold value feeds both GetX and GetY, and the hit box is centred on the
		// resulting point.
		double x = GetX(CompressModel.Threshold);
		double y = GetY(CompressModel.Threshold);
		thresholdPoint.point = new Point(x, y);
		thresholdPoint.rect = new Rect(x - 6.0, y - 6.0, 12.0, 12.0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawRatioHandle(DrawingContext drawingContext)
	{
		if (!base.CanChangeValue)
		{
			return;
		}
		EllipseGeometry ellipseGeometry = new EllipseGeometry(ratioPoint.point, 6.0, 6.0);
		EllipseGeometry ellipseGeometry2 = new EllipseGeometry(ratioPoint.point, 4.0, 4.0);
		GeometryGroup geometryGroup = new GeometryGroup
		{
			FillRule = FillRule.EvenOdd,
			Children = { ellipseGeometry, ellipseGeometry2 }
		};
		Color color = default(Color);
		if (CompressModel.Bypass)
		{
			color = Color.FromArgb(byte.MaxValue, (byte)6, (byte)190, (byte)250);
		}
		else
		{
			color = Color.FromArgb(lineAlpha, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
		if (selectedPoint != null && selectedPoint.Equals(ratioPoint))
		{
			color = selectedColor;
		}
		drawingContext.DrawGeometry(new SolidColorBrush(color), new Pen(new SolidColorBrush(Color.FromArgb(0, 6, 190, 250)), 1.0), geometryGroup);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawCurve(DrawingContext drawingContext)
	{
		SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(lineAlpha, byte.MaxValue, byte.MaxValue, byte.MaxValue));
		if (CompressModel.Bypass)
		{
			brush = new SolidColorBrush(Color.FromArgb(lineAlpha, (byte)6, (byte)190, (byte)250));
		}
		// Two segments are drawn: one from the bottom-left corner to the threshold handle, then
		// one on to the ratio handle.
		drawingContext.DrawLine(new Pen(brush, 1.5), startPoint.point, thresholdPoint.point);
		drawingContext.DrawLine(new Pen(brush, 1.5), thresholdPoint.point, ratioPoint.point);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DrawFill(DrawingContext drawingContext)
	{
		StreamGeometry streamGeometry = new StreamGeometry();
		using StreamGeometryContext streamGeometryContext = streamGeometry.Open();
		// This closed polygon (bottom-left, threshold, ratio, bottom-right, back to bottom-left)
		// fills the area under the curve. Its edges are unstroked, and its pen has zero width.
		streamGeometryContext.BeginFigure(startPoint.point, isFilled: true, isClosed: true);
		streamGeometryContext.LineTo(thresholdPoint.point, isStroked: false, isSmoothJoin: true);
		streamGeometryContext.LineTo(ratioPoint.point, isStroked: false, isSmoothJoin: true);
		streamGeometryContext.LineTo(new Point(base.CoordinateRect.Right, base.CoordinateRect.Bottom), isStroked: false, isSmoothJoin: true);
		streamGeometryContext.LineTo(new Point(base.CoordinateRect.Left, base.CoordinateRect.Bottom), isStroked: false, isSmoothJoin: true);
		streamGeometryContext.Close();
		// The fill is cyan under Bypass and grey otherwise.
		SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(fillAlpha, (byte)6, (byte)190, (byte)250));
		if (!CompressModel.Bypass)
		{
			brush = new SolidColorBrush(Color.FromArgb(fillAlpha, (byte)137, (byte)137, (byte)137));
		}
		drawingContext.DrawGeometry(brush, new Pen(new SolidColorBrush(Color.FromArgb(lineAlpha, (byte)6, (byte)190, (byte)250)), 0.0), streamGeometry);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Diagram_MouseDown(object sender, MouseButtonEventArgs e)
	{
		if (selectedPoint != null)
		{
			lock (selectedPoint)
			{
				selectedPoint = null;
			}
		}
		// The flag is set even when no handle is hit. In that case moves change nothing, not even
		// the cursor, until mouse up.
		isMouseDown = true;
		// Threshold is tested first, so it wins where the two hit boxes overlap. Capturing the
		// mouse keeps move and up events arriving when the pointer leaves the control.
		if (thresholdPoint.rect.Contains(e.GetPosition(this)))
		{
			selectedPoint = thresholdPoint;
			e.Handled = true;
			CaptureMouse();
		}
		else if (ratioPoint.rect.Contains(e.GetPosition(this)))
		{
			selectedPoint = ratioPoint;
			e.Handled = true;
			CaptureMouse();
		}
		InvalidateVisual();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Diagram_MouseMove(object sender, MouseEventArgs e)
	{
		try
		{
			// In flat mode the diagram neither drags handles nor changes the cursor.
			if (base.IsFlat)
			{
				return;
			}
			Dispatcher.BeginInvoke(new Action(delegate
			{
				if (isMouseDown)
				{
					if (selectedPoint != null)
					{
						// selectedPoint is read again after the DoEvents call, since the field may
						// have changed before this point.
						DispatcherHelper.DoEvents();
						if (selectedPoint != null)
						{
							if (selectedPoint.Equals(thresholdPoint))
							{
								// GetdB maps only the pointer's Y back to a level, so the
								// threshold follows vertical movement alone.
								CompressModel.Threshold = GetdB(e.GetPosition(this).Y);
							}
							else if (selectedPoint.Equals(ratioPoint) && thresholdPoint.point.Y > e.GetPosition(this).Y)
							{
								// The ratio is the horizontal run from the threshold handle to the
								// right edge divided by the rise to the pointer. For example, a
								// run of 200 and a pointer 50 above the handle gives 4. The guard
								// above keeps the divisor positive.
								CompressModel.Ratio = (base.CoordinateRect.Right - thresholdPoint.point.X) / (thresholdPoint.point.Y - e.GetPosition(this).Y);
							}
							Cursor = Cursors.SizeAll;
							InvalidateVisual();
						}
					}
				}
				else if (thresholdPoint.rect.Contains(e.GetPosition(this)) || ratioPoint.rect.Contains(e.GetPosition(this)))
				{
					Cursor = Cursors.SizeAll;
				}
				else
				{
					Cursor = Cursors.Arrow;
				}
			}));
		}
		catch (Exception)
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Diagram_MouseUp(object sender, MouseButtonEventArgs e)
	{
		// selectedPoint is left unchanged, so the released handle stays highlighted.
		isMouseDown = false;
		ReleaseMouseCapture();
	}
}
