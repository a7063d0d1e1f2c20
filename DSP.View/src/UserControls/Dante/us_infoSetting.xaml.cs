/*
 * A WPF settings panel for the current Dante device that shows and edits its name, sample rate,
 * encoding and latency. It binds to the shared CommonData.CurrentDante model and fills two combo
 * boxes from that model's dictionaries. Handlers on static MsgManager events rebuild those
 * dictionaries or update name and latency, then rebind the panel. Rename and latency actions ask
 * for confirmation, show gridMask and start a 5-second timer. The mask is collapsed by a matching
 * response handler or by the timer elapsing. The owner should call Dispose to detach the rename
 * handler and release the timer.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using System.Timers;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls.Dialogs;

namespace DSP.View.UserControls.Dante
{
    /// <summary>
    /// us_infoSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class us_infoSetting : UserControl
    {
        /// <summary>设备禁用超时定时器</summary>
        private System.Timers.Timer _timerForDeviceDisableOvertime;
        /// <summary>
        /// Used as the Owner of popups in Apply_Click and OnDanteRenameResult, so they are placed
        /// over that window; it starts as null.
        /// </summary>
        private ChildWindow _parent = null;

        #region 构造
        /// <summary>Dante参数设置区域构造</summary>
        public us_infoSetting()
        {
            // The timer must exist before InitializeTimer attaches its Elapsed handler and sets
            // the interval.
            _timerForDeviceDisableOvertime = new System.Timers.Timer();
            InitializeComponent();
            InitializeTimer();
            // Handlers are attached before OnInitDataContext, and the static MsgManager events
            // then hold references to this control's handlers.
            Suscribe();
            // Binds nothing when CurrentDante is null; the panel is filled later by an encoding or
            // sample-rate response.
            OnInitDataContext();
        }

        /// <summary>初始化计时器</summary>
        private void InitializeTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default,
            // so the handler must marshal to the UI thread and stop the timer itself.
            this._timerForDeviceDisableOvertime.Elapsed += OnDeviceDisableOvertime;
            //初始化延迟时间为5s
            this._timerForDeviceDisableOvertime.Interval = 5000;
        }

        /// <summary>设备禁用超时后过来的方法</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceDisableOvertime(object sender, ElapsedEventArgs e)
        {
            // gridMask belongs to the UI thread, so it is changed through the Dispatcher; an extra
            // tick queued before Stop only collapses an already hidden mask again.
            this.Dispatcher.BeginInvoke(new Action(() => {
                this.gridMask.Visibility = System.Windows.Visibility.Collapsed;
                this._timerForDeviceDisableOvertime.Stop();
            }));
        }

        #endregion

        #region 订阅与撤销订阅 DanteRenameRes  、  DanteLatencyRes

        /// <summary>订阅消息</summary>
        private void Suscribe()
        {
            MsgManager.DanteRenameRes += OnDanteRenameRes;
            //当采样率控件更新源的时候发生
            this.cbox_srate.SourceUpdated += new EventHandler<System.Windows.Data.DataTransferEventArgs>(cb_sourceUpdated);

            //Dante编码格式
            MsgManager.DanteEncodingRes += OnDanteEncodingResponse;
            //Dante采样率
            MsgManager.DanteSRateRes += OnDanteSrateResponse;
            //Dante延时
            MsgManager.DanteLatencyRes += OnDanteLatencyResponse;
        }

        //取消订阅
        private void UnSubscribe()
        {
            MsgManager.DanteRenameRes -= OnDanteRenameRes;
        }

        /// <summary>Dante延时消息返回</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteLatencyResponse(object sender, NetEventArgs e)
        {
            // The try covers only the BeginInvoke call; the cast and model updates run later on
            // the UI thread, outside it.
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() => {
                    if (e.result == strCode.Complete)
                    {
                        //数据结构
                        dante_latency latency = (dante_latency)e.obj;
                        // Finds the receive entry by device name; when several entries share a
                        // name, only the first is updated.
                        var danteModel = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(c => c.DevName == latency.device_name);
                        if (danteModel != null)
                        {
                            danteModel.Latency = latency.latency;
                            // CurrentDante is updated on its own when its name matches, which
                            // keeps the bound panel in step with the list entry.
                            if (CommonData.CurrentDante != null && CommonData.CurrentDante.DevName == danteModel.DevName)
                            { 
                                CommonData.CurrentDante.Latency = latency.latency;
                            }
                        }

                        // The mask is cleared only on success; after a failure it stays visible
                        // until the timeout handler collapses it.
                        this.gridMask.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        PopupWindow win = new PopupWindow();
                        win.ShowMessage("Failed to set Dante latency!", EnumMessageType.ERROR);
                    }
                }));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>Dante采样率消息返回</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteSrateResponse(object sender, NetEventArgs e)
        {
            try
            {
                // The response is ignored unless it names the device currently shown in the panel.
                dante_srate rate = (dante_srate)e.obj;

                //Dante设备存在的逻辑
                if (CommonData.CurrentDante != null && CommonData.CurrentDante.DevName == rate.device_name)
                {
                    CommonData.CurrentDante.DicSRates.Clear();
                    // Only the first avail_count entries of rate are read. For example, 48000
                    // becomes key 48000 with text "48kHz", and 44100 becomes "44.1kHz".
                    for (int i = 0; i < rate.avail_count; i++)
                    {
                        CommonData.CurrentDante.DicSRates.Add(rate.rate[i], (rate.rate[i] / 1000f).ToString() + "kHz");
                    }
                    // The current value is set after the list is rebuilt, so the rebind can select
                    // it among the new keys.
                    CommonData.CurrentDante.SRate = rate.value_curr;
                    this.OnInitDataContext();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>Dante编码格式消息返回</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteEncodingResponse(object sender, NetEventArgs e)
        {
            try
            {
                // Same flow as the sample-rate handler: clear the dictionary, refill it from the
                // first avail_count codes, set the current value, then rebind.
                dante_encoding enc = (dante_encoding)e.obj;

                //Dante设备存在的逻辑
                if (CommonData.CurrentDante != null && CommonData.CurrentDante.DevName == enc.device_name)
                {
                    CommonData.CurrentDante.DicPCMS.Clear();
                    for (int i = 0; i < enc.avail_count; i++)
                    {
                        // A code such as 24 is shown as "PCM-24" and keyed by 24.
                        CommonData.CurrentDante.DicPCMS.Add(enc.enc[i], "PCM-" + enc.enc[i].ToString());
                    }
                    CommonData.CurrentDante.PCM = enc.value_curr;

                    this.OnInitDataContext();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void cb_sourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            //此处为空 暂不使用
        }
        #endregion

        /// <summary>处理换名消息返回</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteRenameRes(object sender, NetEventArgs e)
        {
            // Queued on the UI thread because the timer and mask are UI-owned; the wait ends on
            // any result code.
            this.Dispatcher.BeginInvoke(new Action(() => {
                this._timerForDeviceDisableOvertime.Stop();
                this.gridMask.Visibility = Visibility.Collapsed;

                switch (e.result)
                {

                    case strCode.Complete:
                        {
                            // On success the name is read from the text box, trimmed at both ends,
                            // not from the response. The box must therefore still hold the
                            // submitted name.
                            CommonData.CurrentDante.DevName = this.myTextBox_devName.Text.Trim();
                        }
                        break;
                    case strCode.Failure:
                        {
                            PopupWindow win = new PopupWindow();
                            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            win.ShowMessage("Failed to rename Dante!", EnumButtonStyle.OK, EnumMessageType.ERROR);
                        }
                        break;
                    // Other result codes only clear the mask and show no message.
                    default:
                        break;
                }
            }));
        }

        /// <summary>处理换名结果</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteRenameResult(object sender, NetEventArgs e)
        {
            // Unlike OnDanteRenameRes, this takes the new name from e.obj and shows the failure
            // popup only while the panel is visible.
            PopupWindow win = new PopupWindow();
            win.Owner = this._parent;
            switch (e.result)
            {
                case strCode.Complete:
                    if (CommonData.CurrentDante != null)
                    {
                        CommonData.CurrentDante.DevName = e.obj.ToString();
                    }
                    break;
                case strCode.Failure:
                    if (this.Visibility == Visibility.Visible)
                    {
                        win.ShowMessage("Failed to rename Dante!", EnumButtonStyle.OK, EnumMessageType.ERROR);
                    }
                    break;
            }

            this._timerForDeviceDisableOvertime.Stop();
            this.gridMask.Visibility = Visibility.Collapsed;
        }

        #region data context
        /// <summary>初始化数据上下文</summary>
        private void OnInitDataContext()
        {
            // With no current device the controls keep whatever they were last bound to.
            if (CommonData.CurrentDante != null)
            {
                this.DataContext = CommonData.CurrentDante;
                this.cbox_srate.ItemsSource = CommonData.CurrentDante.DicSRates;
                // Items are shown by dictionary Value and selected by Key, so SRate and PCM must
                // equal a key for the combo to show a selection.
                this.cbox_srate.SelectedValuePath = "Key";
                this.cbox_srate.DisplayMemberPath = "Value";
                this.cbox_srate.SelectedValue = CommonData.CurrentDante.SRate;

                this.cbox_pcm.ItemsSource = CommonData.CurrentDante.DicPCMS;
                this.cbox_pcm.SelectedValuePath = "Key";
                this.cbox_pcm.DisplayMemberPath = "Value";
                this.cbox_pcm.SelectedValue = CommonData.CurrentDante.PCM;

                this.myTextBox_devName.Text = CommonData.CurrentDante.DevName;

                // Latency presets are disabled in "OneToMany" mode; nothing in this control
                // enables them again.
                if(CommonData.CurrentDante.ModeName != null && CommonData.CurrentDante.ModeName.Equals("OneToMany"))
                {
                    grid_latency.IsEnabled = false;
                }
            }

        }
        #endregion
       

        /// <summary>应用Dante设备换名</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            // The limit counts UTF-8 bytes of the name with trailing spaces removed. Fifteen ASCII
            // letters are 15 bytes and pass. Six CJK characters are 18 bytes and are rejected, so
            // focus returns to the box.
            if (string.IsNullOrEmpty(this.myTextBox_devName.Text) || System.Text.Encoding.UTF8.GetByteCount(this.myTextBox_devName.Text.TrimEnd()) > 15)
            {
                this.myTextBox_devName.Focus();
            }
            else
            {
                PopupWindow win = new PopupWindow();
                win.Owner = this._parent;

                // ShowMessage blocks until the user answers and returns the button chosen.
                EnumDialogResult result = win.ShowMessage("Are you confirm to rename " + this.myTextBox_devName.Text + "?", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
                if (result == EnumDialogResult.YES)
                {
                    // The mask blocks input until a rename response arrives or the 5-second timer
                    // collapses it.
                    this.gridMask.Visibility = Visibility.Visible;

                    SendDanteRenameCommand();
                }
            }
           
        }

        private void SendDanteRenameCommand()
        {
            if (CommonData.CurrentDante != null)
            {
                // The timer bounds the wait, so the mask cannot stay up for more than about 5
                // seconds after this call.
                _timerForDeviceDisableOvertime.Start();
            }
        }

        /// <summary>设备命名校验</summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsDeviceNameValid(string str)
        {
            // A name is accepted when its trimmed UTF-8 byte count is between 1 and 16. For
            // example, "Stage" is 5 bytes and valid, while an all-space string trims to 0 bytes
            // and is invalid.
            int wordLength = System.Text.Encoding.UTF8.GetByteCount(str.TrimEnd());
            if (wordLength > 16 || wordLength == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>加载</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>输入设备名文本改变触发</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myTextBox_deviceName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>键盘按下事件，只允许16个字母输入</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myTextBox_deviceName_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Counts characters, not bytes, of the text already in the box. Input is blocked only
            // once that existing text is longer than 16 characters.
            if (this.myTextBox_devName.Text.TrimEnd().Length > 16)
            {
                e.Handled = true;
            }
        }

        /// <summary>鼠标按下快速修改延时</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetDanteByLatency(object sender, MouseButtonEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                // Each preset's Tag holds its latency as an integer string; the prompt appears
                // only when that value differs from the current latency.
                if (!(CommonData.CurrentDante.Latency == int.Parse(radioButton.Tag.ToString())))
                { 
                    PopupWindow win = new PopupWindow();
                    EnumDialogResult result = win.ShowMessage("Are you sure to set Dante latency to " + radioButton.Content?.ToString() + "?", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
                    if (result == EnumDialogResult.YES)
                    {
                        this.gridMask.Visibility = Visibility.Visible;
                        // dante_latency is a struct, so each of its fields must be assigned before
                        // the value is used.
                        dante_latency latency;
                        latency.device_name = CommonData.CurrentDante.DevName;
                        latency.latency = int.Parse(radioButton.Tag.ToString());

                        // Starts the 5-second limit on how long the mask stays up while waiting.
                        this._timerForDeviceDisableOvertime.Start();
                    }
                }
            }
        }

        /// <summary>处理 Dante 设置延时消息返回</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDanteLatencySetRes(object sender, NetEventArgs e)
        {
            if (CommonData.CurrentDante != null)
            {
                // The response object is unboxed directly as an int latency.
                CommonData.CurrentDante.Latency = (int)e.obj;
            }

            this._timerForDeviceDisableOvertime.Stop();
            this.gridMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>释放资源</summary>
        public void Dispose()
        {
            // Removes the rename handler from the static MsgManager event before the timer is
            // stopped and released.
            this.UnSubscribe();
            this._timerForDeviceDisableOvertime.Stop();
            // Disposing after Stop means no further Elapsed callbacks are started for this
            // control.
            this._timerForDeviceDisableOvertime.Dispose();
        }

        /// <summary>修改采样率</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbox_cellValueChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>控件卸载事件</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WheterToUnload(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>Dante参数设置界面可见性发生变化</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
