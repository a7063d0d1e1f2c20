/*
 * Turns the control's rotateTransform between a minimum and a maximum angle in equal steps, one
 * step per level. Four dependency properties hold the angle range, the current level and the level
 * count. Setting MinmumAngle jumps the transform straight to that angle, while setting Level
 * animates it to that level's angle. Changing MaxmumAngle or TotalLevel alone does not move the
 * transform; the new values apply at the next Level change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DSP.View.UserControls;

public partial class gear : UserControl
{
	public static readonly DependencyProperty MinmumAngleProperty;

	public static readonly DependencyProperty MaxmumAngleProperty;

	public static readonly DependencyProperty LevelProperty;

	public static readonly DependencyProperty TotalLevelProperty;

	public double MinmumAngle
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (double)GetValue(MinmumAngleProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			SetValue(MinmumAngleProperty, value);
		}
	}

	public double MaxmumAngle
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (double)GetValue(MaxmumAngleProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			SetValue(MaxmumAngleProperty, value);
		}
	}

	public int Level
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (int)GetValue(LevelProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			SetValue(LevelProperty, value);
		}
	}

	public int TotalLevel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (int)GetValue(TotalLevelProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			SetValue(TotalLevelProperty, value);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static gear()
	{
		// The defaults are a 0 to 360 range, level 0 and a TotalLevel of 1. Only MinmumAngle and
		// Level have change callbacks.
		MaxmumAngleProperty = DependencyProperty.RegisterAttached(StringTable.Get(5154), typeof(double), typeof(gear), new FrameworkPropertyMetadata(360.0));
		MinmumAngleProperty = DependencyProperty.RegisterAttached(StringTable.Get(5180), typeof(double), typeof(gear), new FrameworkPropertyMetadata(0.0, OnMinmumAngleChanged));
		LevelProperty = DependencyProperty.RegisterAttached(StringTable.Get(5206), typeof(int), typeof(gear), new FrameworkPropertyMetadata(0, OnLevelChanged));
		TotalLevelProperty = DependencyProperty.RegisterAttached(StringTable.Get(5220), typeof(int), typeof(gear), new FrameworkPropertyMetadata(1));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public gear()
	{
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnMinmumAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d != null && d is gear gear)
		{
			// The angle is set directly, with no animation.
			gear.rotateTransform.Angle = (double)e.NewValue;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void OnLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d == null || d is not gear gear)
		{
			return;
		}
		// An empty or reversed range (MaxmumAngle not above MinmumAngle) leaves the angle
		// unchanged.
		double num = gear.MaxmumAngle - gear.MinmumAngle;
		if (num > 0.0)
		{
			// A TotalLevel of 1 makes the step infinite, and a TotalLevel of 0 or below makes it
			// negative; both skip the animation. For example, a range of 0 to 360 with TotalLevel
			// 5 gives a step of 90, so Level 2 targets 180.
			double num2 = num / (double)(gear.TotalLevel - 1);
			if (num2 > 0.0 && !double.IsInfinity(num2))
			{
				// Level is not clamped, so values above TotalLevel - 1 rotate past MaxmumAngle.
				double to = gear.MinmumAngle + (double)gear.Level * num2;
				DoubleAnimation animation = new DoubleAnimation
				{
					From = gear.rotateTransform.Angle,
					To = to,
					AccelerationRatio = 0.2,
					Duration = TimeSpan.FromSeconds(0.5)
				};
				// The animation starts from the current, possibly mid-animation, angle and eases
				// in over half a second. BeginAnimation replaces any animation already running on
				// Angle.
				gear.rotateTransform.BeginAnimation(RotateTransform.AngleProperty, animation);
			}
		}
	}
}
