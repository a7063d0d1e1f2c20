/*
 * Edits one or more labels through a single set of controls and copies every change onto all of
 * them. The constructor fills the font and color lists from the first label and caches each
 * label's reflected property list. BindData clones one label and binds the controls to that clone.
 * The radio buttons and color picker write into the clone, and its PropertyChanged handler pushes
 * each changed property onto every label by matching property names. Because the constructor reads
 * the first label, the list must hold at least one label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using JALRENOR.Theme.Controls;
using System.Windows.Media;
using DSP.User.Models;
using DSP.Models;
using Model = DSP.Models;
using SimpleMvvmToolkit;
using DSP.ViewModels;
using ColorPicker;
using ObjectModel = System.Collections.ObjectModel;
using System.Windows.Controls;
using DSP.Config;
using JALRENOR.Common;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Threading;
using Newtonsoft.Json;
namespace JALRENOR.View.Dialogs.User
{
    public partial class us_labelProperty : us_baseProperty
    {
        private LabelPropertyViewModel _vm;
        private List<UserLabel> _list;
        private UserLabel _BindTarget;
        /// <summary>
        /// One property array per label, in the same order as _list, so the handler can pair each
        /// array with the label at the same index.
        /// </summary>
        private List<PropertyInfo[]> _prop=new List<PropertyInfo[]>();
        /// <summary>
        /// Properties of the clone, used to read the new value when the clone raises
        /// PropertyChanged.
        /// </summary>
        private PropertyInfo[] _PlaceHolder_;
        private bool _Loaded = false;
        /// <summary>
        /// Set while BindPicker moves the picker itself, so ColorChange ignores the resulting
        /// events and does not write the shown color back into the clone.
        /// </summary>
        private bool _UpdatingPicker = false;
        public us_labelProperty(List<UserLabel> list)
        {
            _vm=new LabelPropertyViewModel();
            this.InitializeComponent();
            _list = list;
            BindFont();
            BindColorList();
            foreach(UserLabel ul in _list){
                _prop.Add(ul.GetType().GetProperties());
            }
        }

        public override void BindData(object data)
        {
            UserLabel _binddata = data as UserLabel;
            if (_binddata != null)
            {
                // The controls edit a clone, not the label itself. Changes reach the labels only
                // through TextProperty_PropertyChanged.
                _BindTarget = _binddata.Clone() as UserLabel;
                _PlaceHolder_ = _BindTarget.GetType().GetProperties();
                base.DataContext = _BindTarget;
                list.DataContext =_vm;
                _vm.MUserLabel = _binddata;
                // The indexes follow the order BindColorList added the items: 0 border, 1
                // foreground, 2 background.
                _vm.ColorList[0].SelectedColor = _binddata.MBorderBrush;
                _vm.ColorList[1].SelectedColor = _binddata.Foreground;
                _vm.ColorList[2].SelectedColor = _binddata.Background;

                // On the first call the handler is attached only after these steps. Checking a
                // radio button already writes to the clone, and that write is not copied to the
                // labels.
                BindHAlign();
                BindVAlign();
                BindPicker();
                // Removing the handler before adding it keeps a repeated BindData on the same
                // clone from attaching it twice.
                _BindTarget.PropertyChanged -= TextProperty_PropertyChanged;
                _BindTarget.PropertyChanged += TextProperty_PropertyChanged;
            }
            // Runs even when data is not a UserLabel.
            base.BindData(data);
        }

        /// <summary>
        /// Copies one changed property from the clone onto every label. For example, a change to
        /// Background reads the clone's Background once per label and writes it into _list[0],
        /// _list[1] and so on by reflection. It relies on _prop and _list having the same order and
        /// length.
        /// </summary>
        void TextProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(sender,e);
            int index = 0;
            foreach (PropertyInfo[] pro in _prop)
            {
                PropertyInfo res=pro.FirstOrDefault(a=>a.Name==e.PropertyName);
                object result=_PlaceHolder_.FirstOrDefault(a=>a.Name==e.PropertyName).GetValue(_BindTarget,null);
                res.SetValue(_list[index],result,null);
                index++;
            }
        }

        private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the first label only on the first Loaded event. Later Loaded events keep the
            // current binding.
            if (!_Loaded)
                BindData(_list[0]);
            _Loaded = true;
        }

        private void BindHAlign()
        {
            if (_list[0] == null)
            {
                return;
            }
            // Alignments other than the three listed leave all three buttons unchecked.
            switch (_list[0].ContentHAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    btn_hleft.IsChecked = true;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    btn_hcenter.IsChecked = true;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    btn_hright.IsChecked = true;
                    break;
            }
        }

        private void BindVAlign()
        {
            if (_list[0] == null)
            {
                return;
            }
            switch (_list[0].ContentVAlignment)
            {
                case System.Windows.VerticalAlignment.Top:
                    btn_vleft.IsChecked = true;
                    break;
                case System.Windows.VerticalAlignment.Center:
                    btn_vcenter.IsChecked = true;
                    break;
                case System.Windows.VerticalAlignment.Bottom:
                    btn_vright.IsChecked = true;
                    break;
            }
        }



        /// <summary>
        /// Builds the three color entries from the first label, in the order border, foreground,
        /// background. BindData reads them back by these positions.
        /// </summary>
        private void BindColorList()
        {
            ColorItem item = new ColorItem();
            // TryFindResource returns null when the key is missing, and then ToString throws here.
            item.Title = this.TryFindResource(Constant.Constant.STRKEY_PROPERTIES_BORDERCOLOR).ToString();
            item.SelectedColor = _list[0].MBorderBrush;
            item.BrushType = Enum_BrushType.BORDERBRUSH;
            _vm.ColorList.Add(item);

            ColorItem item1 = new ColorItem();
            item1.Title = this.TryFindResource(Constant.Constant.STRKEY_PROPERTIES_FOREFONTCOLOR).ToString();
            item1.SelectedColor = _list[0].Foreground;
            item1.BrushType = Enum_BrushType.FOREGROUND;
            _vm.ColorList.Add(item1);

            ColorItem item2 = new ColorItem();
            item2.Title = this.TryFindResource(Constant.Constant.STRKEY_PROPERTIES_BACKCOLOR).ToString();
            item2.SelectedColor = _list[0].Background;
            item2.BrushType = Enum_BrushType.BACKGROUND;
            _vm.ColorList.Add(item2);

            list.SelectedIndex = 0;
        }

        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            ColorChange(e, false);
        }

        private void colorPicker_LastSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            ColorChange(e, true);
        }

        /// <summary>
        /// Handles both picker events. IsEnd is true for LastSelectedColorChanged and routes the
        /// color to the End_ property of the same brush. The plain SelectedColorChanged event
        /// writes the live property.
        /// </summary>
        private void ColorChange(RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e, bool IsEnd)
        {
            if (_UpdatingPicker) return;
            ColorItem item = list.SelectedItem as ColorItem;
            if (item != null)
            {
                Brush brush = new SolidColorBrush(e.NewValue);
                // When the entry has no color yet, the alpha is forced to 255. For example, a
                // picked #80FF0000 becomes #FFFF0000 in both the brush and the picker.
                if (item.SelectedColor == null)
                {
                    brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                    colorPicker.SelectedColor = System.Windows.Media.Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }
                item.SelectedColor = brush;

                //绑定图形所对应颜色想
                switch (item.BrushType)
                {
                    case Enum_BrushType.BACKGROUND:
                        if (IsEnd)
                            _BindTarget.End_Background = item.SelectedColor;
                        else
                            _BindTarget.Background = item.SelectedColor;
                        break;
                    case Enum_BrushType.FOREGROUND:
                        if (IsEnd)
                            _BindTarget.End_Foreground = item.SelectedColor;
                        else
                            _BindTarget.Foreground = item.SelectedColor;
                        break;
                    case Enum_BrushType.BORDERBRUSH:
                        if (IsEnd)
                            _BindTarget.End_BorderBrush = item.SelectedColor;
                        else
                            _BindTarget.MBorderBrush = item.SelectedColor;
                        break;
                }
            }
        }
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindPicker();
        }

        /// <summary>
        /// Shows the selected entry's color on the picker, or opaque white when it has none. The
        /// flag stays set only around the assignment, so the picker's change event does not write
        /// into the clone.
        /// </summary>
        private void BindPicker()
        {
            ColorItem item = list.SelectedItem as ColorItem;
            if (item != null)
            {
                _UpdatingPicker = true;
                if (item.SelectedColor == null)
                {
                    colorPicker.SelectedColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#ffffffff");
                }
                else
                    colorPicker.SelectedColor = (item.SelectedColor as SolidColorBrush).Color;
                _UpdatingPicker = false;
            }
        }

        private void test_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Lists the installed font families by name. Each WPF FontFamily built from a name is a
        /// key, and the name is its value, so the combo box gets both.
        /// </summary>
        private void BindFont()
        {
            Dictionary<FontFamily, string> fontdic = new Dictionary<FontFamily, string>();
            var fonts = new InstalledFontCollection();
            System.Drawing.FontFamily[] fontFamilies = fonts.Families;
            foreach (var fontFamily in fontFamilies)
            {
                string name = fontFamily.Name;
                fontdic.Add(new FontFamily(name), name);
            }
            cbox_font.ItemsSource = fontdic;
        }

        #region 水平方位
        /// <summary>
        /// Checking a horizontal button writes its alignment into the clone. Once the handler is
        /// attached, the value goes on to every label.
        /// </summary>
        private void btn_hleft_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentHAlignment = System.Windows.HorizontalAlignment.Left;
        }

        private void btn_hcenter_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentHAlignment = System.Windows.HorizontalAlignment.Center;
        }

        private void btn_hright_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentHAlignment = System.Windows.HorizontalAlignment.Right;
        }
        #endregion


        #region 垂直方位
        /// <summary>
        /// The button names say left, center and right, but they set Top, Center and Bottom.
        /// </summary>
        private void btn_vleft_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentVAlignment = System.Windows.VerticalAlignment.Top;
        }

        private void btn_vcenter_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentVAlignment = System.Windows.VerticalAlignment.Center;
        }

        private void btn_vright_Checked(object sender, RoutedEventArgs e)
        {
            _BindTarget.ContentVAlignment = System.Windows.VerticalAlignment.Bottom;
        }
        #endregion
    }
}
