/*
 * Base for the blocks placed on the panel editing canvas. Subclasses call InitElement to build a
 * 160×80 box with a 30-pixel header row, a sub-header and a round port; panels also call
 * InitPannelMenu to add a copy/paste context menu. Presses on the port and clicks on the menu
 * items are raised as events with the element as sender, so the canvas decides what happens.
 * Static helpers turn stored menu records (a type byte plus GB2312 name bytes) into GainMenu,
 * MuteMenu or PresetMenu objects. They also give a PannelBase a fresh menu collection before it is
 * refilled.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DSP.Models;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// 面板编辑画布（wnd_pannel）上的编辑元素：面板、设备与连线的基类
    /// </summary>
    public class BaseEditElement : UserControl
    {
        /// <summary>
        /// Both text blocks exist from construction, so Header and SubHeader can be set at any
        /// time. They only appear once InitElement places them in the grid.
        /// </summary>
        private TextBlock header = new TextBlock() { Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
        private TextBlock subHeader = new TextBlock() { Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
        private bool isSelected;

        /// <summary>
        /// 元素ID：面板与设备为其IP地址的数值，连线为序号
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// 标题（名称）
        /// </summary>
        public string Header
        {
            get { return header.Text; }
            set { header.Text = value; }
        }

        /// <summary>
        /// 副标题（IP地址）
        /// </summary>
        public string SubHeader
        {
            get { return subHeader.Text; }
            set { subHeader.Text = value; }
        }

        /// <summary>
        /// 是否选中，选中时显示红框
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The visual is invalidated as well so that a subclass's own drawing is redone.
                // For example, dus_line picks its line colour from IsSelected in OnRender.
                BorderBrush = value ? Brushes.Red : Brushes.Gray;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 端口上按下鼠标（面板由此开始画连线）
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> PortMouseDown;

        /// <summary>
        /// 面板、面板菜单的复制与粘贴（右键菜单）
        /// </summary>
        public event EventHandler<EventArgs> PannelCopyed;
        public event EventHandler<EventArgs> MenuDataCopyed;
        public event EventHandler<EventArgs> MenuDataPasted;

        /// <summary>
        /// 生成元素外观：高30的标题栏，其下为副标题，端口在左侧（设备）或右侧（面板）的中部
        /// </summary>
        protected void InitElement(string title, bool portRight)
        {
            Width = 160;
            Height = 80;
            Background = Brushes.WhiteSmoke;
            BorderThickness = new Thickness(1);
            // Going through the setter rather than the field gives the initial gray border.
            IsSelected = false;
            Header = title;

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition());
            // The header has no row set, so it stays in row 0, the 30-pixel strip. subHeader and
            // the port share row 1.
            Grid.SetRow(subHeader, 1);
            Ellipse port = new Ellipse() { Width = 10, Height = 10, Fill = Brushes.SteelBlue };
            port.HorizontalAlignment = portRight ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            // A negative margin equal to the port's 10-pixel width pushes the ellipse just outside
            // the border on its side.
            port.Margin = portRight ? new Thickness(0, 0, -10, 0) : new Thickness(-10, 0, 0, 0);
            // The event is re-raised with this element as sender instead of the ellipse, so
            // subscribers know whose port was pressed. The original mouse args are passed on.
            port.MouseLeftButtonDown += (s, e) => PortMouseDown?.Invoke(this, e);
            Grid.SetRow(port, 1);
            grid.Children.Add(header);
            grid.Children.Add(subHeader);
            grid.Children.Add(port);
            Content = grid;
        }

        /// <summary>
        /// 面板的右键菜单：复制面板、复制菜单、粘贴菜单
        /// </summary>
        protected void InitPannelMenu()
        {
            MenuItem copyPannel = new MenuItem() { Header = "复制面板" };
            copyPannel.Click += (s, e) => PannelCopyed?.Invoke(this, EventArgs.Empty);
            MenuItem copyMenu = new MenuItem() { Header = "复制菜单" };
            copyMenu.Click += (s, e) => MenuDataCopyed?.Invoke(this, EventArgs.Empty);
            MenuItem pasteMenu = new MenuItem() { Header = "粘贴菜单" };
            pasteMenu.Click += (s, e) => MenuDataPasted?.Invoke(this, EventArgs.Empty);
            ContextMenu = new ContextMenu() { Items = { copyPannel, copyMenu, pasteMenu } };
        }

        /// <summary>
        /// 由存储的菜单类型与名称（GB2312，16字节）生成1个空的面板菜单；未知类型返回null
        /// </summary>
        protected static PannelMenu NewMenu(byte menuType, byte[] name)
        {
            PannelMenu menu = null;
            // The type byte is cast straight to EnumMenuType. For example, a byte equal to
            // EnumMenuType.MUTE yields a new MuteMenu; any value other than the three cases
            // returns null before the name is decoded.
            switch ((EnumMenuType)menuType)
            {
                case EnumMenuType.GAIN:
                    menu = new GainMenu();
                    break;
                case EnumMenuType.MUTE:
                    menu = new MuteMenu();
                    break;
                case EnumMenuType.PRESET:
                    menu = new PresetMenu();
                    break;
                default:
                    return null;
            }
            // This is reached only for the three known types, so menu is never null here.
            menu.Name = GetText(name);
            return menu;
        }

        /// <summary>
        /// GB2312字节转文本，去掉补齐的0
        /// </summary>
        protected static string GetText(byte[] bytes)
        {
            // Names are stored in fixed-width fields padded with zero bytes. For example, "Vol"
            // followed by 13 zero bytes decodes to "Vol" plus 13 '\0' characters, which TrimEnd
            // removes.
            return Encoding.GetEncoding("GB2312").GetString(bytes).TrimEnd('\0');
        }

        /// <summary>
        /// 换上新的菜单集合（反序列化后的面板没有菜单集合）
        /// </summary>
        protected static void ResetMenus(PannelBase pannel)
        {
            // The old collection object is replaced rather than cleared. regisetEvent runs after
            // the assignment, so it sees the new collection.
            pannel.ObListPannelMenu = new ObservableCollection<PannelMenu>();
            pannel.regisetEvent();
        }
    }
}
