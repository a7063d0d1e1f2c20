/*
 * Hosts a canvas editor where panels of two kinds and devices are placed by drag and drop, each
 * panel's right-side port is linked by a line to a device, and the layout is then uploaded, saved
 * to a .panj file or loaded back. Elements are kept in three lists (panels, lines, devices) plus a
 * selection list, all mirrored as canvas children. Lines name their ends by numeric ID, and for
 * panels and devices the ID is the IPv4 address as an integer, so every address change must also
 * rewrite matching line StartId or EndId values. Loading and refreshing run a search that clears
 * the shared lists and chains two 0.5 s timers before it sorts the found devices and hides the
 * mask, while panel replies arrive through a static message event. Drag handlers share bMove and
 * the grab offsets to move the whole selection on a 10-pixel grid.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Net;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Common;
using DSP.View.UserControls.RCP;
using DSP.Theme.Controls.Dialogs;
using DSP.Models;
using DSP.User.Models;
using System.Windows.Threading;
using System.IO;
using System.Text;
using DSP.ViewModels;
using DSP.Config;
#endregion

namespace DSP.View.Dialogs
{
	public partial class wnd_pannel : ChildWindow
	{
		#region 声明变量

		/// <summary>
		/// Panel elements on the canvas, both dus_pannel and dus_ncp1; their ID is the panel's IPv4
		/// address in IPAddress.Address form.
		/// </summary>
		private List<BaseEditElement> listEditElementPannel = new List<BaseEditElement>();//面板集合
		/// <summary>
		/// Every entry is a dus_line and is cast to it without a check; StartId holds a panel ID
		/// and EndId a device ID.
		/// </summary>
		private List<BaseEditElement> listEditElementLine = new List<BaseEditElement>();//直线集合
		/// <summary>
		/// Device elements; their ID is the device address, matched against line EndId values.
		/// </summary>
		private List<BaseEditElement> listEditElementDevice = new List<BaseEditElement>();//设备集合
		/// <summary>
		/// Current selection; drag handlers move every element in it by the same offset, and Delete
		/// removes each of them.
		/// </summary>
		private List<BaseEditElement> listEditElementSelected = new List<BaseEditElement>();//选中的编辑元素集合
		/// <summary>
		/// Height of the element title bar; port positions are centred in the body below it, so
		/// every port rectangle adds this value to the top.
		/// </summary>
		private int pannelHeaderHeight = 30;//面板标题高度
		/// <summary>
		/// Source for Ctrl+V; BtnCopyPannel sets it only from a single selected dus_pannel, and it
		/// stays set until the next such copy.
		/// </summary>
		private BaseEditElement _CopyElement;//被复制的编辑元素
		/// <summary>
		/// First stage of the search: its single tick starts _timerStop, so results get about 0.5 s
		/// to arrive before the second stage.
		/// </summary>
		private DispatcherTimer _timer = new DispatcherTimer();//此对象用于查找设备，每隔0.5秒查找一次设备
		/// <summary>
		/// Second stage: its single tick sorts the found devices and hides the search mask.
		/// </summary>
		private DispatcherTimer _timerStop = new DispatcherTimer();//此对象用于停止查找设备
		/// <summary>
		/// Set on mouse down over an element and cleared on mouse up or double click; the move
		/// handlers act only while it is true.
		/// </summary>
		private bool bMove;//是否正在移动编辑元素
		/// <summary>
		/// Offset from the element's left edge to the point where it was grabbed, so dragging keeps
		/// that point under the pointer.
		/// </summary>
		private double moveDisX;//鼠标与元素左侧的距离
		private double moveDisY;//鼠标与元素顶部的距离
		#endregion

		#region 构造
		public wnd_pannel()
		{
			// The XAML elements must exist before Init and InitTimer, because later handlers use
			// canvas_main, gridMask and progressRing.
			InitializeComponent();

			// Subscribes to the Loaded event and the two static message events; Uninit removes the
			// same handlers when the window closes.
			Init();
			InitTimer();
		}

		/// <summary>
		/// 初始化计时器
		/// </summary>
		private void InitTimer()
		{
			// 500 ms interval; each timer stops itself on its first tick, so a search lasts about
			// 1 s in total.
			this._timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
			this._timer.Tick += _timer_Tick;

			this._timerStop.Interval = new TimeSpan(0, 0, 0, 0, 500);
			this._timerStop.Tick += _timerStop_Tick;

			// Binds the window to the shared panel view model, so changes to its ListPannel appear
			// in the bound controls.
			this.DataContext = CommonData._pannelMainViewModel;
		}

		/// <summary>
		/// 初始化窗口
		/// </summary>
		private void Init()
		{
			this.Loaded += new RoutedEventHandler(wnd_pannel_Loaded);
			// Static events keep a reference to this window through the handler, so they must be
			// removed in Uninit or they keep firing after close.
			CommonMsgManager.PannelGetted += new EventHandler<NetEventArgs>(MsgManager_PannelGetted);
			MsgManager.PannelIPSetted += new EventHandler<NetEventArgs>(MsgManager_PannelIPSetted);
		}

		/// <summary>
		/// 卸载窗口
		/// </summary>
		private void Uninit()
		{
			this.Loaded -= new RoutedEventHandler(wnd_pannel_Loaded);
			CommonMsgManager.PannelGetted -= new EventHandler<NetEventArgs>(MsgManager_PannelGetted);
			MsgManager.PannelIPSetted -= new EventHandler<NetEventArgs>(MsgManager_PannelIPSetted);
		}

		/// <summary>
		/// 处理设置面板IP地址
		/// </summary>
		void MsgManager_PannelIPSetted(object sender, NetEventArgs e)
		{
			// A panel's address has changed: e.tag holds the old address text and e.tag2 the new
			// one. The search restarts and the discovered list is cleared, then the canvas element
			// with the old ID is moved to the new address.
			this.SearchDevice();
			this.ClearPannelList();
			IPAddress sourceAddress = IPAddress.Parse(e.tag.ToString());//源IP
			IPAddress ip = IPAddress.Parse(e.tag2.ToString());//新IP
			BaseEditElement originalItem = listEditElementPannel.FirstOrDefault(c => c.ID == sourceAddress.Address);
			if (originalItem != null)
			{
				originalItem.SubHeader = ip.ToString();
				// Any element that is not a dus_ncp1 is cast to dus_pannel; the panel list holds
				// only these two kinds.
				PannelBase pannelBase = originalItem is dus_ncp1 ? ((dus_ncp1)originalItem)._pannel : ((dus_pannel)originalItem)._pannel;
				pannelBase.IPAddr = ip;
				// The panel model reopens its UDP endpoint with the new address.
				pannelBase.InitUDP();
				// Lines are found by the old ID before originalItem.ID changes at the end; if the
				// order were reversed, these lines would lose their start panel.
				var linelist = (this.listEditElementLine.FindAll(c => ((dus_line)c).StartId == sourceAddress.Address));
				if (linelist != null)
				{
					foreach (dus_line item in linelist)
					{
						item.StartId = (uint)ip.Address;
					}
				}
				originalItem.ID = (uint)ip.Address;
			}

		}

		/// <summary>
		/// 处理搜索面板返回
		/// </summary>
		void MsgManager_PannelGetted(object sender, NetEventArgs e)
		{
			try
			{
				// e.obj must be a tag_pannel; any exception ends the handler silently through the
				// empty catch.
				tag_pannel pannel = (tag_pannel)e.obj;
				// A second reply from an address that is already listed is ignored, so each
				// discovered panel appears once.
				if (CommonData._pannelMainViewModel.ListPannel.FirstOrDefault(c => c.IPAddr.Equals(new IPAddress(pannel.ipadddr))) != null)
				{
					return;
				}
				PannelBase device = new PannelBase();
				device.Name = pannel.name;
				device.tag = pannel.tag;
				device.State = pannel.state;
				device.TargetID = pannel.target;
				device.PannelType = (EnumPannelType)pannel.ptype;
				device.Netmask = new IPAddress(pannel.netmsk);
				device.Gateway = new IPAddress(pannel.gateway);
				device.IPAddr = new IPAddress(pannel.ipadddr);
				// IsOnline marks a discovered panel; the drop handler uses it to decide whether to
				// generate a name and address or to reject a second copy.
				device.IsOnline = true;
				device.CPUID = pannel.cpu_id;
				CommonData._pannelMainViewModel.ListPannel.Add(device);
				// UDP is set up only after the panel is in the shared list.
				device.InitUDP();
			}
			catch (Exception)
			{

			}
		}

		void wnd_pannel_Loaded(object sender, RoutedEventArgs e)
		{
			// Panels found in an earlier session of the window are dropped before the first search
			// starts.
			CommonData._pannelMainViewModel.ListPannel.Clear();
			this.ClearPannelList();
			this.SearchDevice();
		}

		/// <summary>
		/// 清除面板
		/// </summary>
		void ClearPannelList()
		{
			CommonData._pannelMainViewModel.ListPannel.Clear();
		}
		#endregion

		#region 事件处理

		/// <summary>
		/// 窗口关闭时，先处理父窗口的事件
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Base handling runs first. Then the static events are removed, both timers are
			// stopped and the shared view model is stopped. Copied menu data is also cleared so
			// the next opening does not see it.
			base.OnClosing(e);
			this.Uninit();
			_timer.Stop();
			_timerStop.Stop();
			CommonData._pannelMainViewModel.Stop();
			CommonData._pannelMainViewModel.PannelCopyedMenuData = null;
		}

		/// <summary>
		/// 处理刷新按钮事件
		/// </summary>
		private void btn_refresh_Click(object sender, RoutedEventArgs e)
		{
			// Refresh is a full restart: the discovered panels are cleared, then the device search
			// runs again.
			this.ClearPannelList();
			this.SearchDevice();
		}

		/// <summary>
		/// 搜索设备
		/// </summary>
		private void SearchDevice()
		{
			// BeginInvoke queues the work on this window's dispatcher, so callers such as the
			// message event handlers can reach the mask and list controls.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				//初始化
				UDPHelper.GetMultiNetIp();
				ParamManagerCollection.InitNetInfo();
				// Starts the two-stage timer chain; results gathered while it runs are sorted by
				// _timerStop_Tick.
				_timer.Start();
				//显示控件
				gridMask.Visibility = Visibility.Visible;
				progressRing.IsIndeterminate = true;

				// Device results from the previous search are cleared from both the view model and
				// DevManager before new replies arrive.
				CommonData._deviceListViewModel.DeviceList.Clear();
				DevManager.SearchedDevices.Clear();
			}));
		}

		/// <summary>
		/// 隐藏查找设备窗口
		/// </summary>
		void _timerStop_Tick(object sender, EventArgs e)
		{
			// Stopped first so the tick runs once per search.
			_timerStop.Stop();
			CommonData._deviceListViewModel.SortDevices();
			// The DataContext is set again after sorting so the list box shows the sorted list.
			listbox_device.DataContext = CommonData._deviceListViewModel;//每次搜索后，对设备排序
			gridMask.Visibility = Visibility.Hidden;//隐藏遮罩
			progressRing.IsIndeterminate = false;//停止加载动画
		}

		/// <summary>
		/// 搜索设备
		/// </summary>
		void _timer_Tick(object sender, EventArgs e)
		{
			// Ends the first stage and starts the second, which finishes the search about 0.5 s
			// later.
			this._timer.Stop();
			this._timerStop.Start();
		}

		//屏蔽listbox右键
		private void ListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Marking the event handled stops the device list's context menu from opening.
			e.Handled = true;
		}

		#region 处理面板与画布之间的拖拽
		/// <summary>
		/// drop事件
		/// </summary>
		private void canvas_main_Drop(object sender, DragEventArgs e)
		{
			//拖放操作的Data属性中包含的拖放数据的自定义对象格式为 DropData
			DropData dropData = e.Data.GetData(typeof(DropData)) as DropData;
			// Only drags that carry a DropData object are accepted; any other drop is ignored.
			if (dropData == null)
				return;

			//获取放置的位置
			double posX = e.GetPosition(canvas_main).X;
			double posY = e.GetPosition(canvas_main).Y;
			// Snaps down to the 10-pixel grid: 137.4 % 10 = 7.4, so X becomes 130. A negative
			// value such as -3 gives -3 % 10 = -3, which is not above 0, so it is left for the
			// clamp below to set to 0.
			if (posX % 10 > 0)
			{
				posX = posX - posX % 10;
			}
			if (posY % 10 > 0)
			{
				posY = posY - posY % 10;
			}
			if (posX < 0)
			{
				posX = 0;
			}
			if (posY < 0)
			{
				posY = 0;
			}
			switch (dropData.editElementType)
			{
				case Enum_ElementType.PANNEL:
					PannelBase pannelBase = dropData.data as PannelBase;
					if (pannelBase != null)
					{
						// Both kinds are created up front so the second switch can use either; the
						// one that matches PannelType is then replaced by an instance built from
						// the panel model.
						dus_ncp1 ev1 = new dus_ncp1();
						dus_pannel ev = new dus_pannel();
						switch (pannelBase.PannelType)
						{
							case EnumPannelType.NCP_1:
								ev1 = new dus_ncp1(pannelBase);
								break;
							case EnumPannelType.NCP_3:
								ev = new dus_pannel(pannelBase);
								break;
						}

						// A template panel from the toolbox gets the name "面板" plus the panel
						// count + 1 and an address after the highest panel ID on the canvas.
						if (!pannelBase.IsOnline)//不是1个真实的在线设备
						{
							pannelBase.Name = "面板" + (listEditElementPannel.Count + 1);
							if (listEditElementPannel.Count > 0)
							{
								// bytes[3] is increased by one unless it is already 254 or more,
								// in which case bytes[2] is increased instead; for example, a
								// bytes[3] of 110 becomes 111.
								byte[] bytes = DataConvert.LongToBytes(listEditElementPannel.Max(c => c.ID));//算出最大的ip地址：取最后2段数值进行+1操作，最后为设备的ip
								if (bytes[3] < 254)//最后一段小于254，就给最后一段+1即可
								{
									bytes[3] += 1;
								}
								else if (bytes[2] < 254)//最后一段大于或等于254,给倒数第二段+1
								{
									bytes[2] += 1;
								}

								pannelBase.IPAddr = new IPAddress(bytes);
							}
							else
							{
								// The first template panel on an empty canvas always gets this
								// address.
								pannelBase.IPAddr = IPAddress.Parse("192.168.0.110");
							}
						}
						else
						{
							// A discovered panel can be placed only once; if an element with its
							// address exists, the drop does nothing.
							if (listEditElementPannel.Exists(c => c.ID == pannelBase.IPAddrID))//在线面板
							{
								return;
							}
						}
						switch (pannelBase.PannelType)
						{
							case EnumPannelType.NCP_1:
								ev1.ID = pannelBase.IPAddrID;
								ev1.Header = pannelBase.Name;
								ev1.SubHeader = pannelBase.IPAddr.ToString();
								ev1.Tag = pannelBase.IPAddrID;
								// An NCP_1 panel opens the NCP1 editor on double click, while
								// NCP_3 opens wnd_RCPAdd. The copy and menu events share handlers
								// that act only on dus_pannel senders.
								ev1.PortMouseDown += new EventHandler<MouseButtonEventArgs>(Port_PreviewMouseLeftButtonDown);
								ev1.MouseDoubleClick += new MouseButtonEventHandler(pannel_NCP1_MouseDoubleClick);
								ev1.PreviewMouseDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
								ev1.MouseUp += new MouseButtonEventHandler(EditElement_MouseLeftButtonUp);
								ev1.MouseMove += new MouseEventHandler(EditElement_MouseMove);
								ev1.PannelCopyed += new EventHandler<EventArgs>(EV_PannelCopyed);
								ev1.MenuDataCopyed += new EventHandler<EventArgs>(EV_MenuDataCopyed);
								ev1.MenuDataPasted += new EventHandler<EventArgs>(EV_MenuDataPasted);
								// The element is added and listed before being positioned. The
								// clamp then moves it back so its right and bottom edges stay
								// within the canvas's ActualWidth and ActualHeight.
								this.canvas_main.Children.Add(ev1);
								listEditElementPannel.Add(ev1);
								if (posX + ev1.ActualWidth > canvas_main.ActualWidth)
								{
									posX = canvas_main.ActualWidth - ev1.ActualWidth;
								}
								if (posY + ev1.ActualHeight > canvas_main.ActualHeight)
								{
									posY = canvas_main.ActualHeight - ev1.ActualHeight;
								}
								Canvas.SetLeft(ev1, posX);
								Canvas.SetTop(ev1, posY);
								// A discovered panel that reports a target gets that device placed
								// 200 pixels to its right and a line drawn to it.
								if (pannelBase.TargetID != 0)//有目标设备
								{
									this.AddDevice(ev1, pannelBase.TargetID, posX, posY);

								}
								break;
							case EnumPannelType.NCP_3:
								ev.ID = pannelBase.IPAddrID;
								ev.Header = pannelBase.Name;
								ev.SubHeader = pannelBase.IPAddr.ToString();
								ev.Tag = pannelBase.IPAddrID;
								ev.PortMouseDown += new EventHandler<MouseButtonEventArgs>(Port_PreviewMouseLeftButtonDown);
								ev.MouseDoubleClick += new MouseButtonEventHandler(pannel_MouseDoubleClick);
								ev.PreviewMouseDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
								ev.MouseUp += new MouseButtonEventHandler(EditElement_MouseLeftButtonUp);
								ev.MouseMove += new MouseEventHandler(EditElement_MouseMove);
								ev.PannelCopyed += new EventHandler<EventArgs>(EV_PannelCopyed);
								ev.MenuDataCopyed += new EventHandler<EventArgs>(EV_MenuDataCopyed);
								ev.MenuDataPasted += new EventHandler<EventArgs>(EV_MenuDataPasted);
								this.canvas_main.Children.Add(ev);
								listEditElementPannel.Add(ev);
								if (posX + ev.ActualWidth > canvas_main.ActualWidth)
								{
									posX = canvas_main.ActualWidth - ev.ActualWidth;
								}
								if (posY + ev.ActualHeight > canvas_main.ActualHeight)
								{
									posY = canvas_main.ActualHeight - ev.ActualHeight;
								}
								Canvas.SetLeft(ev, posX);
								Canvas.SetTop(ev, posY);
								if (pannelBase.TargetID != 0)//有目标设备
								{
									this.AddDevice(ev, pannelBase.TargetID, posX, posY);

								}
								break;
						}
					}
					break;
				case Enum_ElementType.DEVICE:
					// Devices follow the same pattern: a template device gets a generated name and
					// address, and a device that is running can be placed only once.
					Device device = dropData.data as Device;
					if (device != null)
					{
						dus_device dusDevice = new dus_device();

						if (!device.IsRuning)
						{
							device.Name = "设备" + (listEditElementDevice.Count + 1);
							if (listEditElementDevice.Count > 0)
							{
								// The new address comes from the last device in the list, not the
								// highest ID as for panels, using the same rule for bytes[3] and
								// bytes[2].
								byte[] bytes = DataConvert.LongToBytes(listEditElementDevice[listEditElementDevice.Count - 1].ID);//算出最大的ip地址：取最后2段数值进行+1操作，最后为设备的ip
								if (bytes[3] < 254)//最后一段小于254，就给最后一段+1即可
								{
									bytes[3] += 1;
								}
								else if (bytes[2] < 254)//最后一段大于或等于254,给倒数第二段+1
								{
									bytes[2] += 1;
								}

								device.IPAddr = new IPAddress(bytes);
							}
							else
							{
								// The first template device on an empty canvas always gets this
								// address.
								device.IPAddr = IPAddress.Parse("192.168.0.150");
							}
						}
						else
						{
							if (listEditElementDevice.Exists(c => c.ID == device.IPID))//在线设备不能放置，表示已经放置过了
							{
								return;
							}
							// IsOnlie marks a device element that stands for a running device.
							dusDevice.IsOnlie = true;
						}
						dusDevice.Header = device.Name;
						dusDevice.SubHeader = device.IPAddr.ToString();
						dusDevice.ID = device.IPID;
						dusDevice.PreviewMouseDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
						// Devices use their own up and move handlers; these rebind line ends to
						// the device's left port instead of line starts.
						dusDevice.MouseUp += new MouseButtonEventHandler(dusDevice_MouseLeftButtonUp);
						dusDevice.MouseMove += new MouseEventHandler(dusDevice_MouseMove);
						dusDevice.MouseDoubleClick += new MouseButtonEventHandler(dusDevice_MouseDoubleClick);
						dusDevice.PortMouseDown += new EventHandler<MouseButtonEventArgs>(dusDevice_PortMouseDown);
						this.canvas_main.Children.Add(dusDevice);
						listEditElementDevice.Add(dusDevice);
						if (posX + dusDevice.ActualWidth > canvas_main.ActualWidth)
						{
							posX = canvas_main.ActualWidth - dusDevice.ActualWidth;
						}
						if (posY + dusDevice.ActualHeight > canvas_main.ActualHeight)
						{
							posY = canvas_main.ActualHeight - dusDevice.ActualHeight;
						}
						Canvas.SetLeft(dusDevice, posX);
						Canvas.SetTop(dusDevice, posY);
					}
					break;
				default:
					break;
			}



		}
		#endregion

		#region 事件处理
		/// <summary>
		/// 双击新生成的面板，弹出修改窗口
		/// </summary>
		private void pannel_NCP1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double click follows the mouse down that started a drag, so capture and drag state
			// are reset before the modal editor opens.
			dus_ncp1 pannel = sender as dus_ncp1;

			pannel.ReleaseMouseCapture();
			this.bMove = false;
			moveDisX = moveDisY = 0;

			if (pannel._pannel != null)
			{
				// The editor works on a clone, so a cancelled dialog leaves the panel model
				// unchanged.
				PannelBase tt = pannel._pannel.Clone();
				wnd_NCP1Edit add = new wnd_NCP1Edit(this.listEditElementPannel, CommonData._pannelMainViewModel, tt);
				add.Owner = this;
				add.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				if (add.ShowDialog().Value)
				{
					// On OK the clone replaces the original in the shared list when the original
					// is there; a template panel that was never discovered is not found, and index
					// -1 skips the swap.
					int _index = CommonData._pannelMainViewModel.ListPannel.IndexOf(pannel._pannel);
					if (_index > -1)
					{
						CommonData._pannelMainViewModel.ListPannel[_index] = tt;
					}
					pannel._pannel = tt;

					pannel.Header = tt.Name;
					pannel.SubHeader = tt.IPAddr.ToString();
					// Lines are rewritten using the old ID before pannel.ID takes the new address;
					// reversing the order would detach them.
					foreach (dus_line line in this.listEditElementLine.FindAll(c => ((dus_line)c).StartId == pannel.ID))
					{
						line.StartId = (uint)tt.IPAddr.Address;
					}
					pannel.ID = (uint)tt.IPAddr.Address;
				}
				// Set whenever the panel has a model, whether the dialog was accepted or
				// cancelled.
				CommonData._pannelMainViewModel.IsParamChaged = true;
			}
		}

		/// <summary>
		/// 双击新生成的面板，弹出修改窗口
		/// </summary>
		private void pannel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Same flow as the NCP_1 handler, but it opens the NCP_3 editor wnd_RCPAdd.
			dus_pannel pannel = sender as dus_pannel;

			pannel.ReleaseMouseCapture();
			this.bMove = false;
			moveDisX = moveDisY = 0;

			if (pannel._pannel != null)
			{
				PannelBase tt = pannel._pannel.Clone();
				// The editor receives the panel list and the view model along with the clone.
				wnd_RCPAdd add = new wnd_RCPAdd(this.listEditElementPannel, CommonData._pannelMainViewModel, tt);
				add.Owner = this;
				add.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				if (add.ShowDialog().Value)
				{
					int _index = CommonData._pannelMainViewModel.ListPannel.IndexOf(pannel._pannel);
					if (_index > -1)
					{
						CommonData._pannelMainViewModel.ListPannel[_index] = tt;
					}
					pannel._pannel = tt;

					pannel.Header = tt.Name;
					pannel.SubHeader = tt.IPAddr.ToString();
					foreach (dus_line line in this.listEditElementLine.FindAll(c => ((dus_line)c).StartId == pannel.ID))
					{
						line.StartId = (uint)tt.IPAddr.Address;
					}
					pannel.ID = (uint)tt.IPAddr.Address;
				}
				CommonData._pannelMainViewModel.IsParamChaged = true;
			}
		}

		/// <summary>
		/// 粘贴菜单数据
		/// </summary>
		void EV_MenuDataPasted(object sender, EventArgs e)
		{
			// Only NCP_3 panels accept pasted menu data; the as-cast returns null for other
			// senders and nothing happens.
			dus_pannel panel = sender as dus_pannel;
			if (panel != null)
			{
				panel.PasteMenuData(CommonData._pannelMainViewModel.PannelCopyedMenuData);
			}
		}

		/// <summary>
		/// 菜单数据已复制
		/// </summary>
		void EV_MenuDataCopyed(object sender, EventArgs e)
		{
			dus_pannel panel = sender as dus_pannel;
			if (panel != null)
			{
				// The panel's menu collection is stored in the shared view model, where
				// EV_MenuDataPasted reads it. OnClosing sets it to null.
				CommonData._pannelMainViewModel.PannelCopyedMenuData = panel._pannel.ObListPannelMenu;
			}
		}

		/// <summary>
		/// 面板已复制
		/// </summary>
		void EV_PannelCopyed(object sender, EventArgs e)
		{
			// The panel's own copy command uses the same rule as Ctrl+C: exactly one selected
			// NCP_3 panel.
			BtnCopyPannel();
		}

		/// <summary>
		/// 给面板添加1个设备
		/// </summary>
		/// <param name="pannel">面板</param>
		/// <param name="id">设备</param>
		private void AddDevice(BaseEditElement pannel, uint id, double posX, double posY)
		{

			// An existing device element with the target ID is reused, so only a line is added;
			// otherwise a new element is built.
			dus_device dev = this.listEditElementDevice.FirstOrDefault(c => c.ID == id) as dus_device;
			if (dev == null)
			{
				// The device goes 200 pixels right of the panel and is snapped to the grid; a
				// panel at X 130 puts it at X 330.
				double left = posX + 200;
				double top = posY;
				if (left % 10 > 0)
				{
					left = left - left % 10;
				}
				if (top % 10 > 0)
				{
					top = top - top % 10;
				}
				if (left < 0)
				{
					left = 0;
				}
				if (top < 0)
				{
					top = 0;
				}
				dev = new dus_device();
				//调用设备，没有则生成一个设备
				var deviceInfo = CommonData._deviceListViewModel.DeviceList.FirstOrDefault(c => c.IPID == id);
				if (deviceInfo == null)
				{
					deviceInfo = new Models.Device();
					deviceInfo.Name = "设备" + (listEditElementDevice.Count + 1);
					deviceInfo.IPAddr = new IPAddress(id);
				}
				else
				{
					if (listEditElementDevice.Exists(c => c.ID == deviceInfo.IPID))//在线设备不能放置，表示已经放置过了
					{
						// This path returns before ConnectLine, so no line is drawn.
						return;
					}
					dev.IsOnlie = true;
				}
				dev.Header = deviceInfo.Name;
				dev.SubHeader = deviceInfo.IPAddr.ToString();
				dev.ID = deviceInfo.IPID;
				dev.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
				dev.MouseLeftButtonUp += new MouseButtonEventHandler(dusDevice_MouseLeftButtonUp);
				dev.MouseMove += new MouseEventHandler(dusDevice_MouseMove);
				dev.MouseDoubleClick += new MouseButtonEventHandler(dusDevice_MouseDoubleClick);
				dev.PortMouseDown += new EventHandler<MouseButtonEventArgs>(dusDevice_PortMouseDown);
				this.canvas_main.Children.Add(dev);
				listEditElementDevice.Add(dev);
				// Clamped so the device stays within the canvas, like dropped elements.
				if (left + dev.ActualWidth > canvas_main.ActualWidth)
				{
					left = canvas_main.ActualWidth - dev.ActualWidth;
				}
				if (top + dev.ActualHeight > canvas_main.ActualHeight)
				{
					top = canvas_main.ActualHeight - dev.ActualHeight;
				}
				Canvas.SetLeft(dev, left);
				Canvas.SetTop(dev, top);
			}
			// Reached both for a reused device and for a newly created one, so the panel gets a
			// line to its target either way.
			this.ConnectLine(pannel, dev);
		}
		#endregion

		/// <summary>
		/// 双击编辑设备
		/// </summary>
		private void dusDevice_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Opens the address dialog for the device; the header keeps the old name.
			dus_device device = sender as dus_device;
			if (device != null)
			{
				this.bMove = false;
				moveDisX = moveDisY = 0;
				device.ReleaseMouseCapture();
				// The ID is turned back into an address; because the ID came from
				// IPAddress.Address, it maps back to the same address.
				wnd_deviceIp add = new wnd_deviceIp(new IPAddress(device.ID));
				add.Owner = this;
				add.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				if (add.ShowDialog().Value)
				{
					device.SubHeader = add.IP.ToString();
					// Lines that end at the old ID are rewritten before device.ID changes, keeping
					// them attached.
					foreach (dus_line line in this.listEditElementLine.FindAll(c => ((dus_line)c).EndId == device.ID))
					{
						line.EndId = (uint)add.IP.Address;
					}
					device.ID = (uint)add.IP.Address;
				}

			}
		}

		/// <summary>
		/// 设备端口鼠标左键按下事件
		/// </summary>
		void dusDevice_PortMouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// 面板端口鼠标左健按下事件
		/// </summary>
		private void Port_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A press on a panel's port starts a new line from that panel's right edge; dus_line
			// draws it while the mouse moves and raises EndingDrawing when it finishes.
			BaseEditElement originalSourceElement = sender as BaseEditElement;
			if (originalSourceElement != null)
			{
				// A panel has at most one outgoing line; if one already starts at this ID, the
				// press does nothing.
				BaseEditElement lineElement = this.listEditElementLine.FirstOrDefault(c => ((dus_line)c).StartId == originalSourceElement.ID);
				if (lineElement != null)
				{
					return;
				}

				dus_line line = new dus_line();
				line.Width = 8;
				line.Height = 8;
				//在绘制过程中，直线生成后进行绑定
				line.EndingDrawing += new EventHandler<EventArgs>(line_EndingDrawing);
				//用于放置直线的初始坐标点
				double left = Canvas.GetLeft(originalSourceElement);
				double top = Canvas.GetTop(originalSourceElement);
				//右侧端口位置，转到Canvas坐标系下
				double startX = left + originalSourceElement.ActualWidth;
				// Centres the 8-pixel line start on the body below the title: top 100, height 110
				// and header 30 give 100 + 30 + (110 - 30 - 8) / 2 = 166.
				double startY = top + pannelHeaderHeight + (originalSourceElement.ActualHeight - pannelHeaderHeight - 8) / 2;

				Canvas.SetLeft(line, startX);
				Canvas.SetTop(line, startY);
				line.IsStartDrawing = true;
				line.MouseMove += new MouseEventHandler(line_MouseMove);
				line.StartId = originalSourceElement.ID;
				// Line IDs start at 1001 and then take the highest ID + 1, so existing IDs 1001
				// and 1003 give 1004.
				line.ID = this.listEditElementLine.Count == 0 ? 1001 : this.listEditElementLine.Max(c => c.ID) + 1;
				this.canvas_main.Children.Add(line);
				listEditElementLine.Add(line);
			}
		}

		/// <summary>
		/// 完成一次绘制
		/// </summary>
		void line_EndingDrawing(object sender, EventArgs e)//绘制完成
		{
			// A finished line is kept only if its end lands on a device's left port; otherwise it
			// is removed from both the list and the canvas.
			dus_line line = sender as dus_line;
			if (line != null)
			{
				//变量所有的设备
				foreach (dus_device item in listEditElementDevice)
				{
					//定义设备边框
					Rect deviceRect = new Rect(Canvas.GetLeft(item) - 10, Canvas.GetTop(item) + (item.ActualHeight - pannelHeaderHeight - 10) / 2 + pannelHeaderHeight,
								10, 10);
					//定义直线边框
					Rect lineRect = new Rect(Canvas.GetLeft(line) + line._endPoint.X,
												Canvas.GetTop(line) + line._endPoint.Y, 6, 6);
					// The port is a 10x10 square just left of the device, centred on its body: a
					// device at left 400, top 200, height 110 gives X 390 to 400 and Y 265 to 275.
					// The 6x6 square at the line end must fit wholly inside it.
					if (deviceRect.Contains(lineRect))//包含直线
					{
						// Removing the handler before adding it keeps a line from getting two
						// MouseDown handlers when it is rebound again.
						line.MouseDown -= new MouseButtonEventHandler(line_MouseDown);
						line.MouseDown += new MouseButtonEventHandler(line_MouseDown);
						// The line ends at the first device whose port contains its end point, and
						// the search stops there.
						line.EndId = item.ID;
						return;
					}
				}

				listEditElementLine.Remove(line);
				this.canvas_main.Children.Remove(line);
			}
		}

		/// <summary>
		/// 单击直线
		/// </summary>
		void line_MouseDown(object sender, MouseButtonEventArgs e)
		{
			dus_line line = sender as dus_line;
			// A click on a line replaces a single selection or starts one; with two or more
			// elements selected, the click changes nothing.
			if (listEditElementSelected.Count == 1)
			{
				listEditElementSelected[0].IsSelected = false;
				listEditElementSelected.Clear();
				listEditElementSelected.Add(line);
				line.IsSelected = true;
			}
			else if (listEditElementSelected.Count == 0)
			{
				listEditElementSelected.Add(line);
				line.IsSelected = true;
			}
		}
		#region 绘制线段

		/// <summary>
		/// 鼠标移动
		/// </summary>
		void line_MouseMove(object sender, MouseEventArgs e)
		{
			dus_line line = sender as dus_line;

			if (line != null)
			{
				if (line.IsStartDrawing)
				{
				}
			}
		}

		#endregion

		#region 处理编辑元素之间的移动

		/// <summary>
		/// 鼠标移动，控制元素的移动轨迹和位置
		/// </summary>
		private void EditElement_MouseMove(object sender, MouseEventArgs e)
		{
			// Drags the whole selection. The new top-left is the pointer minus the grab offset,
			// snapped and clamped for the dragged element only. The resulting change is applied to
			// every selected element, so the others are not clamped separately.
			BaseEditElement _child = sender as BaseEditElement;

			if (bMove && _child != null)
			{
				double left = e.GetPosition(canvas_main).X - moveDisX;
				double top = e.GetPosition(canvas_main).Y - moveDisY;
				if (left % 10 > 0)
				{
					left = left - left % 10;
				}
				if (top % 10 > 0)
				{
					top = top - top % 10;
				}
				if (left < 0)
				{
					left = 0;
				}
				if (top < 0)
				{
					top = 0;
				}
				if (left + _child.ActualWidth > canvas_main.ActualWidth)
				{
					left = canvas_main.ActualWidth - _child.ActualWidth;
				}
				if (top + _child.ActualHeight > canvas_main.ActualHeight)
				{
					top = canvas_main.ActualHeight - _child.ActualHeight;
				}

				//变化的相对距离
				double _actualleft = Canvas.GetLeft(_child);
				double _actualTop = Canvas.GetTop(_child);
				// Offset from the current position: a pointer at X 252 with grab offset 15 gives
				// 237, which snaps to 230; with a current left of 220 every selected element moves
				// 10.
				double dis = left - _actualleft;
				double dis2 = top - _actualTop;
				//改变所有元素
				foreach (BaseEditElement item in listEditElementSelected)
				{
					// Each element moves together with the ends of lines bound to it.
					this.UpdateElementlocation(item, dis, dis2);
				}
			}
		}

		/// <summary>
		/// 鼠标控制时，元素的位置更新
		/// </summary>
		/// <param name="uiElement">编辑元素</param>
		/// <param name="moveDisX">x方向的距离</param>
		/// <param name="moveDisY">y方向的距离</param>
		private void UpdateElementlocation(BaseEditElement uiElement, double moveDisX, double moveDisY)
		{
			//获取当前位置
			double left = Canvas.GetLeft(uiElement);
			// A line moved as a whole through the selection shifts both of its ends, so its ends
			// are moved here only when the line is not itself selected; otherwise it would move
			// twice.
			double top = Canvas.GetTop(uiElement);
			//更新面板与设备时，也要更新直线坐标
			if (uiElement is dus_pannel || uiElement is dus_ncp1)//面板
			{
				//直线起始点即为本编辑元素
				dus_line bindLine = this.listEditElementLine.FirstOrDefault(c => ((dus_line)c).StartId == uiElement.ID) as dus_line;
				if (bindLine != null)
				{
					//判断一下集合里有没有这个线段
					if (!this.listEditElementSelected.Exists(c => c.Equals(bindLine)))
					{
						bindLine.MoveStartDis(moveDisX, moveDisY); //显示相对运动
					}

				}
			}
			else if (uiElement is dus_device)//设备
			{
				//直线结束点为本编辑元素
				List<BaseEditElement> bindLineList = this.listEditElementLine.FindAll(c => ((dus_line)c).EndId == uiElement.ID).ToList();
				// A device can be the end of several lines, and every unselected one has its end
				// point moved.
				foreach (dus_line item in bindLineList)
				{
					//判断一下集合里有没有这个线段
					if (!this.listEditElementSelected.Exists(c => c.Equals(item)))//不存在
					{
						item.MoveEndPointDis(moveDisX, moveDisY);
					}
				}

			}
			//移动元素
			Canvas.SetLeft(uiElement, left + moveDisX);
			Canvas.SetTop(uiElement, top + moveDisY);
		}

		#endregion

		#region 设备与面板的鼠标移动
		/// <summary>
		/// 设备鼠标移动
		/// </summary>
		private void dusDevice_MouseMove(object sender, MouseEventArgs e)
		{
			//鼠标没有按下
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				// Device elements follow the drag only while the left button is held; otherwise
				// the logic matches EditElement_MouseMove.
				return;
			}
			else
			{
				dus_device dusDevice = sender as dus_device;//鼠标按下
				if (bMove && dusDevice != null)
				{
					double left = e.GetPosition(canvas_main).X - moveDisX;
					double top = e.GetPosition(canvas_main).Y - moveDisY;
					if (left % 10 > 0)
					{
						left = left - left % 10;
					}
					if (top % 10 > 0)
					{
						top = top - top % 10;
					}
					if (left < 0)
					{
						left = 0;
					}
					if (top < 0)
					{
						top = 0;
					}
					if (left + dusDevice.ActualWidth > canvas_main.ActualWidth)
					{
						left = canvas_main.ActualWidth - dusDevice.ActualWidth;
					}
					if (top + dusDevice.ActualHeight > canvas_main.ActualHeight)
					{
						top = canvas_main.ActualHeight - dusDevice.ActualHeight;
					}
					//距离
					double _actualleft = Canvas.GetLeft(dusDevice);
					double _actualTop = Canvas.GetTop(dusDevice);
					// The same change is applied to the whole selection, as in
					// EditElement_MouseMove.
					double dis = left - _actualleft;
					double dis2 = top - _actualTop;
					foreach (BaseEditElement item in listEditElementSelected)
					{
						this.UpdateElementlocation(item, dis, dis2);
					}
				}
			}

		}

		#endregion

		#region 编辑元素上的鼠标事件

		/// <summary>
		/// 鼠标按下
		/// </summary>
		private void EditElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A press on an Ellipse, which is a port, is left to the port handlers, so no drag or
			// selection change starts.
			if (e.Source is Ellipse)
			{
				return;
			}
			BaseEditElement _src = sender as BaseEditElement;
			if (_src != null)
			{
				// Pressing an element that is already selected keeps a multi-selection so the
				// whole group drags; otherwise the selection is replaced by this element.
				if (!listEditElementSelected.Exists(c => c.ID == _src.ID))
				{
					foreach (BaseEditElement item in listEditElementSelected)
					{
						item.IsSelected = false;
					}
					listEditElementSelected.Clear();

					listEditElementSelected.Add(_src);
					_src.IsSelected = true;
				}
				// Capture keeps MouseMove coming to this element when the pointer moves faster
				// than the element and leaves it.
				Mouse.Capture(_src);
				bMove = true;
				// The grab offset is the pointer position minus the element's top-left, in canvas
				// coordinates.
				moveDisX = e.GetPosition(canvas_main).X - Canvas.GetLeft(_src);
				moveDisY = e.GetPosition(canvas_main).Y - Canvas.GetTop(_src);
			}
		}

		/// <summary>
		/// 鼠标释放
		/// </summary>
		private void EditElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			BaseEditElement originalElement = sender as BaseEditElement;
			if (originalElement != null)
			{
				// Ends the drag, then checks whether a line's start point now lies on this
				// element's right port.
				originalElement.ReleaseMouseCapture();
				bMove = false;
				moveDisX = moveDisY = 0;


				#region 处理线段的绑定
				//变量所有的线段
				foreach (dus_line item in listEditElementLine)
				{
					Rect lineRect = new Rect(Canvas.GetLeft(item) + item._startPoint.X, Canvas.GetTop(item) + item._startPoint.Y, 6, 6);//定义直线边框
					//定义面板的右侧端口边框
					Rect pannelBounds = new Rect(Canvas.GetLeft(originalElement) + originalElement.ActualWidth, Canvas.GetTop(originalElement) + pannelHeaderHeight + (originalElement.ActualHeight - pannelHeaderHeight) / 2 - 4, 10, 10);
					if (pannelBounds.Contains(lineRect))//包含直线
					{
						BaseEditElement tt = listEditElementPannel.FirstOrDefault(c => c.ID == item.StartId);
						// A line that still belongs to another panel on the canvas ends the whole
						// handler, so it is not taken over.
						if (tt != null && !tt.Equals(originalElement))
						{
							return;
						}
						item.StartId = originalElement.ID;
						// Only the first line whose start lies on the port is rebound.
						break;
					}
				}
				#endregion
			}

		}

		/// <summary>
		/// 鼠标释放
		/// </summary>
		private void dusDevice_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			dus_device temp = sender as dus_device;
			if (temp != null)
			{
				// Ends the drag, then attaches any line whose end point lies on this device's left
				// port, using the same port square as line_EndingDrawing.
				temp.ReleaseMouseCapture();
				bMove = false;
				moveDisX = moveDisY = 0;


				#region 处理线段的绑定
				//变量所有的线段
				foreach (dus_line item in listEditElementLine)
				{
					//定义设备边框
					Rect deviceRect = new Rect(Canvas.GetLeft(temp) - 10, Canvas.GetTop(temp) + (temp.ActualHeight - pannelHeaderHeight - 10) / 2 + pannelHeaderHeight,
								10, 10);
					//定义直线边框
					Rect lineRect = new Rect(Canvas.GetLeft(item) + item._endPoint.X,
												Canvas.GetTop(item) + item._endPoint.Y, 6, 6);
					if (deviceRect.Contains(lineRect))//包含直线
					{
						BaseEditElement tt = listEditElementDevice.FirstOrDefault(c => c.ID == item.EndId);
						// A line bound to another device on the canvas is skipped, and the
						// remaining lines are still checked.
						if (tt != null && !tt.Equals(temp))
						{
							continue;
						}
						// MouseDown is removed and added again so the line is selectable without
						// gaining a duplicate handler.
						item.MouseDown -= new MouseButtonEventHandler(line_MouseDown);
						item.MouseDown += new MouseButtonEventHandler(line_MouseDown);
						item.EndId = temp.ID;
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// 按键按下
		/// </summary>
		private void wnd_pannel_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete)
			{
				// Each selected element is removed from all three lists and from the canvas;
				// removing an item that a list does not hold changes nothing.
				foreach (BaseEditElement item in listEditElementSelected)
				{
					listEditElementDevice.Remove(item);
					listEditElementPannel.Remove(item);
					listEditElementLine.Remove(item);
					canvas_main.Children.Remove(item);

				}
			}
			else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				switch (e.Key)
				{
					case Key.C:
						BtnCopyPannel();
						break;
					case Key.V:
						BtnPastePannel();
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// 复制按钮
		/// </summary>
		private void BtnCopyPannel()
		{
			// Only a selection of exactly one NCP_3 panel is copied; any other selection leaves
			// the earlier copy in place.
			if (listEditElementSelected.Count == 1)//被选中1个元素
			{
				if (listEditElementSelected[0] is dus_pannel)// 1个面板
				{
					_CopyElement = listEditElementSelected[0] as dus_pannel;
				}
			}
		}

		/// <summary>
		/// 粘贴按钮
		/// </summary>
		private void BtnPastePannel()
		{
			if (_CopyElement != null)
			{
				if (_CopyElement is dus_pannel)
				{
					// The clone is placed at the top-left corner. It receives port, double-click
					// and drag handlers but not the copy or menu events.
					dus_pannel newElement = (_CopyElement as dus_pannel).Clone();
					this.listEditElementPannel.Add(newElement);
					newElement.PortMouseDown += new EventHandler<MouseButtonEventArgs>(Port_PreviewMouseLeftButtonDown);
					newElement.MouseDoubleClick += new MouseButtonEventHandler(pannel_MouseDoubleClick);
					newElement.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
					newElement.MouseLeftButtonUp += new MouseButtonEventHandler(EditElement_MouseLeftButtonUp);
					newElement.MouseMove += new MouseEventHandler(EditElement_MouseMove);
					this.canvas_main.Children.Add(newElement);
					Canvas.SetLeft(newElement, 0);
					Canvas.SetTop(newElement, 0);
				}
			}
		}

		#endregion

		#region 画布与鼠标

		/// <summary>
		/// 鼠标移动
		/// </summary>
		private void canvas_main_MouseMove(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// 鼠标抬起
		/// </summary>
		private void canvas_main_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Ends rubber-band mode set by canvas_main_MouseDown.
			this.bMouseMulti = false;
		}
		private bool bMouseMulti = false;
		/// <summary>
		/// 鼠标按下
		/// </summary>
		private void canvas_main_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a press on the bare canvas starts a rubber band; presses on elements reach the
			// canvas with another Source.
			if (e.Source is Canvas)
			{
				this.bMouseMulti = true;
				foreach (BaseEditElement item in this.listEditElementSelected)
				{
					item.IsSelected = false;
				}
				// The selection is cleared first, so when the band finishes, the selection holds
				// only the elements inside it.
				this.listEditElementSelected.Clear();

				// The band starts at the pointer; select_EndingDrawing reads its extent and
				// removes it from the canvas.
				dus_multiSelect select = new dus_multiSelect();
				Canvas.SetLeft(select, e.GetPosition(canvas_main).X);
				Canvas.SetTop(select, e.GetPosition(canvas_main).Y);
				select.EndingDrawing += new EventHandler<EventArgs>(select_EndingDrawing);
				select.IsStartDrawing = true;
				this.canvas_main.Children.Add(select);
			}
		}
		#endregion

		#region 提交与生成配置

		/// <summary>
		/// clear事件，清除整个面板
		/// </summary>
		private void btn_clear_Click(object sender, RoutedEventArgs e)
		{
			PopupWindow popup = new PopupWindow();
			popup.Owner = this;
			// The confirmation text comes from the window's resources.
			string message = base.TryFindResource("_wnd_PannelClear").ToString();
			EnumDialogResult result = popup.ShowMessage(message, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
			if (result == EnumDialogResult.YES)
			{
				// Clears only the canvas and its lists; discovered panels stay in the shared view
				// model.
				ClearPannelAndDevice();
			}
			else
			{
			}
		}

		/// <summary>
		/// 提交按钮，批量处理生成的面板
		/// </summary>
		private void btn_download_Click(object sender, RoutedEventArgs e)
		{
			// Builds one upload record per canvas panel and passes all of them to the view model
			// in one call.
			CommonData._pannelMainViewModel.UploadPannelInfo(this.getData());
		}

		private PannelDataForUpload[] getData()
		{
			// Each panel becomes a fixed-layout structure: a tag_pannel_info with 32 menu slots
			// for NCP_3 and a tag_ncp_1_info with 8 slots for NCP_1.
			List<PannelDataForUpload> resultList = new List<PannelDataForUpload>();
			//读取面板数据
			foreach (var item in this.listEditElementPannel)
			{
				if (item is dus_pannel)
				{
					tag_pannel_info info = default(tag_pannel_info);
					dus_pannel dusPannel = item as dus_pannel;
					// tag, cpu_id and state come from the matching discovered panel; for a panel
					// that was never discovered they keep the struct defaults.
					PannelBase _pannel = CommonData._pannelMainViewModel.ListPannel.FirstOrDefault(c => c.IPAddrID == item.ID);
					if (_pannel != null)
					{
						info.tag = _pannel.tag;
						info.cpu_id = _pannel.CPUID;
						info.state = _pannel.State;
					}

					info.ptype = (byte)dusPannel._pannel.PannelType;
					info.name = dusPannel._pannel.Name;
					info.ipadddr = dusPannel._pannel.IPAddr.GetAddressBytes();
					info.netmsk = dusPannel._pannel.Netmask.GetAddressBytes();
					info.gateway = dusPannel._pannel.Gateway.GetAddressBytes();
					// The target is the EndId of the line that starts at this panel; with no line,
					// target keeps its default value.
					BaseEditElement target = this.listEditElementLine.FirstOrDefault(c => ((dus_line)c).StartId == dusPannel._pannel.IPAddrID);
					if (target != null)
					{
						info.target = ((dus_line)target).EndId;
					}

					info.menu = new pannel_menu[32];
					for (int i = 0; i < dusPannel._pannel.ObListPannelMenu.Count; i++)
					{
						info.menu[i].menutype = (byte)dusPannel._pannel.ObListPannelMenu[i].MenuType;
						// Menu names are GB2312 bytes cut to 16: a name of four Chinese characters
						// gives 8 bytes, and the rest of the slot stays zero.
						byte[] nameBytes = Encoding.GetEncoding("GB2312").GetBytes(dusPannel._pannel.ObListPannelMenu[i].Name);
						info.menu[i].menu_name = new byte[16];
						Array.ConstrainedCopy(nameBytes, 0, info.menu[i].menu_name, 0, nameBytes.Length > 16 ? 16 : nameBytes.Length);

						switch (dusPannel._pannel.ObListPannelMenu[i].MenuType)
						{
							case EnumMenuType.GAIN:
								GainMenu menu_gain = dusPannel._pannel.ObListPannelMenu[i] as GainMenu;
								if (menu_gain != null)
								{
									pannel_menu_gain gainInfo = default(pannel_menu_gain);

									// A bound gain uses the first item index as the channel, with
									// type 2 when the parameter's InputTypeEn is "OUT" and 3
									// otherwise; an unbound gain gets type 1.
									if (menu_gain.valueInfo != null && menu_gain.valueInfo.FieldInfo.ItemIndexs.Length > 0)
									{
										gainInfo.channel = (byte)menu_gain.valueInfo.FieldInfo.ItemIndexs[0];
										gainInfo.channel_type = (byte)(menu_gain.valueInfo.Param.InputTypeEn == "OUT" ? 2 : 3);
									}
									else
									{
										gainInfo.channel_type = 1;
									}
									// Gains are sent in hundredths and rounded: Max 12.5 becomes
									// 1250 and Min -60 becomes -6000. Step is truncated instead,
									// so 0.333 becomes 33.
									gainInfo.max_gain = (short)Math.Round(menu_gain.Max * 100f, 0);
									gainInfo.min_gain = (short)Math.Round(menu_gain.Min * 100f, 0);
									gainInfo.step = (short)(menu_gain.Step * 100f);
									byte[] arry = gainInfo.ToBytes();
									Array.ConstrainedCopy(arry, 0, info.menu[i].menuValue, 0, arry.Length);
								}
								break;
							case EnumMenuType.MUTE:
								MuteMenu menu_Mute = dusPannel._pannel.ObListPannelMenu[i] as MuteMenu;
								if (menu_Mute != null)
								{
									pannel_menu_button info_button = default(pannel_menu_button);
									// Mute buttons use the same channel and type rule as gains,
									// with each button label cut to 8 bytes.
									if (menu_Mute.valueInfo != null && menu_Mute.valueInfo.FieldInfo.ItemIndexs.Length > 0)
									{
										info_button.channel = (byte)menu_Mute.valueInfo.FieldInfo.ItemIndexs[0];
										info_button.button_type = (byte)(menu_Mute.valueInfo.Param.InputTypeEn == "OUT" ? 2 : 3);
									}
									else
									{
										info_button.button_type = 1;
									}

									byte[] up = this.getNameBytes(menu_Mute.OnText, 8);
									byte[] down = this.getNameBytes(menu_Mute.OffText, 8);
									info_button.key_up_name.SetValues(down);
									info_button.key_down_name.SetValues(up);

									byte[] arry = info_button.ToBytes();
									Array.ConstrainedCopy(arry, 0, info.menu[i].menuValue, 0, arry.Length);
								}
								break;
							case EnumMenuType.PRESET:
								// The scene struct is written even when the cast to PresetMenu
								// fails, in which case its default bytes fill the slot.
								pannel_menu_scene info_scene = default(pannel_menu_scene);
								PresetMenu menu_Preset = dusPannel._pannel.ObListPannelMenu[i] as PresetMenu;
								if (menu_Preset != null)
								{
									// The scene data is a 16-byte buffer filled from ListPreset.
									byte[] data = new byte[16];
									for (int j = 0; j < menu_Preset.ListPreset.Length - 1; j++)
									{
										data[j] = menu_Preset.ListPreset[j];
									}
									info_scene.SetValues(data);
								}
								byte[] arry1 = info_scene.ToBytes();
								Array.ConstrainedCopy(arry1, 0, info.menu[i].menuValue, 0, arry1.Length);
								break;
						}
					}

					// The upload address is rebuilt from the same 4 bytes that go into the struct.
					resultList.Add(new PannelDataForUpload() { ipaddr = new IPAddress(info.ipadddr), pannelType = EnumPannelType.NCP_3, pannelData = info });
				}
				else if (item is dus_ncp1)
				{
					tag_ncp_1_info info = default(tag_ncp_1_info);
					dus_ncp1 dusPannel = item as dus_ncp1;
					PannelBase _pannel = CommonData._pannelMainViewModel.ListPannel.FirstOrDefault(c => c.IPAddrID == item.ID);
					if (_pannel != null)
					{
						info.tag = _pannel.tag;
						info.cpu_id = _pannel.CPUID;
						info.state = _pannel.State;
					}

					info.ptype = (byte)dusPannel._pannel.PannelType;
					info.name = dusPannel._pannel.Name;
					info.ipadddr = dusPannel._pannel.IPAddr.GetAddressBytes();
					info.netmsk = dusPannel._pannel.Netmask.GetAddressBytes();
					info.gateway = dusPannel._pannel.Gateway.GetAddressBytes();
					BaseEditElement target = this.listEditElementLine.FirstOrDefault(c => ((dus_line)c).StartId == dusPannel._pannel.IPAddrID);
					if (target != null)
					{
						info.target = ((dus_line)target).EndId;
					}
					info.menu = new ncp_1_menu[8];

					for (int i = 0; i < dusPannel._pannel.ObListPannelMenu.Count; i++)
					{
						// A null menu entry leaves its slot at the array default.
						if (dusPannel._pannel.ObListPannelMenu[i] == null)
						{
							continue;
						}
						info.menu[i] = new ncp_1_menu(0);
						info.menu[i].ktype = (byte)dusPannel._pannel.ObListPannelMenu[i].MenuType;
						byte[] nameBytes = Encoding.GetEncoding("GB2312").GetBytes(dusPannel._pannel.ObListPannelMenu[i].Name);
						Array.ConstrainedCopy(nameBytes, 0, info.menu[i].menu_name, 0, nameBytes.Length > 16 ? 16 : nameBytes.Length);

						// One key struct holds the gain, mute and scene fields; each menu type
						// fills only its own fields and copies the whole struct into the slot's
						// data.
						pannel_key_gain kk = new pannel_key_gain(0);
						switch (dusPannel._pannel.ObListPannelMenu[i].MenuType)
						{
							case EnumMenuType.GAIN:
								GainMenu menu_gain = dusPannel._pannel.ObListPannelMenu[i] as GainMenu;
								if (menu_gain != null)
								{

									if (menu_gain.valueInfo != null && menu_gain.valueInfo.FieldInfo.ItemIndexs.Length > 0)
									{
										kk.channel = (byte)menu_gain.valueInfo.FieldInfo.ItemIndexs[0];
										kk.channel_type = (byte)(menu_gain.valueInfo.Param.InputTypeEn == "OUT" ? 2 : 3);
									}
									else
									{
										kk.channel_type = 1;
									}
									kk.max_gain = (short)Math.Round(menu_gain.Max * 100f, 0);
									kk.min_gain = (short)Math.Round(menu_gain.Min * 100f, 0);
									kk.step = (short)(menu_gain.Step * 100f);
									byte[] arry = kk.ToBytes();
									Array.ConstrainedCopy(arry, 0, info.menu[i].data, 0, arry.Length);
								}
								break;
							case EnumMenuType.MUTE:
								MuteMenu menu_Mute = dusPannel._pannel.ObListPannelMenu[i] as MuteMenu;
								if (menu_Mute != null)
								{
									if (menu_Mute.valueInfo != null && menu_Mute.valueInfo.FieldInfo.ItemIndexs.Length > 0)
									{
										kk.channel = (byte)menu_Mute.valueInfo.FieldInfo.ItemIndexs[0];
										kk.channel_type = (byte)(menu_Mute.valueInfo.Param.InputTypeEn == "OUT" ? 2 : 3);
									}
									else
									{
										kk.channel_type = 1;
									}
									byte[] arry = kk.ToBytes();
									Array.ConstrainedCopy(arry, 0, info.menu[i].data, 0, arry.Length);
								}
								break;
							case EnumMenuType.PRESET:
								PresetMenu menu_Preset = dusPannel._pannel.ObListPannelMenu[i] as PresetMenu;
								if (menu_Preset != null)
								{
									// The scene is the index of the first preset equal to 1, so
									// {0, 0, 1, 1} gives 2. With no 1, scene keeps the value set
									// by the constructor.
									for (int j = 0; j < menu_Preset.ListPreset.Length; j++)
									{
										if (menu_Preset.ListPreset[j] == 1)
										{
											kk.scene = (byte)j;
											break;
										}
									}
									byte[] arry = kk.ToBytes();
									Array.ConstrainedCopy(arry, 0, info.menu[i].data, 0, arry.Length);
								}
								break;
						}
					}

					// The NCP_1 record has the same layout as the NCP_3 one but carries the ncp_1
					// struct.
					resultList.Add(new PannelDataForUpload() { ipaddr = new IPAddress(info.ipadddr), pannelType = EnumPannelType.NCP_1, pannelData = info });
				}
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// 获取最多8字节开头的名称
		/// </summary>
		private byte[] getNameBytes(string text, int len)
		{
			// Returns exactly len bytes: a GB2312 encoding of "ABCDEFGHIJ" keeps the first 8
			// bytes, and a shorter text is padded with zeros. A null text throws from GetBytes.
			byte[] result = new byte[len];
			byte[] nameBytes = Encoding.GetEncoding("GB2312").GetBytes(text);
			Array.ConstrainedCopy(nameBytes, 0, result, 0, nameBytes.Length > len ? result.Length : nameBytes.Length);

			return result;
		}

		/// <summary>
		/// OfflineNcp1ElementPannel-鼠标按下
		/// 生成1个编辑面板元素并开始托拽
		/// </summary>
		private void dus_ncp1_offline_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Starts a drag that carries a new NCP_1 panel model; canvas_main_Drop then names it,
			// assigns an address and places it. DoDragDrop returns only when the drag ends.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				DropData dropData = new DropData()
				{
					editElementType = Enum_ElementType.PANNEL,
					data = new PannelBase() { PannelType = EnumPannelType.NCP_1 }
				};
				DataObject dataObject = new DataObject(dropData);
				DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// OfflinePannelElementPannel-鼠标按下
		/// 生成1个编辑面板元素并开始托拽
		/// </summary>
		private void dus_pannel_offline_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// Same as the NCP_1 template, with an NCP_3 panel model.
				DropData dropData = new DropData() { editElementType = Enum_ElementType.PANNEL, data = new PannelBase() { PannelType = EnumPannelType.NCP_3 } };
				DataObject dataObject = new DataObject(dropData);
				DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// OfflineDeviceElement-鼠标按下
		/// 生成1个编辑设备元素并开始托拽
		/// </summary>
		private void dus_device_offline_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// Carries a new device model; the drop handler treats it as not running and
				// generates its name and address.
				DropData dropData = new DropData() { editElementType = Enum_ElementType.DEVICE, data = new Models.Device() };
				DataObject dataObject = new DataObject(dropData);
				DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// 保存按钮事件，序列化面板至本地文件
		/// </summary>
		private void btn_save_Click(object sender, RoutedEventArgs e)
		{
			// Uses the Windows Forms dialog; the filter proposes .panj files.
			System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
			save.Filter = "panj file|*.panj";
			if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The comparison is exact and case-sensitive, so a name ending in ".PANJ" is
				// rejected.
				if (System.IO.Path.GetExtension(save.FileName) != ".panj")
				{
					CommonMsgManager.MsgNotify(new MessageEventArgs()
					{
						messageType = EnumMessageType.ERROR,
						buttonStyle = EnumButtonStyle.OK,
						msg = "请选择以 .panj 为后缀的文件"
					});
					return;
				}
				try
				{
					PannelJson panj = new PannelJson();
					//存储所有编辑元素：面板、设备、直线段
					foreach (var item in this.listEditElementPannel)
					{
						if (item is dus_ncp1)
						{
							dus_ncp1 _pannel1 = item as dus_ncp1;
							if (_pannel1 != null)
							{
								// The canvas position and menu info are written into the panel
								// model itself, which is then stored as a whole.
								_pannel1._pannel.PtElement = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
								_pannel1._pannel.SetNCP1MenuInfo();
								panj.ListPannel.Add(_pannel1._pannel);
							}
						}
						else if (item is dus_pannel)
						{
							dus_pannel _pannel = item as dus_pannel;
							if (_pannel != null)
							{
								_pannel._pannel.PtElement = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
								_pannel._pannel.SetMenuInfo();
								panj.ListPannel.Add(_pannel._pannel);
							}
						}
					}
					// Devices are saved only as address and position, so names are not kept;
					// loading shows the address as the header.
					foreach (var item in this.listEditElementDevice)
					{
						panj.ListDevice.Add(new ShortDevice()
						{
							IPAddr = new IPAddress((long)item.ID),
							PLeft = Canvas.GetLeft(item),
							PTop = Canvas.GetTop(item)
						});
					}
					foreach (dus_line item in this.listEditElementLine)
					{
						// Lines keep their ID, both end IDs, the start and end points relative to
						// the line, and the line's own canvas position.
						panj.ListLine.Add(new Models.Line()
						{
							ID = item.ID,
							StartID = item.StartId,
							EndID = item.EndId,
							PtStart = item._startPoint,
							PtEnd = item._endPoint,
							PtElement = new Point(Canvas.GetLeft(item), Canvas.GetTop(item))
						});
					}
					// FileMode.Create overwrites an existing file; any exception is shown as a
					// message and nothing more is written.
					var pany = Lib.SerializeToBinary(panj);
					using (FileStream save_fs = new FileStream(save.FileName, FileMode.Create))
					{
						save_fs.Write(pany, 0, pany.Length);
					}
				}
				catch (Exception ee)
				{
					CommonMsgManager.MsgNotify(new MessageEventArgs()
					{
						messageType = EnumMessageType.ERROR,
						buttonStyle = EnumButtonStyle.OK,
						msg = ee.Message
					});
				}
			}

		}

		/// <summary>
		/// 打开文件事件：反序列化文件为面板
		/// </summary>
		private void btn_open_Click(object sender, RoutedEventArgs e)
		{
			this.OpenFile();
		}

		/// <summary>
		/// 打开
		/// </summary>
		private void OpenFile()
		{
			// The whole load runs in one try, so a bad file or a failure while rebuilding shows
			// the resource error message.
			try
			{
				System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
				open.Filter = "panj file|*.panj";
				if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					using (FileStream load_fs = new FileStream(open.FileName, FileMode.Open, FileAccess.Read))
					{
						byte[] data = new byte[load_fs.Length];
						load_fs.Read(data, 0, data.Length);
						// The canvas is cleared only when deserialisation returns an object, so an
						// unreadable file leaves the current layout untouched.
						PannelJson panj = Lib.DeserializeWithBinary<PannelJson>(data);
						if (panj != null)
						{
							//清除原有的
							this.ClearPannelAndDevice();
							//打开面板文件时，先载入设备元素
							foreach (var item in panj.ListDevice)
							{
								dus_device dusDevice = new dus_device();
								dusDevice.ID = (uint)item.IPAddr.Address;
								dusDevice.Header = item.IPAddr.ToString();
								dusDevice.MouseDoubleClick += new MouseButtonEventHandler(dusDevice_MouseDoubleClick);
								dusDevice.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
								dusDevice.MouseLeftButtonUp += new MouseButtonEventHandler(dusDevice_MouseLeftButtonUp);
								dusDevice.MouseMove += new MouseEventHandler(dusDevice_MouseMove);
								dusDevice.PortMouseDown += new EventHandler<MouseButtonEventArgs>(dusDevice_PortMouseDown);
								Canvas.SetLeft(dusDevice, item.PLeft);
								Canvas.SetTop(dusDevice, item.PTop);
								this.canvas_main.Children.Add(dusDevice);

								// A device counts as online when the current search found a device
								// at the same address.
								Models.Device curDevice = CommonData._deviceListViewModel.DeviceList.FirstOrDefault(c => c.IPID == item.IPAddr.Address);
								if (curDevice != null)
								{
									dusDevice.IsOnlie = true;
								}
								this.listEditElementDevice.Add(dusDevice);
							}
							//然后载入面板文件
							foreach (var item in panj.ListPannel)
							{
								// IsOnline is set again from the current search, whatever value
								// was saved in the file.
								PannelBase pannelBase = CommonData._pannelMainViewModel.ListPannel.FirstOrDefault(c => c.IPAddrID == item.IPAddrID);
								if (pannelBase != null)
								{
									item.IsOnline = true;
								}
								else
								{
									item.IsOnline = false;
								}

								switch (item.PannelType)
								{
									case EnumPannelType.NCP_1:
										dus_ncp1 ev1 = new dus_ncp1(item);
										this.canvas_main.Children.Add(ev1);
										Canvas.SetLeft(ev1, item.PtElement.X);
										Canvas.SetTop(ev1, item.PtElement.Y);
										ev1.Header = item.Name;
										ev1.SubHeader = item.IPAddr.ToString();
										// Loaded panels restore their menus from the menu info
										// written at save time.
										ev1.setData(item.NCP1MenuInfo);

										ev1.PortMouseDown += new EventHandler<MouseButtonEventArgs>(Port_PreviewMouseLeftButtonDown);
										ev1.MouseDoubleClick += new MouseButtonEventHandler(pannel_NCP1_MouseDoubleClick);
										ev1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
										ev1.MouseLeftButtonUp += new MouseButtonEventHandler(EditElement_MouseLeftButtonUp);
										ev1.MouseMove += new MouseEventHandler(EditElement_MouseMove);
										// The ID is always taken from the saved address, so lines
										// saved with that address reconnect.
										ev1.ID = (uint)item.IPAddr.Address;
										this.listEditElementPannel.Add(ev1);
										break;
									case EnumPannelType.NCP_3:
										dus_pannel ev = new dus_pannel(item);
										this.canvas_main.Children.Add(ev);
										Canvas.SetLeft(ev, item.PtElement.X);
										Canvas.SetTop(ev, item.PtElement.Y);
										ev.Header = item.Name;
										ev.SubHeader = item.IPAddr.ToString();
										ev.setData(item.MenuInfo);

										ev.PortMouseDown += new EventHandler<MouseButtonEventArgs>(Port_PreviewMouseLeftButtonDown);
										ev.MouseDoubleClick += new MouseButtonEventHandler(pannel_MouseDoubleClick);
										ev.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(EditElement_PreviewMouseLeftButtonDown);
										ev.MouseLeftButtonUp += new MouseButtonEventHandler(EditElement_MouseLeftButtonUp);
										ev.MouseMove += new MouseEventHandler(EditElement_MouseMove);
										ev.ID = (uint)item.IPAddr.Address;
										this.listEditElementPannel.Add(ev);
										break;
								}
							}
							//最后载入连线
							foreach (var item in panj.ListLine)
							{
								// Lines are rebuilt from their saved points rather than drawn
								// again, and get MouseDown so they can be selected.
								dus_line line = new dus_line();
								line.Width = 8;
								line.Height = 8;
								line.ID = item.ID;
								line.StartId = item.StartID;
								line.EndId = item.EndID;
								line._startPoint = item.PtStart;
								line._endPoint = item.PtEnd;
								this.listEditElementLine.Add(line);
								line._isMoveing = true;
								this.canvas_main.Children.Add(line);
								Canvas.SetLeft(line, item.PtElement.X);
								Canvas.SetTop(line, item.PtElement.Y);
								line.MouseMove += new MouseEventHandler(line_MouseMove);
								line.MouseDown += new MouseButtonEventHandler(line_MouseDown);
							}

						}
					}
				}
			}
			catch (Exception)
			{
				MessageEventArgs messageInfo = new MessageEventArgs();
				messageInfo.msg = base.TryFindResource("_PannelFileError").ToString();
				messageInfo.buttonStyle = EnumButtonStyle.OK;
				messageInfo.messageType = EnumMessageType.ERROR;
				CommonMsgManager.MsgNotify(messageInfo);
			}
		}

		#endregion

		#region 功能性方法

		/// <summary>
		/// 将1个设备连接至面板设备端口上
		/// </summary>
		/// <param name="pannel">面板元素</param>
		/// <param name="device">设备元素</param>
		private void ConnectLine(BaseEditElement pannel, dus_device device)
		{
			//计算面板上的连接点坐标
			double startX = Canvas.GetLeft(pannel) + pannel.Width;
			double startY = Canvas.GetTop(pannel) + (pannel.Height - pannelHeaderHeight) / 2 - 4 + pannelHeaderHeight;
			//计算设备上的连接点的坐标
			double endX = Canvas.GetLeft(device) - 10;
			// The end is 10 pixels left of the device: left 330, top 100, height 110 give (320,
			// 168), so the end point relative to the start is (40, 2).
			double endY = Canvas.GetTop(device) + (device.Height - pannelHeaderHeight) / 2 - 2 + pannelHeaderHeight;
			dus_line bingLine = new dus_line();
			//绑定
			bingLine.StartId = pannel.ID;
			bingLine.EndId = device.ID;
			bingLine.Width = 8;
			bingLine.Height = 8;
			bingLine._isMoveing = true;
			this.canvas_main.Children.Add(bingLine);

			#region 绘制线段
			// The line sits at the start coordinate, so its start point is (0, 0) and its end is
			// the offset to the device port.
			bingLine._startPoint = new Point(0, 0);
			bingLine._endPoint = new Point((endX - startX), (endY - startY));
			Canvas.SetLeft(bingLine, startX);
			Canvas.SetTop(bingLine, startY);
			//将线段加入集合
			listEditElementLine.Add(bingLine);
			#endregion
			bingLine.MouseMove += new MouseEventHandler(line_MouseMove);
			bingLine.MouseDown += new MouseButtonEventHandler(line_MouseDown);
		}

		/// <summary>
		/// 清除所有编辑元素
		/// </summary>
		private void ClearPannelAndDevice()
		{
			// Clears every list, including the selection, and every canvas child; the discovered
			// panels and _CopyElement are left as they are.
			this.listEditElementDevice.Clear();
			this.listEditElementPannel.Clear();
			this.listEditElementLine.Clear();
			this.listEditElementSelected.Clear();
			this.canvas_main.Children.Clear();
		}

		#endregion

		private void select_EndingDrawing(object sender, EventArgs e)
		{
			// Turns the rubber band into a rectangle and selects each device, panel and line that
			// lies wholly inside it.
			dus_multiSelect line = sender as dus_multiSelect;
			if (line != null)
			{
				double leftTop_X = 0;
				double leftTop_Y = 0;
				// The band can be drawn in any direction, so a negative end coordinate moves the
				// top-left: band at (300, 200) with end (-100, 50) gives X 200, Y 200, width 100,
				// height 50.
				if (line._endPoint.X < 0)
				{
					leftTop_X = Canvas.GetLeft(line) + line._endPoint.X;
				}
				else
				{
					leftTop_X = Canvas.GetLeft(line) + line._startPoint.X;
				}

				if (line._endPoint.Y < 0)
				{
					leftTop_Y = Canvas.GetTop(line) + line._endPoint.Y;
				}
				else
				{
					leftTop_Y = Canvas.GetTop(line) + line._startPoint.Y;
				}

				Rect lineRect = new Rect(leftTop_X, leftTop_Y, Math.Abs(line._endPoint.X - line._startPoint.X), Math.Abs(line._endPoint.Y - line._startPoint.Y));//定义直线边框

				//变量所有的设备
				foreach (dus_device item in listEditElementDevice)
				{
					Rect deviceRect = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.ActualWidth, item.ActualHeight);//定义设备边框
					// Only elements that fit wholly inside the band are selected, measured by
					// their ActualWidth and ActualHeight.
					if (lineRect.Contains(deviceRect))//包含直线
					{
						listEditElementSelected.Add(item);
						item.IsSelected = true;
					}
				}

				foreach (BaseEditElement item in listEditElementPannel)
				{
					Rect deviceRect = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.ActualWidth, item.ActualHeight);//定义设备边框
					if (lineRect.Contains(deviceRect))//包含直线
					{
						listEditElementSelected.Add(item);
						item.IsSelected = true;
					}
				}

				// Lines use the same top-left rule as the band, based on the sign of the end
				// point.
				foreach (dus_line item in listEditElementLine)
				{
					double tempLeftTop_X = 0;
					double tempLeftTop_Y = 0;
					if (item._endPoint.X < 0)
					{
						tempLeftTop_X = Canvas.GetLeft(item) + item._endPoint.X;
					}
					else
					{
						tempLeftTop_X = Canvas.GetLeft(item) + item._startPoint.X;
					}

					if (item._endPoint.Y < 0)
					{
						tempLeftTop_Y = Canvas.GetTop(item) + item._endPoint.Y;
					}
					else
					{
						tempLeftTop_Y = Canvas.GetTop(item) + item._startPoint.Y;
					}
					Rect selectRect = new Rect(tempLeftTop_X, tempLeftTop_Y,
											Math.Abs(item._endPoint.X - item._startPoint.X),
											Math.Abs(item._endPoint.Y - item._startPoint.Y));//定义直线边框
					if (lineRect.Contains(selectRect))//包含直线
					{
						listEditElementSelected.Add(item);
						item.IsSelected = true;
					}
				}
			}

			// The band is always removed from the canvas, even when the sender is not a
			// dus_multiSelect.
			this.canvas_main.Children.Remove(line);

		}
		#endregion
	}
}
