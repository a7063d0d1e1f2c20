/*
 * Draws a segmented decibel scale with one label and one border per step of IntervalSensitivity
 * from 0 up to MaxSensitivity, with a 0–100 slider laid over it. Sensitivity holds the selected
 * step index, not a dB value. MakeSlider(true) rebuilds the cells on Loaded and whenever
 * IntervalSensitivity changes. MakeSlider(false) runs when Sensitivity changes and only moves the
 * slider. Drag completion and loss of mouse capture map the slider position back to an index.
 * MaxSensitivity has no change callback, so a new maximum is only drawn at the next rebuild.
 */
using DSP.Theme.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    /// <summary>
    /// DetailSensitivityView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailSensitivityView : UserControl
    {
        /// <summary>
        /// Holds the upper slider percentage of each cell, in cell order, so a list index equals a
        /// step index.
        /// </summary>
        List<double> sliders = new List<double>();
        public static readonly DependencyProperty IntervalSensitivityProperty = DependencyProperty.Register("IntervalSensitivity", typeof(int), typeof(DetailSensitivityView), new PropertyMetadata(3, (s, e) =>
        {
            (s as DetailSensitivityView).MakeSlider(true);
        }));
        public static readonly DependencyProperty MaxSensitivityProperty = DependencyProperty.Register("MaxSensitivity", typeof(int), typeof(DetailSensitivityView), new PropertyMetadata(48));
        public static readonly DependencyProperty SensitivityProperty = DependencyProperty.Register("Sensitivity", typeof(short), typeof(DetailSensitivityView), new PropertyMetadata((short)0, (s, e) =>
        {
            (s as DetailSensitivityView).MakeSlider(false);
        }));

        public short Sensitivity
        {
            get { return (short)GetValue(SensitivityProperty); }
            set { SetValue(SensitivityProperty, value); }
        }

        public int MaxSensitivity
        {
            get { return (int)(GetValue(MaxSensitivityProperty)); }
            set { SetValue(MaxSensitivityProperty, value); }
        }

        public int IntervalSensitivity
        {
            get { return (int)(GetValue(IntervalSensitivityProperty)); }
            set { SetValue(IntervalSensitivityProperty, value); }
        }

        public DetailSensitivityView()
        {
            InitializeComponent();
            this.Loaded += DetailSensitivityView_Loaded;
        }

        private void DetailSensitivityView_Loaded(object sender, RoutedEventArgs e)
        {
            MakeSlider(true);
        }

        void MakeSlider(bool isInit)
        {
            // Integer division. With the defaults, 48 / 3 + 1 gives 17 cells labelled 0dB to 48dB.
            // An IntervalSensitivity of 0 throws DivideByZeroException.
            int cellNum = MaxSensitivity / IntervalSensitivity + 1;
            if (isInit)
            {
                labelPanel.Children.Clear();
                borderPanel.Children.Clear();
                sliders.Clear();

                for (int i = 0; i < cellNum; i++)
                {
                    Label l = new Label();
                    l.Content = (i * IntervalSensitivity).ToString() + "dB";
                    if (i == 1)
                    {
                        l.Margin = new Thickness(16, 0, 0, 0);
                    }
                    this.labelPanel.Children.Add(l);

                    // Only the outer corners of the first and last cells are rounded, so the row
                    // forms one rounded strip.
                    if (i == 0)
                    {
                        Border b = new Border();
                        b.Margin = new Thickness(0);
                        b.CornerRadius = new CornerRadius(4, 0, 0, 4);
                        this.borderPanel.Children.Add(b);
                    }
                    else if (i == cellNum - 1)
                    {
                        Border b = new Border();
                        b.CornerRadius = new CornerRadius(0, 4, 4, 0);
                        this.borderPanel.Children.Add(b);
                    }
                    else
                    {
                        Border b = new Border();
                        this.borderPanel.Children.Add(b);
                    }

                    // Each cell's bound is its share of 100. With 17 cells, cell 0 gets about
                    // 5.88, cell 1 gets about 11.76 and cell 16 gets exactly 100.
                    double d = ((i + 1) * 1.0 / (cellNum * 1.0)) * 100;
                    sliders.Add(d);
                }
                // Each cell is 50 wide with a 2-unit gap between cells, so 17 cells give 17*50 +
                // 16*2 = 882.
                this.mainGrid.Width = cellNum * 50 + (cellNum - 1) * 2;
            }

            // The last index is set to 100 directly. This lets it work even before Loaded has
            // filled sliders.
            if (Sensitivity == (cellNum - 1))
            {
                this.slider.Value = 100;
            }
            else
            {
                // Before the first rebuild the list is empty and the slider is left alone. After
                // it, a Sensitivity outside 0..Count-1 makes the indexer throw.
                if (sliders.Count != 0)
                {
                    this.slider.Value = sliders[Sensitivity];
                }
            }
        }

        private void slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Picks the first cell whose bound is at or above the slider value. With 17 cells, a
            // value of 10 selects cell 1, whose bound is 11.76.
            this.Sensitivity = (short)sliders.IndexOf(sliders.FirstOrDefault(s => s >= (sender as MetroSlider).Value));
        }

        private void slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // The same mapping as on drag completion runs when the slider loses mouse capture.
            this.Sensitivity = (short)sliders.IndexOf(sliders.FirstOrDefault(s => s >= (sender as MetroSlider).Value));
        }
    }
}
