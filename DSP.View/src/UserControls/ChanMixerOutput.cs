/*
 * Hosts a slider and keeps a scale brush sized to the slider whenever the control is resized.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DSP.Theme.Controls;

namespace DSP.View.UserControls;

public partial class ChanMixerOutput : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ChanMixerOutput()
	{
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ChanMixerOutput_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		// The brush viewport is 5 wide, starts at (7, 16) and is 38 shorter than the slider.
		scaleBrush.Viewport = new Rect(7.0, 16.0, 5.0, metroSlider.ActualHeight - 38.0);
	}
}
