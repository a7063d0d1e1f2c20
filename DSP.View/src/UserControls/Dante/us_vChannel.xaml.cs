namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// Interaction logic for us_vChannel.xaml
    /// </summary>
    public partial class us_vChannel
    {
        /// <summary>
        /// Holds no state; the owning panel reads its DataContext to find the DanteChan row.
        /// </summary>
        public us_vChannel()
        {
            InitializeComponent();
        }
    }
}
