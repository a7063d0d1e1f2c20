/*
 * Shows one DSP's gate auto-mixer channels as a sideways-scrolling list, bound to the device's
 * auto-mixer model and keyed by the device address. The constructor picks the data context and
 * subscribes to the message manager's topology and page-data events. Loaded adds those
 * subscriptions again and Unloaded drops them. When the topology changes or the list resizes,
 * channel strips are resized, shown or collapsed and renamed, and then page ranges are recomputed
 * and announced. The page-data event rebuilds the page buttons, whose clicks scroll the list, and
 * wheel and press-drag on the list also scroll it sideways.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;

namespace DSP.View.SimpleView
{
  public partial class GateMixer : UserControl
  {
    /// <summary>
    /// Drag-scroll state: whether a press is in progress, the last pointer X relative to this
    /// control, and the element that was under the pointer at press time and holds the mouse
    /// capture.
    /// </summary>
    private bool _isMouseDown = false;
    private int _mouseUpX = 0;
    private UIElement _currentComponent;

    private IPAddress _ip;
    /// <summary>
    /// Selects, together with the device address, which auto-mixer model of the device this view
    /// binds to.
    /// </summary>
    public int DspIndex = 0;
    /// <summary>
    /// Input channel model of this device, used to copy channel names onto the strips; when the
    /// device has no input channel block it is null and naming is skipped.
    /// </summary>
    private DSP.Models.InputSource inputChannels;

    public GateMixer(IPAddress devIp, int dspIndex)
    {
      _ip = devIp;
      DspIndex = dspIndex;
      InitializeComponent();

      slider_gain.DividedPoints = new double[] { -72, 12 };
      slider_hold.DividedPoints = new double[] { 100, 5000 };
      slider_nomatten.DividedPoints = new double[] { 0, 6 };
      slider_nomnum.DividedPoints = new double[] { 1, 12 };
      slider_offgain.DividedPoints = new double[] { -90, -10 };
      slider_sensitivity.DividedPoints = new double[] { 3, 30 };
      slider_noise_thr.DividedPoints = new double[] { -96, -24 };
      DSP.Models.AutoMixer autoMixerModel = AutoMixerViewModel.MixerModel(_ip, DspIndex);
      if (autoMixerModel != null)
      {
        // The as cast yields null when the stored data is not a gate mixer. A new model set up for
        // the current device type and address is then used, but only as the data context. When no
        // auto-mixer model exists at all, the data context is left unset.
        DataContext = autoMixerModel.AmData as DSP.Models.GateMixer;
        if (DataContext == null)
        {
          var mixerInstance = new DSP.Models.GateMixer();
          mixerInstance.InitParam(DevManager.CurrentDemo.DeviceType, _ip);
          DataContext = mixerInstance;
        }
      }
      DataBind();
      Loaded += GateMixer_Loaded;
      Unloaded += GateMixer_Unloaded;
    }

    private void DataBind()
    {
      // Passing true makes these handlers run even after child controls such as the sliders mark
      // the events handled, so wheel and drag scrolling still work over them.
      list.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(MouseWheel), true);
      list.AddHandler(MouseDownEvent, new MouseButtonEventHandler(MouseLeftButtonDown), true);
      list.AddHandler(MouseMoveEvent, new MouseEventHandler(MouseMove), true);
      list.AddHandler(MouseUpEvent, new MouseButtonEventHandler(MouseLeftButtonUp), true);

      // Subscribed once here; Loaded removes each handler before adding it, so a control that is
      // loaded again does not end up with two subscriptions.
      HelperCollection.DicMsgManager[_ip].TopParamSetted += new EventHandler<NetEventArgs>(GateMixer_TopParamSetted);
      HelperCollection.DicMsgManager[_ip].AutoMixerPageDataSetted += new EventHandler<NetEventArgs>(GateMixer_AutoMixerPageDataSetted);

      inputChannels = (DSP.Models.InputSource)ParamManagerCollection.DicParamManager[_ip].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.InputChannel);
      if (inputChannels != null)
      {
        foreach (var item in inputChannels.ChanInputList)
        {
          item.ChanNameChanged += Item_ChanNameChanged;
        }
      }
    }

    private void GateMixer_Loaded(object sender, RoutedEventArgs e)
    {
      // Removing first makes each attach idempotent: the handlers stay attached exactly once
      // whether this follows the constructor's subscription or an earlier Unloaded.
      HelperCollection.DicMsgManager[_ip].TopParamSetted -= GateMixer_TopParamSetted;
      HelperCollection.DicMsgManager[_ip].TopParamSetted += GateMixer_TopParamSetted;
      HelperCollection.DicMsgManager[_ip].AutoMixerPageDataSetted -= GateMixer_AutoMixerPageDataSetted;
      HelperCollection.DicMsgManager[_ip].AutoMixerPageDataSetted += GateMixer_AutoMixerPageDataSetted;
      if (inputChannels != null)
      {
        foreach (var item in inputChannels.ChanInputList)
        {
          item.ChanNameChanged -= Item_ChanNameChanged;
          item.ChanNameChanged += Item_ChanNameChanged;
        }
      }
    }

    private void GateMixer_Unloaded(object sender, RoutedEventArgs e)
    {
      HelperCollection.DicMsgManager[_ip].TopParamSetted -= GateMixer_TopParamSetted;
      HelperCollection.DicMsgManager[_ip].AutoMixerPageDataSetted -= GateMixer_AutoMixerPageDataSetted;
      if (inputChannels != null)
      {
        foreach (var item in inputChannels.ChanInputList)
        {
          item.ChanNameChanged -= Item_ChanNameChanged;
        }
      }
    }

    private void Item_ChanNameChanged(object sender, InputChanNameChangedEventArgs e)
    {
      // Applied through the dispatcher so the list item is changed on the control's thread; names
      // for indexes past the current item count are dropped.
      Dispatcher.BeginInvoke(new Action(() =>
      {
        if (e.ChanIndex < list.Items.Count)
        {
          ((ChanAutoMixer_Gate)list.Items[e.ChanIndex]).ChanName = e.ChanName;
        }
      }));
    }

    private void GateMixer_AutoMixerPageDataSetted(object sender, NetEventArgs e)
    {
      // Page ranges are turned into buttons on the UI thread each time the page list is announced,
      // including when the list was cleared.
      Dispatcher.BeginInvoke(new Action(() => { DSP_ModelBind(); }));
    }

    private void AutoMixerPage_Checked(object sender, RoutedEventArgs e)
    {
      MyRadioButton rb = sender as MyRadioButton;
      if (rb != null)
      {
        ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(list);
        if (sv != null)
        {
          // Tag holds the page's first channel index as a boxed int, set when the buttons are
          // built, so a page starting at 16 scrolls to 16 * 125 = 2000.
          sv.ScrollToHorizontalOffset((int)rb.Tag * 125); //125为子项目宽度
        }
      }
    }

    private void GateMixer_TopParamSetted(object sender, NetEventArgs e)
    {
      // Clearing first forces the bindings to refresh even when the same model object is set
      // again; if no model is found, the context stays null.
      this.DataContext = null;
      DSP.Models.AutoMixer autoMixerModel = AutoMixerViewModel.MixerModel(_ip, DspIndex);
      if (autoMixerModel != null)
      {
        DataContext = autoMixerModel.AmData as DSP.Models.GateMixer;
      }
      AllCompsBind();  //TopDevParam基本架构变更时，需要重绘输入滚动条
    }

    private void MouseWheel(object sender, MouseWheelEventArgs e)
    {
      ItemsControl lb = (ItemsControl)sender;
      ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(lb);
      if (sv != null)
      {
        // A positive delta moves one line left, a negative delta one line right, and zero does
        // nothing; the vertical offset is always pinned to the top.
        int val = e.Delta;
        if (val > 0)
        {
          sv.LineLeft();
        }
        if (val < 0)
        {
          sv.LineRight();
        }
        sv.ScrollToTop();
      }
    }

    private void MouseMove(object sender, MouseEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed && _currentComponent != null)
      {
        // Dragging scrolls only when the press began on an element whose exact runtime type name
        // is none of these; a subclass with a different name is not excluded.
        if (_currentComponent.GetType().Name != "ScrollViewer" &&
            _currentComponent.GetType().Name != "ListBox" &&
            _currentComponent.GetType().Name != "ListBoxItem" &&
            _currentComponent.GetType().Name != "Grid" &&
            _currentComponent.GetType().Name != "Rectangle" && _isMouseDown)
        {
          ItemsControl lb = (ItemsControl)sender;
          ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(lb);
          if (sv != null)
          {
            int x = (int)e.MouseDevice.GetPosition(this).X;
            // The content follows the pointer: moving right 30 px from the last X gives offx = 30
            // and lowers the offset by 30, and the new X becomes the reference.
            int offx = x - _mouseUpX;
            sv.ScrollToHorizontalOffset(sv.HorizontalOffset - offx);
            sv.ScrollToTop();
            _mouseUpX = x;
          }
        }
      }
    }

    private void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Capture on the pressed element keeps move and up events going to it while the pointer
      // leaves it; button-up releases it.
      _currentComponent = Mouse.DirectlyOver as UIElement;

      if (_currentComponent != null)
      {
        _isMouseDown = true;
        _mouseUpX = (int)e.MouseDevice.GetPosition(this).X;
        _currentComponent.CaptureMouse();
      }
    }

    private void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      _isMouseDown = false;

      if (_currentComponent != null)
      {
        _currentComponent.ReleaseMouseCapture();
      }
    }

    private void GroupAudio_InOther_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      AllCompsBind();
    }

    private void AllCompsBind()
    {
      // Re-read because a topology change can replace the input channel model; if it is gone, no
      // strips are updated and the page data is not rebuilt.
      inputChannels = (DSP.Models.InputSource)ParamManagerCollection.DicParamManager[_ip].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.InputChannel);
      if (inputChannels == null) return;
      foreach (var item in inputChannels.ChanInputList)
      {
        item.ChanNameChanged -= Item_ChanNameChanged;
        item.ChanNameChanged += Item_ChanNameChanged;
      }

      // Parallel.For only queues one dispatcher call per item; the strip changes themselves run
      // later on the UI thread, each independent of the others.
      if (list.Items.Count > 0)  Parallel.For(0, list.Items.Count, i =>
        {
          Dispatcher.BeginInvoke(new Action(() =>
          {
            if (i < DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM)
            {
              ((ChanAutoMixer_Gate)list.Items[i]).ChanName = inputChannels.ChanInputList[i].ChanName;
            }
          }));
        });

      if (list.Items.Count == 0) return;
      // Strips share the list width evenly, so 1000 px over 20 inputs gives 50 px each; the page
      // split below instead assumes 125 px per strip.
      int preWidth = (int)(list.ActualWidth / DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM);

      Parallel.For(0, list.Items.Count, i =>
        {
          Dispatcher.BeginInvoke(new Action(() =>
          {
            if (i < DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM)
            {
              ((ChanAutoMixer_Gate)list.Items[i]).Width = preWidth;
              ((ChanAutoMixer_Gate)list.Items[i]).Visible = Visibility.Visible;
              if (inputChannels != null)
              {
                ((ChanAutoMixer_Gate)list.Items[i]).ChanName = inputChannels.ChanInputList[i].ChanName;
              }
            }
            else
            {
              ((ChanAutoMixer_Gate)list.Items[i]).Visible = Visibility.Collapsed;
            }
            // Worked case with 8 local and 20 total inputs: strips 0–6 and strip 19 get
            // DanteVisibility Collapsed, and strips 7–18 get Visible.
            if (i < DSPParamConfigCollection.DicDSPParamConfig[_ip].LOCALINPUTNUM - 1)
            {
              ((ChanAutoMixer_Gate)list.Items[i]).DanteVisibility = Visibility.Collapsed;
            }
            else if (i == DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM - 1)
            {
              ((ChanAutoMixer_Gate)list.Items[i]).DanteVisibility = Visibility.Collapsed;
            }
            else
            {
              ((ChanAutoMixer_Gate)list.Items[i]).DanteVisibility = Visibility.Visible;
            }
          }));
        });

      // Runs once the updates are queued; it reads only the list width and the input count, not
      // the queued strip changes.
      AutoMixerPageDataBind();
    }

    void AutoMixerPageDataBind()
    {
      // Every return path below ends with the notification, so the page buttons are always
      // rebuilt, and an empty list hides the page bar.
      ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData.Clear();

      // Fewer than 16 inputs, a list narrower than one 125 px strip (which also avoids a division
      // by zero), or a single page all leave the page list empty.
      if (DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM < 16)
      {
        HelperCollection.DicMsgManager[_ip].Notify_AutoMixerPageDataSetted();
        return;
      }

      int showMatrixInputNum = (int)Math.Floor(list.ActualWidth / 125.0);
      if (showMatrixInputNum == 0)
      {
        HelperCollection.DicMsgManager[_ip].Notify_AutoMixerPageDataSetted();
        return;
      }
      // Example: a width of 1000 fits 8 strips per page, so 20 inputs give ceil(20/8) = 3 pages
      // and a remainder of 4, and the pages cover 0–7, 8–15 and 16–19.
      int pageCount = (int)Math.Ceiling(DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM / (showMatrixInputNum * 1.0));

      if (pageCount <= 1)
      {
        HelperCollection.DicMsgManager[_ip].Notify_AutoMixerPageDataSetted();
        return;
      }

      int otherPageInputNum = DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALINPUTNUM % showMatrixInputNum;
      for (int i = 0; i < pageCount; i++)
      {
        PageData pageData = new PageData();
        pageData.StartIndex = i * showMatrixInputNum;
        // Only the last page is cut down to the remainder; with no remainder it is a full page.
        if (i == pageCount - 1 && otherPageInputNum > 0)
        {
          pageData.EndIndex = otherPageInputNum + pageData.StartIndex - 1;
        }
        else
        {
          pageData.EndIndex = pageData.StartIndex + showMatrixInputNum - 1;
        }

        ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData.Add(pageData);
      }
      HelperCollection.DicMsgManager[_ip].Notify_AutoMixerPageDataSetted();
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      // Marking the press handled before the base call stops it bubbling on to the ancestors of
      // this control.
      e.Handled = true;
      base.OnMouseDown(e);
    }


    private void casMixer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    private void DSP_ModelBind()
    {
      spannel_page.Children.Clear();

      if (ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData.Count == 0)
      {
        grid_page.Visibility = Visibility.Collapsed;
        return;
      }

      grid_page.Visibility = Visibility.Visible;

      for (int i = 0; i < ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData.Count; i++)
      {
        MyRadioButton matrixPageBtn = new MyRadioButton();
        // Labels are one-based, so a start of 8 and an end of 15 show as 9~16.
        matrixPageBtn.Content = (ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData[i].StartIndex + 1) + "~" + (ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData[i].EndIndex + 1);
        matrixPageBtn.Style = (Style)this.TryFindResource("RadioButtonStyle");
        matrixPageBtn.Tag = ParamManagerCollection.DicParamManager[_ip].ListAutoMixerPageData[i].StartIndex;
        matrixPageBtn.Click += AutoMixerPage_Checked;
        spannel_page.Children.Add(matrixPageBtn);
      }
    }
  }
}
