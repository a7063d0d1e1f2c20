/*
 * Keeps the panel list, a clipboard for panels' gain, mute and preset menus, and an uploader that
 * sends each panel's configuration over UDP, one panel after another. UploadPannelInfo starts a
 * run, UploadingFile serializes one panel, and uploadFilePacket sends it in 1008-byte chunks. Each
 * acknowledgement event sends the next chunk, while a repeating 2-second timer resends the pending
 * one and abandons a panel after four unanswered retries. The timer thread and the event handler
 * share the packet indices and retry count under _lockUpload, and progress properties track both
 * the current panel and the whole run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Net;
using DSP.Protocol;
using DSP.Common;
using DSP.Models;
using static DSP.Protocol.DataStructs;
using DSP.Config;


namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;

    public class PannelMainViewModel : ViewModelBase<PannelMainViewModel>
    {
        public ObservableCollection<PannelMenu> PannelCopyedMenuData;  
        /// <summary>
        /// 面板列表
        /// </summary>
        private ObservableCollection<PannelBase> listPannel = new ObservableCollection<PannelBase>();

        /// <summary>
        /// Replacing the whole collection notifies bindings; OnCopy, OnPaste and the uploader
        /// always read whichever collection is current.
        /// </summary>
        public ObservableCollection<PannelBase> ListPannel
        {
            get { return listPannel; }
            set
            {
                listPannel = value;
                this.NotifyPropertyChanged(m => m.ListPannel);
            }
        }

        #region 上传参数相关属性

        private float procParamUploadingProgress;

        /// <summary>
        /// Fraction of the current panel's chunks already sent, from 0 to 1; uploadFilePacket sets
        /// it and puts it back to 0 when a run ends.
        /// </summary>
        public float ProcParamUploadingProgress
        {
            get { return procParamUploadingProgress; }
            set
            {
                procParamUploadingProgress = value;
                this.NotifyPropertyChanged(m => m.ProcParamUploadingProgress);
            }
        }

        private int totalPannelUploadingProgress = 0;

        /// <summary>
        /// Percent of the whole run, computed as (finished panels + current fraction) / panel count
        /// * 100 and truncated to an int.
        /// </summary>
        public int TotalPannelUploadingProgress
        {
            get { return totalPannelUploadingProgress; }
            set
            {
                totalPannelUploadingProgress = value;
                this.NotifyPropertyChanged(m => m.TotalPannelUploadingProgress);
            }
        }

        private Visibility procParamUploadingVisibility = Visibility.Hidden;

        public Visibility ProcParamUploadingVisibility
        {
            get { return procParamUploadingVisibility; }
            set
            {
                // Notifies only on a real change, unlike the other setters, so repeated hides from
                // the timer raise no extra events.
                if (procParamUploadingVisibility != value)
                {
                    procParamUploadingVisibility = value;
                    this.NotifyPropertyChanged(m => m.ProcParamUploadingVisibility);
                }
            }
        }
        #endregion 上传参数相关属性

        #region 上传各处件相关

        /// <summary>
        /// Resend timer. Its interval is set to 2000 ms in initData, and since AutoReset keeps its
        /// default it fires repeatedly until stopped.
        /// </summary>
        private System.Timers.Timer _uploadTimer = new System.Timers.Timer();

        /// <summary>
        /// Clipboard filled by OnCopy and read by OnPaste and UpdateStatus; it stays null until the
        /// first copy that finds a matching panel.
        /// </summary>
        public ObservableCollection<PannelMenu> CopyedMenuData = null;

        //参数是否改变了
        public bool IsParamChaged = false;

        /// <summary>
        /// 上传的次数
        /// </summary>
        private int _tickUploadCount = 4;

        /// <summary>
        /// 计时器计数
        /// </summary>
        private long _tickCount = 0;

        /// <summary>
        ///  当前发送的包索引数
        /// </summary>
        private int _currentSendPacketIndex = 0;

        /// <summary>
        /// 当前接收的包索引数
        /// </summary>
        private int _currentRevPacketIndex = 0;

        /// <summary>
        /// 锁定时上传的键
        /// </summary>
        private object _lockUpload = new object();

        /// <summary>
        /// 是否在上传
        /// </summary>
        private bool _isUploading = false;

        /// <summary>
        /// Position in ArrPannelInfo of the panel being uploaded. It also feeds
        /// TotalPannelUploadingProgress and picks the ListPannel entry whose IsCopyed flag is
        /// cleared.
        /// </summary>
        private int _currentPannelIndex = 0;
        #endregion 上传各处件相关

        public PannelMainViewModel()
        {
            
            this.initData();
            
            // Removing a handler that isn't attached does nothing, so on a new instance this
            // leaves exactly one subscription per event after registEvent.
            this.unregistEvent();
            this.registEvent();
        }
        private void initData()
        {
            //每次定时时
            this._uploadTimer.Interval = 2000;
        }
        /// <summary>
        /// 注册事件
        /// </summary>
        private void registEvent()
        {
            MsgManager.MsgManager_ReUploadPannelInfo += new EventHandler<NetEventArgs>(this.MsgManager_ReUploadPannelInfo);
            this._uploadTimer.Elapsed += new ElapsedEventHandler(this._uploadTimer_Elapsed); 
        }

        /// <summary>
        /// 取消事件注册
        /// </summary>
        private void unregistEvent()
        {
            MsgManager.MsgManager_ReUploadPannelInfo -= new EventHandler<NetEventArgs>(this.MsgManager_ReUploadPannelInfo);
            this._uploadTimer.Elapsed -= new ElapsedEventHandler(this._uploadTimer_Elapsed); 
        }


        public void OnCopy( int cpuid )
		{
			// Only the first panel with this CPU ID is copied from; if none matches, the previous
			// clipboard contents are kept.
			ObservableCollection<PannelBase> listPanels = new ObservableCollection<PannelBase>( this.ListPannel.Where( c=>c.CPUID == cpuid ) );
			if( listPanels != null && listPanels.Count > 0 ){
                this.CopyedMenuData = new ObservableCollection<PannelMenu>();
				// Each menu is deep-copied through its own Copy, and any menu type other than
				// gain, mute and preset is left out of the clipboard.
				foreach( PannelMenu menu in listPanels[0].ObListPannelMenu )
				{
					switch( menu.MenuType )
					{
						case EnumMenuType.GAIN:
							GainMenu gm = menu as GainMenu;
							CopyedMenuData.Add( (PannelMenu)gm.Copy());
							break;
						case EnumMenuType.MUTE:
							MuteMenu mm = menu as MuteMenu;
							CopyedMenuData.Add( (PannelMenu)mm.Copy());
							break;
						case EnumMenuType.PRESET:
							PresetMenu pm = menu as PresetMenu;
							CopyedMenuData.Add( (PannelMenu)pm.Copy());
							break;
						default:
							break;
					}
				}
			}
		}

        public void UpdateStatus()
        {

            // Enables pasting on every panel once anything has been copied; it never sets CanPaste
            // back to false.
            if (CopyedMenuData != null)
            {
                foreach (PannelBase node in ListPannel)
                {
                    node.CanPaste = true;
                }
            }
        }

        public void OnPaste( int cpuID )
		{
			if( CopyedMenuData != null ){
                ObservableCollection<PannelBase> listPanels = new ObservableCollection<PannelBase>( this.ListPannel.Where( c=>c.CPUID == cpuID ) );
				if( listPanels != null && listPanels.Count > 0 ){
					// Copies the clipboard again rather than handing it over, so later edits to
					// the pasted panel don't change the clipboard and the same data can be pasted
					// to more panels.
					ObservableCollection<PannelMenu> menudata = new ObservableCollection<PannelMenu>();
					foreach( PannelMenu menu in CopyedMenuData )
					{
						switch( menu.MenuType )
						{
							case EnumMenuType.GAIN:
								GainMenu gm = menu as GainMenu;
								menudata.Add( (PannelMenu)gm.Copy());
								break;
							case EnumMenuType.MUTE:
								MuteMenu mm = menu as MuteMenu;
								menudata.Add( (PannelMenu)mm.Copy());
								break;
							case EnumMenuType.PRESET:
								PresetMenu pm = menu as PresetMenu;
								menudata.Add( (PannelMenu)pm.Copy());
								break;
							default:
								break;
						}
					}
					// Replaces the target panel's whole menu list instead of merging with its
					// existing menus.
					listPanels[0].ObListPannelMenu = menudata;

				}
			}
		}

        #region 定时器
        /// <summary>
        /// 定时器响应
        /// </summary>
        private void _uploadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Serializes with MsgManager_ReUploadPannelInfo, since Elapsed runs on a
                // thread-pool thread and may overlap an acknowledgement touching the same indices.
                lock (this._lockUpload)
                {
                    // Resends only while the receive index has caught up with the last sent index;
                    // after an acknowledgement of chunk k, both are normally k+1.
                    if (this._currentRevPacketIndex >= _currentSendPacketIndex)
                    {
                        // Allows up to four resends of the pending chunk, one per 2-second tick;
                        // every acknowledgement restores the count to 4.
                        if (this._tickUploadCount > 0)
                        {
                            this.uploadFilePacket(_currentIP,this._currentRevPacketIndex);
                            this._tickUploadCount--;
                        }
                        else
                        {
                            // Once the retries are used up, the panel is abandoned, the retry
                            // count is restored, and the next panel, if any, starts with chunk 0.
                            this._uploadTimer.Stop();
                            this._tickUploadCount = 4;
                            _currentPannelIndex++;
                            if (_currentPannelIndex < ArrPannelInfo.Length)
                            {
                                UploadingFile(ArrPannelInfo[_currentPannelIndex]);
                            }

                            // Cleared after UploadingFile has already sent the next panel's chunk
                            // 0, so the next chunk expected is 0.
                            this._currentRevPacketIndex = 0;
             
                   
                            // _currentPannelIndex has already advanced, so index - 1 names the
                            // panel that timed out.
                            string timeoutMsg = "上传面板地址为 [" + ArrPannelInfo[_currentPannelIndex-1].ipaddr?.ToString() + "] 配置超时";
                            MsgManager.RaiseUploadPannelTimeout(timeoutMsg);

                            // After the last panel times out, the timer stays stopped and only the
                            // progress display is hidden.
                            if (_currentPannelIndex>=ArrPannelInfo.Length)
                            {
                                ProcParamUploadingVisibility = Visibility.Hidden;
                            }
                        
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 收到重发广播包的响应
        /// </summary>
        private void MsgManager_ReUploadPannelInfo(object sender, NetEventArgs e)
        {
            lock (this._lockUpload)
            {
                try
                {
                    //收到重新文件传输请求
                    this._tickUploadCount = 4;
                    // No serialized data means no upload has begun, so the event is ignored after
                    // the retry count is reset.
                    if (this._bRead == null)
                    {
                        return;
                    }
                    // The event carries the index of the chunk the panel received. A value that
                    // isn't an integer lands in the catch and shows an error.
                    int index = int.Parse(e.obj.ToString());
                    // Example: with 3 chunks, an event carrying 2 gives index 3, which
                    // uploadFilePacket treats as the end of this panel.
                    this._currentRevPacketIndex = index+1;//总共发送的包为n+1个，分别为0，1,2,3，...n

                    this.uploadFilePacket(_currentIP, this._currentRevPacketIndex);
                }
                catch (Exception)
                {
                    MessageEventArgs msg = new MessageEventArgs();
                    msg.msg = "上传面板配置失败";
                    msg.buttonStyle = EnumButtonStyle.OK;
                    msg.messageType = EnumMessageType.ERROR;
                    CommonMsgManager.MsgNotify(msg);
                }
            }

        }

        #endregion

        /// <summary>
        /// 上传文件的分包
        /// </summary>
        /// <param name="ip">上传文件的IP地址</param>
        /// <param name="packIndex">上传的包索引</param>
        private void uploadFilePacket(IPAddress ip, int packIndex)
        {
            try
            {
                // Each chunk carries at most 1008 bytes of data (1024 minus 16).
                int PackCount = 1024 - 16;
                // Example: 2500 bytes give 3 chunks and N = 484. Chunks 0 and 1 take 1008 bytes
                // each, and chunk 2 takes the last 484 bytes from offset 2016. At exactly 2016
                // bytes, N is 0 and the last chunk is full.
                int totalPackN = (int)Math.Ceiling(this._bRead.Length / (PackCount * 1.0));//总包数
                int N = this._bRead.Length % PackCount;//最后一个包的数据大小

                // An index past the last chunk means this panel is done; with empty data
                // totalPackN is 0, so even chunk 0 goes straight to completion.
                if (packIndex < totalPackN)
                {
                    byte[] packet = null;
                    //发送最后一个包
                    if (packIndex == totalPackN - 1 && N > 0)
                    {
                        packet = new byte[N];
                        Array.ConstrainedCopy(this._bRead, packIndex * PackCount, packet, 0, N);
                    }
                    //发送包
                    else
                    {
                        packet = new byte[PackCount];
                        Array.ConstrainedCopy(this._bRead, packIndex * PackCount, packet, 0, PackCount);
                    }
                    // The packet goes to the panel port as a configuration set request; the panel's
                    // answer (NCP_DEVICE_CONFIG_SET_RES) comes back as MsgManager_ReUploadPannelInfo.
                    MsgData msgData = new MsgData();
                    msgData.messageType = MsgType.MSG_NCP_PANNEL_REQ;
                    msgData.subtype = (byte)NCPSubMSgType.NCP_DEVICE_CONFIG_SET_REQ;
                    msgData.totalNum = totalPackN;
                    msgData.packIndex = packIndex;
                    msgData.data = packet;
                    byte[] sendBytes = msgData.ToBytes();
                    UDPHelper.UdpSend(ip, ref sendBytes, sendBytes.Length, UDPHelper.PannelPortDes);

                    // Started after every send so that an unanswered chunk gets retried.
                    _uploadTimer.Start();//启动计时器
           
                    // Recorded so the timer can compare it with the receive index.
                    this._currentSendPacketIndex = packIndex;

                    // A single-chunk panel shows 0 for itself; otherwise the fraction runs from 0
                    // at the first chunk to 1 at the last. Example: chunk 1 of 3 for the second of
                    // two panels gives 0.5 and a total of (1 + 0.5) / 2 * 100 = 75.
                    if (totalPackN <= 1)
                    {
                        this.ProcParamUploadingProgress = 0.0f;
                        TotalPannelUploadingProgress = (int)((_currentPannelIndex + ProcParamUploadingProgress) / ArrPannelInfo.Length * 100);
                    }
                    else
                    {
                        this.ProcParamUploadingProgress = (float)packIndex / (float)(totalPackN - 1);
                        TotalPannelUploadingProgress = (int)((_currentPannelIndex + ProcParamUploadingProgress)/ArrPannelInfo.Length*100);
                    }
                    
                }
                else
                {
                    //将上传完成的面板设为在线
                    PannelBase pannel = ListPannel.FirstOrDefault(c => c.IPAddrID == this.ArrPannelInfo[_currentPannelIndex].ipaddr.Address);
                    // The ListPannel entry whose IPAddrID matches the finished upload's address is
                    // marked online; if none matches, nothing changes.
                    if (pannel!=null)
                    {
                        pannel.IsOnline = true;
                    }

                    // Advancing here and resetting the receive index lets the next panel start
                    // from chunk 0.
                    _currentPannelIndex++;
                    //已经完成发送
                    this._currentRevPacketIndex = 0;

                    if (_currentPannelIndex < ArrPannelInfo.Length)
                    {
                        // Clears IsCopyed on the ListPannel entry at the same position as the
                        // finished upload entry.
                        ListPannel[_currentPannelIndex-1].IsCopyed = false;
                        UploadingFile(ArrPannelInfo[_currentPannelIndex]);
                    }
                    else
                    {
                        // The last panel is done, so the timer stops and the run state resets,
                        // including the changed-parameters flag.
                        this.ProcParamUploadingProgress = 0.0f;
                        this._uploadTimer.Stop();

                        TotalPannelUploadingProgress = 0;
                        _currentPannelIndex = 0;
                        IsParamChaged = false;
                        ProcParamUploadingVisibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void UploadPannelInfo(PannelDataForUpload[] arrPannelInfo)
        {
            // An empty array starts nothing and leaves the previous state alone.
            if (arrPannelInfo.Length == 0)
                return;

            _currentPannelIndex = 0;
            this.ArrPannelInfo = arrPannelInfo;
            ProcParamUploadingVisibility = Visibility.Visible;

            UploadingFile(this.ArrPannelInfo[_currentPannelIndex]);
        }

        /// <summary>
        /// Address of the panel being uploaded; every send and resend goes there.
        /// </summary>
        private IPAddress _currentIP;
        private PannelDataForUpload[] ArrPannelInfo;
        /// <summary>
        /// Serialized configuration of the current panel, shared by every chunk send; it stays null
        /// until the first upload.
        /// </summary>
        private byte[] _bRead;
        private void UploadingFile(PannelDataForUpload pannel)
        {
            try
            {
                // A panel with no address returns without sending anything or starting the timer.
                if (pannel.ipaddr == null)
                    return;
                _currentIP = pannel.ipaddr;
                // Serialization failures are reported to the user through the catch below.
                _bRead = DataPack.ToBytes(pannel.pannelData);
                uploadFilePacket(_currentIP, 0);
            }
            catch(Exception ex)
            {
                MessageEventArgs msg = new MessageEventArgs();
                msg.msg = ex.Message;
                msg.buttonStyle = EnumButtonStyle.OK;
                msg.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(msg);
            }
        }

        private void uploadingNCP1File(tag_ncp_1_info ncp1)
        {

        }

        /// <summary>
        /// Stops the timer and resets the indices and retry count so the next run starts from the
        /// first panel and chunk 0; ArrPannelInfo, _bRead and IsParamChaged are left as they are.
        /// </summary>
        public void Stop()
        {
            this._uploadTimer.Stop();
            _currentPannelIndex = 0;
            _tickUploadCount = 4;
            _tickCount = 0;
            _currentSendPacketIndex = 0;
            _currentRevPacketIndex = 0;
            ProcParamUploadingVisibility = Visibility.Hidden;
        }
    }

    /// <summary>
    /// One panel's upload job: its address and the object that DataPack.ToBytes serializes into the
    /// bytes that are sent.
    /// </summary>
    public class PannelDataForUpload
    {
        public EnumPannelType pannelType;
        public IPAddress ipaddr;
        public object pannelData;
    }
}
