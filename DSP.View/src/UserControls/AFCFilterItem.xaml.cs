/*
 * Fills a combo box with filter type choices chosen by the device type of a ChanAFC data context.
 * When the language changes, it rebuilds the list and rebinds itself. It subscribes to the static
 * CommonMsgManager.LanguageChanged event only while loaded. Its text box handlers block wheel
 * input and adjust key routing on read-only boxes.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    /// <summary>
    /// AFCFilterItem.xaml 的交互逻辑
    /// </summary>
    public partial class AFCFilterItem : UserControl
    {
        /// <summary>
        /// Keeps the last ChanAFC context so that the language handler can rebuild the list and
        /// restore the context after clearing it.
        /// </summary>
        private ChanAFC chanAFC;
        public AFCFilterItem()
        {
            InitializeComponent();

            this.DataContextChanged += AFCFilterItem_DataContextChanged;
            this.Loaded += AFCFilterItem_Loaded;
            this.Unloaded += AFCFilterItem_Unloaded;
        }

        private void AFCFilterItem_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler matters because a static event keeps a subscribed control alive
            // after it leaves the tree.
            CommonMsgManager.LanguageChanged -= CommonMsgManager_LanguageChanged;
        }

        private void AFCFilterItem_Loaded(object sender, RoutedEventArgs e)
        {

            CommonMsgManager.LanguageChanged += CommonMsgManager_LanguageChanged;
        }

        private void AFCFilterItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // A context that is not a ChanAFC sets this to null and leaves the list as it was.
                chanAFC = this.DataContext as ChanAFC;
                if (chanAFC != null)
                {
                    // The four listed models share one type list and CM_NT_1N_REC uses the 44D
                    // list; any other device keeps its current ItemsSource.
                    switch (chanAFC.DeviceType)
                    {
                        case EnumDeviceType.CM_2N_ATTHAE:
                        case EnumDeviceType.CM_2N_ATTHAE_F:
                        case EnumDeviceType.CM_4N_ATTHAE:
                        case EnumDeviceType.CM_2N_ATTHAE_S:
                            // init runs before the list is read, so the list is rebuilt,
                            // apparently with text for the current language, each time the context
                            // is set.
                            EnumAFCTypeClass.init();
                            cbox_typelist.ItemsSource = EnumAFCTypeClass.AFCTypeList;
                            break;
                        case EnumDeviceType.CM_NT_1N_REC:
                            EnumAFCTypeClass_44D.init();
                            cbox_typelist.ItemsSource = EnumAFCTypeClass_44D.AFCTypeList_44D;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void CommonMsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            if (chanAFC != null)
            {
                switch (chanAFC.DeviceType)
                {
                    case EnumDeviceType.CM_2N_ATTHAE:
                    case EnumDeviceType.CM_2N_ATTHAE_F:
                    case EnumDeviceType.CM_4N_ATTHAE:
                    case EnumDeviceType.CM_2N_ATTHAE_S:
                        EnumAFCTypeClass.init();
                        cbox_typelist.ItemsSource = EnumAFCTypeClass.AFCTypeList;
                        break;
                    case EnumDeviceType.CM_NT_1N_REC:
                        EnumAFCTypeClass_44D.init();
                        cbox_typelist.ItemsSource = EnumAFCTypeClass_44D.AFCTypeList_44D;
                        break;
                    default:
                        break;
                }
            }
            // Clearing and then restoring DataContext forces all bindings to re-evaluate with the
            // rebuilt list. It also raises DataContextChanged twice, so the switch runs again when
            // the context is restored.
            this.DataContext = null;
            this.DataContext = chanAFC;
        }

        private void MyTextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled in the preview stage stops the text box and its
            // containers from reacting to it.
            e.Handled = true;
        }

        private void MyTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt.IsReadOnly)
            {
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    // On a read-only box, Up and Down are left unhandled so the keys keep routing
                    // to other handlers.
                    e.Handled = false;
                }
            }
        }
    }
}
