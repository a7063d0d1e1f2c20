/*
 * Lays out ChanMixer items so they share the list's width evenly, and sets a mixer's gain from a
 * value scaled by 100. The width is recomputed on resize and reapplied when the tab's visibility
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DSP.Config;
using System.Windows.Markup;
using DSP.Common;
using System.Timers;
using DSP.Models;

namespace DSP.View.UserControls
{
    public partial class MixerOutputGain : UserControl
    {
        /// <summary>
        /// Last width computed by list_SizeChanged; it stays 0 until a resize happens with items
        /// present.
        /// </summary>
        double itemWidth = 0;
        public MixerOutputGain()
        {
            InitializeComponent();
        }

        private void list_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Splits the width evenly, with a 4 px margin each. Example: 400 px and 4 items give
            // 96. An empty list keeps the previous width, as there is no item to set.
            if (list.Items.Count > 0)
                itemWidth = list.ActualWidth / list.Items.Count - 4;
            for (int i = 0; i < list.Items.Count; i++)
            {
                ((ChanMixer)list.Items[i]).Width = itemWidth;
            }
        }

        private void tabControl_OutputGain_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reapplies the stored width, and is skipped while no width has been computed.
            if (itemWidth > 0)
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    ((ChanMixer)list.Items[i]).Width = itemWidth;
                }
            }
        }

        public void SetGainValue(int inputIndex, short gain)
        {
            ChanMixer mixer = list.Items[inputIndex] as ChanMixer;
            if (mixer != null)
            {
                // Integer division truncates toward zero: 1250 gives 12 and -150 gives -1. An item
                // that is not a ChanMixer is ignored.
                mixer.Gain = (short)(gain / 100);
            }
        }
    }
}
