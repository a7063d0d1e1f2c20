/*
 * Parameter item whose slider gets the divided points -24 and 12 after the XAML loads. This is
 * skipped in the designer.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DSP.Theme.Controls;

namespace DSP.View.UserControls;

public partial class GEQParamsItem : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public GEQParamsItem()
	{
		InitializeComponent();
		InitSlider();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void InitSlider()
	{
		if (!DesignerProperties.GetIsInDesignMode(this))
		{
			// This runs after InitializeComponent, which creates metroSlider.
			metroSlider.DividedPoints = new double[2] { -24.0, 12.0 };
		}
	}
}
