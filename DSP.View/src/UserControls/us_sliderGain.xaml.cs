using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
	/// <summary>
	/// us_sliderGain.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class us_sliderGain : UserControl
	{
		#region @ VerticalSlider @

		/// <summary>
		/// Only loads the XAML. The slider and its background are defined there.
		/// </summary>
		public us_sliderGain()
		{
			InitializeComponent();
		}

		#endregion @ VerticalSlider @

	}
}
