/*
 * Shows the camera-follow settings for one device, keyed by its IP. It takes two follow models
 * from ParamManagerCollection, an automixer model and a meeting-system model, and binds each to
 * its own header and content area. Two check boxes choose between them. Their handlers flip the
 * other box, raise FollowModelChanged and keep at least one box checked. Whenever the selection, a
 * model's item count, the list size or the view's visibility changes, Window_SizeChanged
 * recomputes each camera item's width and height from the parent grid and the list width.
 */
using DSP.Common;
using DSP.Models;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// CamFollowCollection.xaml 的互動邏輯
    /// </summary>
    public partial class CamFollowCollection : Theme.Controls.BaseView
    {
        /// <summary>
        /// Device key used for every ParamManagerCollection.DicParamManager lookup in this view.
        /// </summary>
        private IPAddress demoip;

        private AutoMixerCamFollowModel automixerFollowModel;

        private MeetingSystemModel meetingFollowModel;

        /// <summary>
        /// Raised by the check box selection handlers, carrying a follow model in
        /// FollowModelChangeEventArgs.
        /// </summary>
        public event EventHandler<FollowModelChangeEventArgs> FollowModelChanged;

        public CamFollowCollection(IPAddress _demoip, Config.EnumDeviceType _deviceType)
        {
            // Assigned before the lookups below, which all index the dictionary by this IP.
            this.demoip = _demoip;
            InitializeComponent();
            this.automixerFollowModel = ParamManagerCollection.DicParamManager[this.demoip].automixerFollowModel;
            this.meetingFollowModel = ParamManagerCollection.DicParamManager[this.demoip].meetingSystemFollowModel;
            // Builds the automixer camera list and marks the automixer model as selected when the
            // view is constructed.
            this.automixerFollowModel.InitCamsList();
            this.automixerFollowModel.IsModelSelected = true;

            this.atsAutomixerContent.DataContext = automixerFollowModel;
            this.atsAutomixerHeader.DataContext = automixerFollowModel;

            //会议系统控件绑定请求的viewmodel
            this.meetingSystemContent.DataContext = meetingFollowModel;
            this.meetingSystemCommonSetting.DataContext = meetingFollowModel.TransportSetting;
            this.meetingSystemHeader.DataContext = meetingFollowModel;

            // Both models share one handler, so a change in either model's item count re-runs the
            // size calculation.
            this.automixerFollowModel.ShouItemNumChangeEvent += MeetingFollowModel_ShouItemNumChangeEvent;
            this.meetingFollowModel.ShouItemNumChangeEvent += MeetingFollowModel_ShouItemNumChangeEvent;

            this.IsVisibleChanged += CamFollowCollection_IsVisibleChanged;
        }

        private void CamFollowCollection_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Sizes are recomputed only when the view becomes visible, because collapsed elements
            // report an ActualHeight and ActualWidth of zero.
            if (this.Visibility == Visibility.Visible)
            {
                MeetingFollowModel_ShouItemNumChangeEvent(null, null);
            }
        }

        private void MeetingFollowModel_ShouItemNumChangeEvent(object sender, EventArgs e)
        {
            Window_SizeChanged(null, null);
        }

        public void load()
        {
            var followModel = ParamManagerCollection.DicParamManager[demoip].automixerFollowModel;
            // Binds the whole view to the automixer model of the same device, replacing any
            // earlier DataContext.
            this.DataContext = followModel;
        }

        /// <summary>
        /// 设置当前跟随列表每一个item的宽高
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both sender and e are ignored, so other handlers can call this with nulls. Any
            // exception is swallowed and the item sizes stay as they were: no Grid ancestor, a
            // grid with fewer than three rows, a null IsChecked, or an index past the end of
            // ChannelCamList.
            try
            {
                if (AtsAutoMixerCheckBox.IsChecked.Value)
                {
                    Grid parentControl = Theme.Controls.TreeHelper.TryFindParent<Grid>(this.Parent);
                    // The combined height of grid rows 1 and 2 is shared among ShouItemNum items:
                    // rows of 300 and 100 with ShouItemNum 4 give 100 per item.
                    var height = (parentControl.RowDefinitions[1].ActualHeight + parentControl.RowDefinitions[2].ActualHeight) / ParamManagerCollection.DicParamManager[demoip].automixerFollowModel.ShouItemNum;
                    // Two items per row: a list 400 wide gives 400 / 2 - 2.2 = 197.8.
                    var width = (double)list.ActualWidth / 2 - 2.2;
                    // The loop counts the list's items but indexes ChannelCamList, so it depends
                    // on the two having the same length.
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        this.automixerFollowModel.ChannelCamList[i].Height = height;
                        this.automixerFollowModel.ChannelCamList[i].Width = width;
                    }
                }
                else if (meetingSysCheckBox.IsChecked.Value)
                {

                    Grid parentControl = Theme.Controls.TreeHelper.TryFindParent<Grid>(this.Parent);
                    // Same calculation as the automixer branch, using the meeting-system model's
                    // ShouItemNum and the MeetingSystemList width.
                    var height = (parentControl.RowDefinitions[1].ActualHeight + parentControl.RowDefinitions[2].ActualHeight) / ParamManagerCollection.DicParamManager[demoip].meetingSystemFollowModel.ShouItemNum;
                    var width = (double)MeetingSystemList.ActualWidth / 2 - 2.2;
                    for (int i = 0; i < MeetingSystemList.Items.Count; i++)
                    {
                        this.meetingFollowModel.ChannelCamList[i].Height = height;
                        this.meetingFollowModel.ChannelCamList[i].Width = width;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any resize of the list triggers a full recomputation of the item sizes.
        /// </summary>
        private void list_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Window_SizeChanged(sender, e);
        }

        private void meetSys_select(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            // While meetingSysCheckBox is still null, the toggle and the event are skipped, but
            // the resize call below still runs.
            if (meetingSysCheckBox != null)
            {
                // Sets the meeting-system box to the opposite of the sender's state.
                meetingSysCheckBox.IsChecked = !checkBox.IsChecked;
                FollowModelChanged(this, new FollowModelChangeEventArgs(automixerFollowModel));
            }
            Window_SizeChanged(null, null);
        }

        private void ats_select(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            // Sets the automixer box to the opposite of the sender's state, then resizes for the
            // newly shown list.
            AtsAutoMixerCheckBox.IsChecked = !checkBox.IsChecked;
            FollowModelChanged(this, new FollowModelChangeEventArgs(meetingFollowModel));
            Window_SizeChanged(null, null);
        }

        /// <summary>
        /// Click fires after the box toggles, so an unchecked result is undone and the user cannot
        /// clear this box by clicking it.
        /// </summary>
        private void AtsAutoMixerCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (AtsAutoMixerCheckBox.IsChecked == false)
            {
                AtsAutoMixerCheckBox.IsChecked = true;
            }
        }

        /// <summary>
        /// Stops both boxes from being clear at once: if the meeting-system box is also unchecked,
        /// it is checked.
        /// </summary>
        private void AtsAutoMixerCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (meetingSysCheckBox.IsChecked == false)
            {
                meetingSysCheckBox.IsChecked = true;
            }
        }

        /// <summary>
        /// Mirror of AtsAutoMixerCheckBox_Unchecked: the automixer box is re-checked when both
        /// would otherwise be clear.
        /// </summary>
        private void MeetingSystem_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AtsAutoMixerCheckBox.IsChecked == false)
            {
                AtsAutoMixerCheckBox.IsChecked = true;
            }
        }

        private void MeetingSystem_Click(object sender, RoutedEventArgs e)
        {
            if (meetingSysCheckBox.IsChecked == false)
            {
                meetingSysCheckBox.IsChecked = true;
            }
        }
    }
    /// <summary>
    /// Carries the follow model passed by the raising handler in currentModel.
    /// </summary>
    public class FollowModelChangeEventArgs : EventArgs
    {
        public BaseFollowModel currentModel;
        public FollowModelChangeEventArgs(BaseFollowModel followModel)
        {
            this.currentModel = followModel;
        }
    }

    public class CheckToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The value is cast to Boolean, so a null or non-Boolean value throws. True maps to
        /// Visible and false to Collapsed, which releases the element's layout space.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Boolean check = (Boolean)value;
            if (check == true)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter: binding back from Visibility is not supported.
            throw new NotSupportedException();
        }
    }
}
