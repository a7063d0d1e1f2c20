/*
 * Shows and edits the parametric EQ of one channel of a DSP device, picked by DevIP and DspIndex.
 * Each handler looks up the PEQ model again through OutEQViewModel.EQModel, binds it as
 * DataContext, hands it to eqDiagram and gives each section panel its section. Channel-change,
 * visibility and first-load events rebind the diagram on the dispatcher and drop any in-progress
 * drag point. Dragging on the diagram writes gain and frequency back into the model. Copy and
 * paste go through the shared ParamManagerCollection.ClipboardList, and the Q/OCT choice is kept
 * in CommonData.IsDisplayOCT.
 */
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.CodeDom.Compiler;
using System.Net;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DSP.View.SimpleView
{
	/// <summary>
	/// OutEQ.xaml 的交互逻辑
	/// </summary>
	public partial class OutEQ : global::DSP.Theme.Controls.BaseView
	{
		/// <summary>
		/// Section count from the constructor or NSection; setting it through NSection reruns
		/// RefeashData.
		/// </summary>
		private int _nsec;

		private OutEQViewModel outputPeq;

		/// <summary>
		/// Makes OutEQ_Loaded do its rebind and refresh only on the first Loaded event.
		/// </summary>
		private bool _isLoaded;

		public override int DspIndex
		{
			get
			{
				return base.DspIndex;
			}
			set
			{
				base.DspIndex = value;
				// Changing the index rebinds the view to that index's model; the constructor
				// relies on this for the first refresh.
				RefeashData();
			}
		}

		public int NSection
		{
			get
			{
				return _nsec;
			}
			set
			{
				_nsec = value;
				RefeashData();
			}
		}

		/// <summary>
		/// 通道类型（输入PEQ为INPUT）
		/// </summary>
		protected virtual ChanType ChanKind
		{
			get
			{
				return ChanType.OUTPUT;
			}
		}

		/// <summary>
		/// DevIP and _nsec are set before DspIndex because the DspIndex setter refreshes using
		/// DevIP, and InitAction indexes DicMsgManager by DevIP.
		/// </summary>
		public OutEQ(IPAddress devIP, int dspIndex, int nsec)
		{
			_isLoaded = false;
			InitializeComponent();
			this.DevIP = devIP;
			_nsec = nsec;
			this.DspIndex = dspIndex;
			InitAction();
			outputPeq = new OutEQViewModel();
			InitView();
		}

		private void EqDiagram_IsParamChanged(object sender, RoutedEventArgs e)
		{
			// Queued on the dispatcher so the model is updated on the UI thread.
			Dispatcher.BeginInvoke(new Action(delegate
			{
				UserControls.PEQDiagram eQDiagramBase = sender as UserControls.PEQDiagram;
				if (eQDiagramBase != null)
				{
					// The dragged point's gain and frequency go into the section at
					// CurrentMoveParam.index while NoNotify and IsFilterChanging are raised; both
					// are lowered afterwards.
					eQDiagramBase.IsFilterChanging = true;
					OutEQViewModel.EQModel(DevIP, DspIndex).NoNotify = true;
					OutEQViewModel.EQModel(DevIP, DspIndex).EQSections[eQDiagramBase.CurrentMoveParam.index].Gain = (float)eQDiagramBase.CurrentMoveParam.gain;
					OutEQViewModel.EQModel(DevIP, DspIndex).EQSections[eQDiagramBase.CurrentMoveParam.index].Freq = (float)eQDiagramBase.CurrentMoveParam.freq;
					OutEQViewModel.EQModel(DevIP, DspIndex).NoNotify = false;
					eQDiagramBase.IsFilterChanging = false;
				}
			}));
		}

		private void InitView()
		{
			btn_q.IsChecked = true;
			base.HeaderPrefix = CommonData.GetHeaderPrefix(ChanKind, DevIP);
		}

		private void InitAction()
		{
			// A subclass that returns INPUT from ChanKind listens to input-channel changes
			// instead; both cases use the same handler.
			if (ChanKind == ChanType.INPUT)
				HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += OutEQ_CurrentOutputChanChanged;
			else
				HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += OutEQ_CurrentOutputChanChanged;
			eqDiagram.IsParamChanged += EqDiagram_IsParamChanged;
			base.MenuShowed += OutEQ_MenuShowed;
			base.Pasted += DM_PeqView_Pasted;
			base.Copyed += DM_PeqView_Copyed;
			base.IsVisibleChanged += OutEQ_IsVisibleChanged;
		}

		private void OutEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Acts only when the view becomes visible; outPeq is looked up now, but the diagram's
			// model is looked up again when the queued action runs.
			if (base.Visibility == Visibility.Visible)
			{
				PEQ outPeq = OutEQViewModel.EQModel(DevIP, DspIndex);
				base.Dispatcher.BeginInvoke(new Action(delegate
				{
					eqDiagram.EQModel = OutEQViewModel.EQModel(DevIP, DspIndex);
					if (eqDiagram.CurrentMoveParam != null)
					{
						lock (eqDiagram.CurrentMoveParam)
						{
							// Clears the drag point so a point from the previous model is not
							// applied to the new one.
							eqDiagram.CurrentMoveParam = null;
						}
					}
					HeaderPrefix = CommonData.GetHeaderPrefix(ChanKind, DevIP, outPeq);
				}));
			}
		}

		private void DM_PeqView_Copyed(object sender, RoutedEventArgs e)
		{
			// The clipboard holds one item, so a copy replaces whatever was there.
			ParamManagerCollection.ClipboardList.Clear();
			ParamManagerCollection.ClipboardList.Add(OutEQViewModel.EQModel(DevIP, DspIndex).Copy());
		}

		private void DM_PeqView_Pasted(object sender, RoutedEventArgs e)
		{
			// Only the type of the first clipboard item is checked here; the section count is
			// compared when the menu is shown.
			base.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is PEQ;
			if (base.IsCanPaste)
			{
				OutEQViewModel.EQModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
			}
		}

		private void OutEQ_MenuShowed(object sender, RoutedEventArgs e)
		{
			// Empty or null clipboard disables paste, and a PEQ enables it only when its Nsection
			// matches this model's. For example, a 10-section copy over an 8-section EQ gives
			// false. An AFC enables paste, and any other type leaves IsCanPaste unchanged.
			if (ParamManagerCollection.ClipboardList.Count == 0 || ParamManagerCollection.ClipboardList[0] == null)
			{
				base.IsCanPaste = false;
			}
			else if (ParamManagerCollection.ClipboardList[0] is PEQ)
			{
				PEQ pEQ = ParamManagerCollection.ClipboardList[0] as PEQ;
				if (pEQ.Nsection == OutEQViewModel.EQModel(DevIP, DspIndex).Nsection)
				{
					base.IsCanPaste = true;
				}
				else
				{
					base.IsCanPaste = false;
				}
			}
			else if (ParamManagerCollection.ClipboardList[0] is AFC)
			{
				base.IsCanPaste = true;
			}
		}

		private void OutEQ_CurrentOutputChanChanged(object sender, EventArgs e)
		{
			// Same rebind as the visibility handler, run only while visible.
			if (base.Visibility == Visibility.Visible)
			{
				base.Dispatcher.BeginInvoke(new Action(delegate
				{
					eqDiagram.EQModel = OutEQViewModel.EQModel(DevIP, DspIndex);
					if (eqDiagram.CurrentMoveParam != null)
					{
						lock (eqDiagram.CurrentMoveParam)
						{
							eqDiagram.CurrentMoveParam = null;
						}
					}
					PEQ pEQ = OutEQViewModel.EQModel(DevIP, DspIndex);
					HeaderPrefix = CommonData.GetHeaderPrefix(ChanKind, DevIP, pEQ);
				}));
			}
		}

		private void OutEQ_Loaded(object sender, RoutedEventArgs e)
		{
			if (!_isLoaded)
			{
				// The diagram rebind is queued, but RefeashData runs right away.
				base.Dispatcher.BeginInvoke(new Action(delegate
				{
					eqDiagram.EQModel = OutEQViewModel.EQModel(DevIP, DspIndex);
					if (eqDiagram.CurrentMoveParam != null)
					{
						lock (eqDiagram.CurrentMoveParam)
						{
							eqDiagram.CurrentMoveParam = null;
						}
					}
				}));
				RefeashData();
			}
			_isLoaded = true;
		}

		private void RefeashData()
		{
			PEQ outEQ = OutEQViewModel.EQModel(DevIP, DspIndex);
			// When the lookup returns null, it still becomes the DataContext, and the refresh
			// stops there.
			base.DataContext = outEQ;
			if (base.DataContext == null)
			{
				return;
			}
			if (CommonData.IsDisplayOCT)
			{
				btn_oct.IsChecked = true;
				outEQ.QType = EnumQType.OCT;
			}
			else
			{
				btn_q.IsChecked = true;
				outEQ.QType = EnumQType.Q;
			}
			eqDiagram.EQModel = OutEQViewModel.EQModel(DevIP, DspIndex);
			// All panels are hidden, then the first N are shown, where N is the section count.
			// This needs at least N children and N GainPointColor brushes. With 5 sections and 10
			// panels, panels 0–4 show and 5–9 stay hidden.
			foreach (UserControl item in pannel_items.Children)
			{
				item.Visibility = Visibility.Hidden;
			}
			for (int i = 0; i < eqDiagram.EQModel.EQSections.Count; i++)
			{
				((FrameworkElement)pannel_items.Children[i]).DataContext = eqDiagram.EQModel.EQSections[i];
				((FrameworkElement)pannel_items.Children[i]).Visibility = Visibility.Visible;
				Color color = ((SolidColorBrush)eqDiagram.GainPointColor[i]).Color;
				// Alpha 40 of 255 gives a faint tint of the section's point colour.
				eqDiagram.EQModel.EQSections[i].GainColor = Color.FromArgb(40, color.R, color.G, color.B);
				eqDiagram.EQModel.EQSections[i].CurrentVisible = Visibility.Collapsed;
			}
		}

		private void btn_q_Checked(object sender, RoutedEventArgs e)
		{
			PEQ pEQ = OutEQViewModel.EQModel(DevIP, DspIndex);
			if (pEQ == null)
			{
				return;
			}
			// Stored in the shared CommonData flag so that the next RefeashData restores this
			// choice.
			CommonData.IsDisplayOCT = false;
			pEQ.QType = EnumQType.Q;
			btn_oct.IsPrePressed = true;
			btn_q.IsNextPressed = false;
		}

		private void btn_oct_Checked(object sender, RoutedEventArgs e)
		{
			PEQ pEQ = OutEQViewModel.EQModel(DevIP, DspIndex);
			if (pEQ == null)
			{
				return;
			}
			CommonData.IsDisplayOCT = true;
			pEQ.QType = EnumQType.OCT;
			btn_oct.IsPrePressed = false;
			btn_q.IsNextPressed = true;
		}

		private void item_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The clicked item's Grid column is used as the section index, which assumes item i
			// sits in column i; only that section's marker is made visible.
			int column = Grid.GetColumn(sender as UIElement);
			PEQ pEQ = OutEQViewModel.EQModel(DevIP, DspIndex);
			for (int i = 0; i < pEQ.EQSections.Count; i++)
			{
				pEQ.EQSections[i].CurrentVisible = Visibility.Hidden;
			}
			pEQ.EQSections[column].CurrentVisible = Visibility.Visible;
		}
	}
}
