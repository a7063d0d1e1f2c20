/*
 * Holds the automatic camera-follow settings for one DSP device: timing and anti-shake parameters,
 * per-channel camera items, four multi-speaker rows, a far-end source mask and a video window
 * layout. The settings travel as one tag_AtsModel record that is split into packets of at most
 * 1008 bytes. SendData builds the record, stores its CRC and bytes, and UploadAtsData sends packet
 * 0. Each AtsCmdSetting message then arrives at OnModelSetting, which stores that packet and,
 * while this client is uploading, sends the next one. When all packets are present they are joined
 * and decoded, and FillParams copies the record into the properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using NAudio;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;

namespace DSP.Models
{
    /// <summary>
    /// Channel layout used by every loop here, with N as the device's TOTALINPUTNUM: indices 0 to
    /// N-2 are normal channels in channalCamList, N-1 is UsbChannel and N is FarChannel. For N = 8
    /// that is seven normal channels, USB at 7 and far at 8.
    /// </summary>
    public class AutoMixerCamFollowModel : BaseFollowModel
    {
        public follow_state_t ats_State;
        /// <summary>
        /// Key for this model's message manager, device entry and DSP parameter config; the
        /// constructor, InitCamsList, FillParams and SetChannelName look these up with it.
        /// </summary>
        public IPAddress DemoIp;
        private bool isModelSelected;
        private bool _enable;
        /// <summary>
        /// The backing fields hold values in display units; the record stores each one multiplied
        /// by 100 as an unsigned 16-bit integer.
        /// </summary>
        private double _holding;
        private double _anti_shake;
        private double _chan_holding;
        private double _mult_low_holding;
        private double _mult_mid_holding;
        private double _mult_high_holding;
        private double _mult_shake;
        private double _none_shake;
        /// <summary>
        /// Whole-unit thresholds; the record carries them multiplied by 100 as signed 16-bit
        /// values.
        /// </summary>
        private short far_threshold;
        private short usb_threshold;

        /// <summary>
        /// One flag per input channel, packed into the two 16-bit far_ch_mask words when a record
        /// is built and unpacked from them in FillParams.
        /// </summary>
        public bool[] AudioSourceMatrix;
        private InputSource _input;
        private OutputSource _output;
        /// <summary>
        /// Rows 0 to 3 are high, medium and low multi-speaker and no local speech, in the order
        /// InitMultList adds them and FillParams and the record builders index them.
        /// </summary>
        private ObservableCollection<AutoMixerMultSpeakItem_data> multSpeakList = new ObservableCollection<AutoMixerMultSpeakItem_data>();
        public ObservableCollection<AutoMixerMultSpeakItem_data> MultSpeakList
        {
            get { return multSpeakList; }
            set { multSpeakList = value; }
        }
        /// <summary>
        /// The USB and far channels are kept out of channalCamList and handled by index in each
        /// loop.
        /// </summary>
        AutoMixerCamItem_data usbChannel;
        AutoMixerCamItem_data farChannel;
        /// <summary>
        /// Setting Input or Output raises the matching change event after the value is stored, even
        /// when the value is the same as before.
        /// </summary>
        public InputSource Input
        {
            get { return _input; }
            set
            {
                _input = value;
                if (InputSourceChangeEvent != null)
                {
                    InputSourceChangeEvent(this, System.EventArgs.Empty);
                }
            }
        }
        public OutputSource Output
        {
            get { return _output; }
            set
            {
                _output = value;
                if (OutputSourceChangeEvent != null)
                {
                    OutputSourceChangeEvent(this, System.EventArgs.Empty);
                }
            }
        }
        public event EventHandler InputSourceChangeEvent;
        public event EventHandler OutputSourceChangeEvent;
        #region 视讯
        /// <summary>
        /// Window layout preview for each window count and mode, parsed from WPF path markup;
        /// refreshPathData picks the entry for WindowNum and WindowMode. Only the modes listed are
        /// valid for a given count; every count has WIN_Mode1.
        /// </summary>
        Dictionary<window_num_t, Dictionary<window_mode_t, System.Windows.Media.Geometry>> mWindowModeGeometry = new Dictionary<window_num_t, Dictionary<window_mode_t, Geometry>>
        {
            { window_num_t.Two_Window, new Dictionary<window_mode_t, Geometry>
            {
                { window_mode_t.WIN_Mode1, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,15 H100 V55 H0 Z M50,15 V55") },
                { window_mode_t.WIN_Mode2, System.Windows.Media.Geometry.Parse("M0,0 H100 V35 H0 Z M0,35 H100 V70 H0 Z") },
                { window_mode_t.WIN_Mode3, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M70,0 H100 V20 H70 Z") },
                { window_mode_t.WIN_Mode4, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,0 H30 V20 H0 Z") },
                { window_mode_t.WIN_Mode5, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,50 H30 V70 H0 Z") },
                { window_mode_t.WIN_Mode6, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M70,50 H100 V70 H70 Z") }
            }},
            { window_num_t.Three_Window, new Dictionary<window_mode_t, Geometry>
            {
                { window_mode_t.WIN_Mode1, System.Windows.Media.Geometry.Parse("M25,0 H75 V37.5 H25 Z M0,37.5 H50 V75 H0 Z M50,37.5 H100 V75 H50 Z") },
                { window_mode_t.WIN_Mode2, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,50 H30 V70 H0 Z M70,50 H100 V70 H70 Z") },
                { window_mode_t.WIN_Mode3, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,0 H30 V20 H0 Z M70,0 H100 V20 H70 Z") }
            }},
            { window_num_t.Four_Window, new Dictionary<window_mode_t, Geometry>
            {
                { window_mode_t.WIN_Mode1, System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M0,0 H50 V35 H0 Z M50,0 H100 V35 H50 Z M0,35 H50 V70 H0 Z M50,35 H100 V70 H50 Z") }
            }}
        };
        Video_out_t mVideoOutMode = Video_out_t.Single_Frame;
        public Video_out_t VideoOutMode
        {
            get { return mVideoOutMode; }
            set
            {
                mVideoOutMode = value;
                NotifyPropertyChanged("VideoOutMode");
            }
        }
        /// <summary>
        /// Changing the window count re-picks the preview; if the current mode has no entry for the
        /// new count, refreshPathData resets WindowMode to WIN_Mode1.
        /// </summary>
        window_num_t mWindowNum = window_num_t.Two_Window;
        public window_num_t WindowNum
        {
            get { return mWindowNum; }
            set
            {
                mWindowNum = value;
                refreshPathData();
                NotifyPropertyChanged("WindowNum");
            }
        }
        /// <summary>
        /// Starts as the same path as the Two_Window, WIN_Mode3 entry, which matches the default
        /// WindowNum and WindowMode.
        /// </summary>
        Geometry mPathData = System.Windows.Media.Geometry.Parse("M0,0 H100 V70 H0 Z M70,0 H100 V20 H70 Z");
        public Geometry PathData
        {
            get { return mPathData; }
            set
            {
                mPathData = value;
                NotifyPropertyChanged("PathData");
            }
        }
        window_mode_t mWindowMode = window_mode_t.WIN_Mode3;
        public window_mode_t WindowMode
        {
            get { return mWindowMode; }
            set
            {
                mWindowMode = value;
                refreshPathData();
                NotifyPropertyChanged("WindowMode");
            }
        }
        int mFixedWindow = 0;
        public int FixedWindow
        {
            get { return mFixedWindow; }
            set
            {
                mFixedWindow = value;
                NotifyPropertyChanged("FixedWindow");
            }
        }
        VedioSources mFixedWindowVedioSource = VedioSources.HDMI_1;
        public VedioSources FixedWindowVedioSource
        {
            get { return mFixedWindowVedioSource; }
            set
            {
                mFixedWindowVedioSource = value;
                NotifyPropertyChanged("FixedWindowVedioSource");
            }
        }
        #endregion


        public override bool IsModelSelected
        {
            get
            {
                return isModelSelected;
            }
            set
            {
                isModelSelected = value;
                NotifyPropertyChanged("IsModelSelected");
            }
        }

        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
                NotifyPropertyChanged("Enable");
            }
        }

        /// <summary>
        /// Clamped to 1 through 10, so 12 is stored as 10 and 0.5 as 1; bindings are notified even
        /// when a value is clamped.
        /// </summary>
        public double Holding
        {
            get
            {
                return _holding;
            }
            set
            {
                if (value >= 10.0)
                {
                    _holding = 10.0;
                }
                else if (value <= 1.0)
                {
                    _holding = 1.0;
                }
                else
                {
                    _holding = value;
                }
                NotifyPropertyChanged("Holding");
            }
        }
        /// <summary>
        /// Clamped to 1 through 5.
        /// </summary>
        public double Anti_shake
        {
            get
            {
                return _anti_shake;
            }
            set
            {
                if (value >= 5.0)
                {
                    _anti_shake = 5.0;
                }
                else if (value <= 1)
                {
                    _anti_shake = 1;
                }
                else
                {
                    _anti_shake = value;
                }
                NotifyPropertyChanged("Anti_shake");
            }
        }
        /// <summary>
        /// Clamped to 1 through 10, like Holding.
        /// </summary>
        public double Channel_holding
        {
            get
            {
                return _chan_holding;
            }
            set
            {
                if (value >= 10)
                {
                    _chan_holding = 10;
                }
                else if (value <= 1)
                {
                    _chan_holding = 1;
                }
                else
                {
                    _chan_holding = value;
                }
                NotifyPropertyChanged("Channel_holding");
            }
        }
        /// <summary>
        /// The three multi-speaker holding times are clamped to 0 through 10, so unlike Holding
        /// they accept 0.
        /// </summary>
        public double Mult_low_holding
        {
            get
            {
                return _mult_low_holding;
            }
            set
            {
                if (value >= 10)
                {
                    _mult_low_holding = 10;
                }
                else if (value <= 0)
                {
                    _mult_low_holding = 0;
                }
                else
                {
                    _mult_low_holding = value;
                }
                NotifyPropertyChanged("Mult_low_holding");
            }
        }
        public double Mult_mid_holding
        {
            get
            {
                return _mult_mid_holding;
            }
            set
            {
                if (value >= 10)
                {
                    _mult_mid_holding = 10;
                }
                else if (value <= 0)
                {
                    _mult_mid_holding = 0;
                }
                else
                {
                    _mult_mid_holding = value;
                }
                NotifyPropertyChanged("Mult_mid_holding");
            }
        }
        public double Mult_high_holding
        {
            get
            {
                return _mult_high_holding;
            }
            set
            {
                if (value >= 10)
                {
                    _mult_high_holding = 10;
                }
                else if (value <= 0)
                {
                    _mult_high_holding = 0;
                }
                else
                {
                    _mult_high_holding = value;
                }
                NotifyPropertyChanged("Mult_high_holding");
            }
        }
        /// <summary>
        /// Clamped to 0 through 5.
        /// </summary>
        public double Mult_Shake
        {
            get
            {
                return _mult_shake;
            }
            set
            {
                if (value >= 5)
                {
                    _mult_shake = 5;
                }
                else if (value <= 0)
                {
                    _mult_shake = 0;
                }
                else
                {
                    _mult_shake = value;
                }
                NotifyPropertyChanged("Mult_Shake");
            }
        }
        /// <summary>
        /// Clamped to 1 through 20, the widest range among these settings.
        /// </summary>
        public double None_Shake
        {
            get
            {
                return _none_shake;
            }
            set
            {
                if (value >= 20)
                {
                    _none_shake = 20;
                }
                else if (value <= 1)
                {
                    _none_shake = 1;
                }
                else
                {
                    _none_shake = value;
                }
                NotifyPropertyChanged("None_Shake");
            }
        }
        /// <summary>
        /// The thresholds are not clamped; FillParams sets them from the record divided by 100.
        /// </summary>
        public short Far_threshold
        {
            get
            {
                return far_threshold;
            }
            set
            {
                far_threshold = value;
                NotifyPropertyChanged("Far_threshold");
            }
        }
        public short Usb_threshold
        {
            get
            {
                return usb_threshold;
            }
            set
            {
                usb_threshold = value;
                NotifyPropertyChanged("Usb_threshold");
            }
        }
        public AutoMixerCamItem_data UsbChannel
        {
            get
            {
                return usbChannel;
            }
            set
            {
                usbChannel = value;
                NotifyPropertyChanged("UsbChannel");
            }
        }
        public AutoMixerCamItem_data FarChannel
        {
            get
            {
                return farChannel;
            }
            set
            {
                farChannel = value;
                NotifyPropertyChanged("FarChannel");
            }
        }
        /// <summary>
        /// Requires a message manager and a DSP config entry for demoIP, because the subscription
        /// and InitCamsList index both dictionaries directly.
        /// </summary>
        public AutoMixerCamFollowModel(IPAddress demoIP)
        {
            DemoIp = demoIP;
            // Removing the handler before adding it means this instance's handler is attached only
            // once on that manager.
            HelperCollection.DicMsgManager[DemoIp].AtsCmdSetting -= OnModelSetting;
            HelperCollection.DicMsgManager[DemoIp].AtsCmdSetting += OnModelSetting;
            multPcak = new Dictionary<int, byte[]>();
            this.InitCamsList();
        }

        /// <summary>
        /// Collects the packets of one tag_AtsModel record. e.tag is the packet index, e.tag2 the
        /// packet count and e.obj the packet bytes. Messages whose IP is not this device's are
        /// ignored. The complete record is decoded once the last index arrives with all packets
        /// stored. Until then, if this client started the upload, each message triggers sending the
        /// next packet.
        /// </summary>
        public override void OnModelSetting(object sender, NetEventArgs e)
        {
            _totalPackNum = (int)e.tag2;
            _packIndex = (int)e.tag;
            if (DevManager.Demos[DemoIp].Device.IPAddr != null && DevManager.Demos[DemoIp].Device.IPAddr.Equals(e.IP))
            {
                // multPcak is locked so that storing, counting and joining the packets happen as
                // one step.
                lock (multPcak)
                {
                    // Packet 0 starts a new record, so any packets left from an earlier record are
                    // dropped.
                    if (_packIndex == 0)
                    {
                        multPcak.Clear();
                    }
                    // A repeated index replaces the stored bytes instead of adding an entry, so
                    // the count still equals the number of distinct indices.
                    if (!multPcak.ContainsKey(_packIndex))
                    {
                        multPcak.Add(_packIndex, (byte[])e.obj);
                    }
                    else
                    {
                        multPcak[_packIndex] = (byte[])e.obj;
                    }
                    // Reassembly starts only when the packet with the last index arrives and all
                    // packets of the record are stored.
                    if (_packIndex == _totalPackNum - 1 && multPcak.Count == _totalPackNum)
                    {
                        // The output buffer is sized as the sum of all stored packet lengths; with
                        // three packets of 1008, 1008 and 484 bytes it is 2500.
                        int totalLen = 0;
                        foreach (var item in multPcak)
                        {
                            totalLen += item.Value.Length;
                        }
                        byte[] usrBuf = new byte[totalLen];
                        int addIndex = 0;
                        // The loop runs over the total packet count and copies them in index
                        // order, not in the order they arrived.
                        for (int i = 0; i < _totalPackNum; i++)
                        {
                            if (multPcak.ContainsKey(i))
                            {
                                Array.ConstrainedCopy(multPcak[i], 0, usrBuf, addIndex, multPcak[i].Length);
                                addIndex += multPcak[i].Length;
                            }
                        }

                        // A null result from the conversion leaves the model unchanged.
                        object oj = DataPack.ToStruct(usrBuf, typeof(tag_AtsModel));
                        if (oj != null)
                        {
                            tag_AtsModel usrSetting = (tag_AtsModel)oj;
                            // For a record this client uploaded, the flag is cleared first. The
                            // values are applied and a success message is shown only when the CRC
                            // in the returned record equals the one SendData stored. On a mismatch
                            // nothing is applied or shown.
                            if (sendByCurrentClient)
                            {
                                sendByCurrentClient = false;
                                if (crc == usrSetting.crc)
                                {
                                    FillParams(usrSetting);
                                    MessageEventArgs arg = new MessageEventArgs();
                                    arg.messageType = EnumMessageType.INFO;
                                    arg.buttonStyle = EnumButtonStyle.OK;
                                    string msg = Application.Current.TryFindResource("AtsSaveSucc").ToString();
                                    arg.msg = msg;
                                    HelperCollection.DicMsgManager[DemoIp].MsgNotify(arg);
                                }
                            }
                            else
                            {
                                // A record this client did not send is applied directly, with no
                                // CRC check and no message.
                                FillParams(usrSetting);
                            }

                        }
                    }
                    else
                    {
                        // The upload is paced by these messages: the one for index k makes this
                        // client send packet k + 1. UploadAtsData returns without sending once k +
                        // 1 reaches the packet count.
                        if (sendByCurrentClient)
                        {
                            int index = (int)e.tag;
                            UploadAtsData(index + 1, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds all channel items from the device's input count. Normal channels go into
        /// channalCamList; the USB and far items are replaced and given this model as Parent.
        /// </summary>
        public override void InitCamsList()
        {
            channalCamList.Clear();
            // Sized to the input count N, so it has one flag for each index from 0 to N-1.
            AudioSourceMatrix = new bool[DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM
                ];
            // The loop runs to N inclusive so that the far channel, one index past the inputs, is
            // created too.
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM + 1; i++)
            {
                if (i == DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM - 1)
                {
                    UsbChannel = new AutoMixerCamItem_data();
                    UsbChannel.ChanIndex = i;
                    UsbChannel.DevIP = DemoIp;
                    UsbChannel.Parent = this;
                    UsbChannel.ChannelType = ChannelType.USB;
                }
                else if (i == DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM)
                {
                    FarChannel = new AutoMixerCamItem_data();
                    FarChannel.ChanIndex = i;
                    FarChannel.DevIP = DemoIp;
                    FarChannel.Parent = this;
                    FarChannel.ChannelType = ChannelType.Far;
                }
                else
                {
                    AutoMixerCamItem_data cam = new AutoMixerCamItem_data();
                    cam.ChanIndex = i;
                    cam.DevIP = DemoIp;
                    cam.ChannelType = ChannelType.Normal;
                    channalCamList.Add(cam);
                }
            }
        }

        /// <summary>
        /// Sets the default parameters and rebuilds the four multi-speaker rows. FillParams,
        /// CheckVideoSource and both record builders index rows 0 to 3, so this must run before any
        /// of them. Each row's label comes from the application resources and is set after the row
        /// is added.
        /// </summary>
        public override void InitMultList()
        {

            MultSpeakList.Clear();
            Anti_shake = 2;
            Holding = 2;
            Channel_holding = 2;
            Enable = true;
            for (int i = 0; i < 4; i++)
            {
                string str = "";
                if (i == 0)
                {
                    str = (string)Application.Current.TryFindResource("HighMultSpeaker");
                }
                else if (i == 1)
                {
                    str = (string)Application.Current.TryFindResource("MediumMultSpeaker");
                }
                else if (i == 2)
                {
                    str = (string)Application.Current.TryFindResource("LowMultSpeaker");
                }
                else
                {
                    str = (string)Application.Current.TryFindResource("NoLocalSpeech");
                }
                AutoMixerMultSpeakItem_data spak = new AutoMixerMultSpeakItem_data();
                spak.OutputActive = false;
                MultSpeakList.Add(spak);
                MultSpeakList[i].ItemContent = str;
            }

        }

        /// <summary>
        /// Copies a decoded tag_AtsModel into the properties and child items. Stored values are
        /// divided by 100 and then pass through the property clamps. channalCamList and the four
        /// multi-speaker rows must already exist; they are filled in place rather than rebuilt.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            base.FillParams(Aud_struct);
            tag_AtsModel usrSetting = (tag_AtsModel)Aud_struct;
            Enable = (usrSetting.enable == 1 ? true : false);
            // A stored holding of 250 becomes 2.5; a stored 1500 becomes 15 and the setter clamps
            // it to 10.
            Holding = usrSetting.holding / 100.0f;
            Anti_shake = usrSetting.anti_shake / 100.0f;
            Channel_holding = usrSetting.ch_toggle / 100.0f;
            // mult_toggle is ordered high, medium, low, the reverse of the property names' low,
            // mid, high; the record builders use the same order.
            Mult_low_holding = usrSetting.mult_toggle[2] / 100.0f;
            Mult_mid_holding = usrSetting.mult_toggle[1] / 100.0f;
            Mult_high_holding = usrSetting.mult_toggle[0] / 100.0f;
            Mult_Shake = usrSetting.mult_anti_shake / 100.0f;
            None_Shake = usrSetting.none_anti_shake / 100.0f;
            // Integer division truncates toward zero, so a stored threshold of -3050 becomes -30.
            Usb_threshold = (short)(usrSetting.usb_threshold / 100);
            Far_threshold = (short)(usrSetting.far_threshold / 100);

            #region 视讯
            VideoOutMode = (Video_out_t)usrSetting.video.mode;
            // WindowNum is set before WindowMode, so a mode reset caused by the new count is
            // overwritten by the received mode, which then picks the preview again.
            WindowNum = (window_num_t)usrSetting.video.window_num;
            WindowMode = (window_mode_t)usrSetting.video.window_mode;
            FixedWindow = usrSetting.video.fixed_window;
            FixedWindowVedioSource = (VedioSources)usrSetting.video.fixed_source;
            #endregion



            // Channel counts come from this model's device configuration, the same one used to
            // build the channel lists.
            IPAddress ip = DemoIp;

            // The record's cmdInfo entries follow the channel layout: entries below N-1 go to the
            // normal channels, N-1 to USB and N to far.
            for (int i = 0; i < (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM + 1); i++)
            {
                if (i < (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1))
                {
                    channalCamList[i].ChanIndex = i;
                    channalCamList[i].FillParams(usrSetting.cmdInfo[i]);
                }
                else if (i == (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1))
                {
                    UsbChannel.ChanIndex = i;
                    UsbChannel.FillParams(usrSetting.cmdInfo[i]);
                    // After the channel's own entry is applied, its Threshold is replaced with the
                    // model-level threshold from the record, scaled the same way as Usb_threshold.
                    UsbChannel.Threshold = (short)(usrSetting.usb_threshold / 100);
                }
                else if (i == DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM)
                {
                    FarChannel.ChanIndex = i;
                    FarChannel.FillParams(usrSetting.cmdInfo[i]);
                    FarChannel.Threshold = (short)(usrSetting.far_threshold / 100);
                }
            }
            for (int i = 0; i < 4; i++)
            {
                MultSpeakList[i].FillParams(usrSetting.multSpeakInfo[i]);
            }
            // Channel i reads bit i % 16 of word i / 16, so channel 17 uses bit 1 of
            // far_ch_mask[1]. Only indices 0 to N-2 are read here.
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1; i++)
            {
                AudioSourceMatrix[i] = DSP.Common.MyConvert.UintGetBitValue(usrSetting.far_ch_mask[(int)Math.Floor(i / 16.0f)], i % 16);
            }

        }

        /// <summary>
        /// Builds a tag_AtsModel from the current properties, with its CRC, without sending it. If
        /// any step throws, a warning is shown and null is returned instead of a record.
        /// </summary>
        public override object FillAudioStruct()
        {
            // The input count and the warning's message manager are taken from the current demo's
            // IP, not from DemoIp.
            IPAddress ip = DevManager.CurrentDemo.DemoIP;
            tag_AtsModel usrSetting = new tag_AtsModel();
            usrSetting.video = new tag_video_setting();
            usrSetting.magic = 44462;
            // Room for 34 channel entries, two 16-channel banks plus the USB and far entries; only
            // indices 0 to N are filled.
            usrSetting.cmdInfo = new tag_AtsCmdDetalInfo[2 * 16 + 2];
            usrSetting.far_ch_mask = new ushort[2];
            usrSetting.multSpeakInfo = new tag_AtsCmdDetalInfo[4];

            try
            {

                #region 视讯
                usrSetting.video.mode = (byte)VideoOutMode;
                usrSetting.video.window_num = (byte)WindowNum;
                usrSetting.video.window_mode = (byte)WindowMode;
                usrSetting.video.fixed_window = (byte)FixedWindow;
                usrSetting.video.fixed_source = (byte)FixedWindowVedioSource;
                #endregion


                usrSetting.enable = (byte)(_enable ? 1 : 0);
                // A Holding of 2.5 is written as 250. The cast truncates any fraction left after
                // the multiply.
                usrSetting.holding = (ushort)(Holding * 100);
                usrSetting.anti_shake = (ushort)(Anti_shake * 100);
                usrSetting.ch_toggle = (ushort)(Channel_holding * 100);
                usrSetting.none_anti_shake = (ushort)(None_Shake * 100);
                // Written high, medium, low to match how FillParams reads mult_toggle.
                usrSetting.mult_toggle = new ushort[] { (ushort)(Mult_high_holding * 100), (ushort)(Mult_mid_holding * 100), (ushort)(Mult_low_holding * 100) };
                usrSetting.mult_anti_shake = (ushort)(Mult_Shake * 100);
                usrSetting.usb_threshold = (short)(Usb_threshold * 100);
                usrSetting.far_threshold = (short)(Far_threshold * 100);
                // Each flag is put in front of the string, so channel 0 becomes the rightmost,
                // least significant bit. Flags true, false, true for channels 0 to 2 give "101",
                // which is 5. Channels 16 to 31 go into the second word.
                string low16 = string.Empty;
                string high16 = string.Empty;
                for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM; i++)
                {
                    if (i < 16)
                    {
                        low16 = (AudioSourceMatrix[i] ? "1" : "0") + low16;
                    }
                    else if (i < 32)
                    {
                        high16 = (AudioSourceMatrix[i] ? "1" : "0") + high16;
                    }
                }
                DataConvert.PolishZero(low16, 16);
                DataConvert.PolishZero(high16, 16);
                usrSetting.far_ch_mask[0] = Convert.ToUInt16(low16, 2);
                // With 16 or fewer inputs high16 stays empty; it is replaced with "0" because an
                // empty string cannot be parsed as a number and would end in the catch block.
                if (high16 == string.Empty)
                {
                    high16 = "0";
                }
                usrSetting.far_ch_mask[1] = Convert.ToUInt16(high16, 2);
                // Fills cmdInfo from the normal, USB and far items in the same index layout that
                // FillParams reads.
                for (int i = 0; i < (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM + 1); i++)
                {
                    tag_AtsCmdDetalInfo camInfo = new tag_AtsCmdDetalInfo();
                    if (i == (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1))
                    {
                        camInfo = (tag_AtsCmdDetalInfo)UsbChannel.FillAudioStruct();
                    }
                    else if (i == (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM))
                    {
                        camInfo = (tag_AtsCmdDetalInfo)FarChannel.FillAudioStruct();
                    }
                    else
                    {
                        camInfo = (tag_AtsCmdDetalInfo)channalCamList[i].FillAudioStruct();
                    }
                    usrSetting.cmdInfo[i] = camInfo;
                }
                for (int i = 0; i < 4; i++)
                {
                    usrSetting.multSpeakInfo[i] = (tag_AtsCmdDetalInfo)MultSpeakList[i].FillAudioStruct();
                }
            }
            catch (Exception ex)
            {
                MessageEventArgs arg = new MessageEventArgs();
                arg.msg = Application.Current.TryFindResource("tip_uploadAtsFail").ToString();
                arg.buttonStyle = EnumButtonStyle.OK;
                arg.messageType = EnumMessageType.WARNING;
                HelperCollection.DicMsgManager[ip].MsgNotify(arg);
                return null;
            }
            // The CRC is computed over the serialized record before its crc field is assigned.
            usrSetting.crc = DSP.Common.CRC.ssh_crc32(DataPack.ToBytes(usrSetting), Marshal.SizeOf(typeof(tag_AtsModel)));
            return usrSetting;
        }
        /// <summary>
        /// Builds the same record as FillAudioStruct, keeps its CRC and serialized bytes in crc and
        /// byteData, and starts the upload with packet 0. OnModelSetting sends the remaining
        /// packets and later compares the returned record's CRC with crc.
        /// </summary>
        public override void SendData()
        {
            IPAddress ip = DevManager.CurrentDemo.DemoIP;
            tag_AtsModel usrSetting = new tag_AtsModel();
            usrSetting.video = new tag_video_setting();
            usrSetting.magic = 44462;
            usrSetting.cmdInfo = new tag_AtsCmdDetalInfo[2 * 16 + 2];
            usrSetting.far_ch_mask = new ushort[2];
            usrSetting.multSpeakInfo = new tag_AtsCmdDetalInfo[4];
            try
            {

                #region 视讯
                usrSetting.video.mode = (byte)VideoOutMode;
                usrSetting.video.window_num = (byte)WindowNum;
                usrSetting.video.window_mode = (byte)WindowMode;
                usrSetting.video.fixed_window = (byte)FixedWindow;
                usrSetting.video.fixed_source = (byte)FixedWindowVedioSource;
                #endregion

                usrSetting.enable = (byte)(_enable ? 1 : 0);
                usrSetting.holding = (ushort)(Holding * 100);
                usrSetting.anti_shake = (ushort)(Anti_shake * 100);
                usrSetting.ch_toggle = (ushort)(Channel_holding * 100);
                usrSetting.none_anti_shake = (ushort)(None_Shake * 100);
                usrSetting.mult_toggle = new ushort[] { (ushort)(Mult_high_holding * 100), (ushort)(Mult_mid_holding * 100), (ushort)(Mult_low_holding * 100) };
                usrSetting.mult_anti_shake = (ushort)(Mult_Shake * 100);
                usrSetting.usb_threshold = (short)(Usb_threshold * 100);
                usrSetting.far_threshold = (short)(Far_threshold * 100);
                string low16 = string.Empty;
                string high16 = string.Empty;
                for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM; i++)
                {
                    if (i < 16)
                    {
                        low16 = (AudioSourceMatrix[i] ? "1" : "0") + low16;
                    }
                    else if (i < 32)
                    {
                        high16 = (AudioSourceMatrix[i] ? "1" : "0") + high16;
                    }
                }
                DataConvert.PolishZero(low16, 16);
                DataConvert.PolishZero(high16, 16);
                usrSetting.far_ch_mask[0] = Convert.ToUInt16(low16, 2);
                // The second mask word is parsed only when there are more than 16 inputs;
                // otherwise it keeps the value it had when the array was created.
                if ((DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM > 16))
                {
                    usrSetting.far_ch_mask[1] = Convert.ToUInt16(high16, 2);
                }
                // Same channel layout as the other loops; indices are tested in a different order,
                // but each of 0 to N maps to the same item.
                for (int i = 0; i < (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM + 1); i++)
                {
                    if (i == (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1))
                    {
                        tag_AtsCmdDetalInfo camInfo = new tag_AtsCmdDetalInfo();
                        camInfo = (tag_AtsCmdDetalInfo)UsbChannel.FillAudioStruct();
                        usrSetting.cmdInfo[i] = camInfo;
                    }
                    else if (i < (DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM - 1))
                    {
                        tag_AtsCmdDetalInfo camInfo = new tag_AtsCmdDetalInfo();
                        camInfo = (tag_AtsCmdDetalInfo)channalCamList[i].FillAudioStruct();
                        usrSetting.cmdInfo[i] = camInfo;
                    }
                    else if (i == DSPParamConfigCollection.DicDSPParamConfig[ip].TOTALINPUTNUM)
                    {
                        tag_AtsCmdDetalInfo camInfo = new tag_AtsCmdDetalInfo();
                        camInfo = (tag_AtsCmdDetalInfo)FarChannel.FillAudioStruct();
                        usrSetting.cmdInfo[i] = camInfo;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    usrSetting.multSpeakInfo[i] = (tag_AtsCmdDetalInfo)MultSpeakList[i].FillAudioStruct();
                }
            }
            catch (Exception ex)
            {
                MessageEventArgs arg = new MessageEventArgs();
                arg.msg = Application.Current.TryFindResource("tip_uploadAtsFail").ToString();
                arg.buttonStyle = EnumButtonStyle.OK;
                arg.messageType = EnumMessageType.WARNING;
                HelperCollection.DicMsgManager[ip].MsgNotify(arg);
                return;
            }
            int len = Marshal.SizeOf(usrSetting);
            usrSetting.crc = DSP.Common.CRC.ssh_crc32(DataPack.ToBytes(usrSetting), Marshal.SizeOf(typeof(tag_AtsModel)));
            // Kept so that OnModelSetting can match the device's returned record with this upload.
            crc = usrSetting.crc;
            byte[] data = DataPack.ToBytes(usrSetting);
            byteData = data;
            // Only packet 0 is sent here; each later packet is sent from OnModelSetting.
            UploadAtsData(0, null);
        }
        /// <summary>
        /// Sends packet packIndex of byteData to the current demo's device. For a 2500-byte record,
        /// totalPack is 3 and packets 0 and 1 carry 1008 bytes each, while packet 2 carries the
        /// last 484 bytes. byteData must already be set by SendData.
        /// </summary>
        public override void UploadAtsData(int packIndex, String ip)
        {
            int MaxPackLen = 1008;
            int totalPack = (int)(Math.Ceiling(byteData.Length * 1.0 / MaxPackLen));
            int lassLen = byteData.Length % MaxPackLen;
            // An index at or past the packet count ends the upload; this is how the chain started
            // in OnModelSetting stops.
            if (packIndex >= totalPack)
            {
                return;
            }
            byte[] usrBuf = null;
            if (totalPack >= 0)
            {
                if (packIndex == totalPack - 1)//最后一包
                {
                    usrBuf = new byte[lassLen];
                    Array.ConstrainedCopy(byteData, packIndex * MaxPackLen, usrBuf, 0, lassLen);
                }
                else
                {
                    usrBuf = new byte[MaxPackLen];
                    Array.ConstrainedCopy(byteData, packIndex * MaxPackLen, usrBuf, 0, MaxPackLen);
                }
                // The packet goes to the current demo's device, not to the one stored in DemoIp.
                IPAddress demoip = DevManager.CurrentDemo.DemoIP;
                if (DevManager.Demos[demoip].Device != null)
                {
                    CmdManager.SetAtsCmd(demoip, DevManager.Demos[demoip].Device.IPAddr, usrBuf, totalPack, packIndex, string.Empty);
                    // Set after each send so that the following AtsCmdSetting messages are treated
                    // as part of this client's upload.
                    sendByCurrentClient = true;
                }
            }
        }
        /// <summary>
        /// Renames the USB channel or a normal channel by input index; other indices, including the
        /// far channel's, are ignored. Nothing happens when the name is unchanged.
        /// </summary>
        public void SetChannelName(int chanIndex, String channelName, bool needFreshSource)
        {
            if (chanIndex == (DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM - 1))
            {
                if (UsbChannel.ChanName != channelName)
                {
                    // NeedChangeInputChannelName holds needFreshSource while ChanName is assigned
                    // and is left at the opposite value afterwards.
                    UsbChannel.NeedChangeInputChannelName = needFreshSource;
                    UsbChannel.ChanName = channelName;
                    UsbChannel.NeedChangeInputChannelName = !needFreshSource;
                }
            }
            else if (chanIndex < (DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM - 1))
            {
                if (ChannelCamList[chanIndex].ChanName != channelName)
                {
                    ChannelCamList[chanIndex].NeedChangeInputChannelName = needFreshSource;
                    ChannelCamList[chanIndex].ChanName = channelName;
                    ChannelCamList[chanIndex].NeedChangeInputChannelName = !needFreshSource;
                }
            }
        }

        #region 视讯
        /// <summary>
        /// Updates PathData from the layout table for the current WindowNum and WindowMode. A count
        /// with no table leaves PathData as it is.
        /// </summary>
        private void refreshPathData()
        {
            Dictionary<window_mode_t, Geometry> window;
            if (mWindowModeGeometry.TryGetValue(WindowNum, out window))
            {
                if (window.ContainsKey(WindowMode))
                {
                    Geometry pathData = window[WindowMode];
                    if (pathData != null)
                    {
                        PathData = pathData;
                    }
                }
                else
                {
                    // If the current mode is not listed for this count, the mode is reset to
                    // WIN_Mode1. Its setter calls this method again, which finds WIN_Mode1 because
                    // every count has it. For example, Four_Window with WIN_Mode3 ends showing the
                    // four-pane layout.
                    WindowMode = window_mode_t.WIN_Mode1;
                }
            }
        }

        /// <summary>
        /// Sets VedioSource to None on every multi-speaker row, normal channel, USB channel and far
        /// channel currently using the given source. Items in ChannelCamList that are not
        /// AutoMixerCamItem_data are skipped.
        /// </summary>
        public override void CheckVideoSource(VedioSources sources)
        {
            foreach (var autoMixerMultSpeakItem_Data in MultSpeakList)
            {
                if (autoMixerMultSpeakItem_Data.VedioSource == sources)
                {
                    autoMixerMultSpeakItem_Data.VedioSource = VedioSources.None;
                }
            }

            foreach (var baseCamItem in ChannelCamList)
            {
                var autoMixerCamItem_Data = baseCamItem as AutoMixerCamItem_data;
                if (autoMixerCamItem_Data != null)
                {
                    if (autoMixerCamItem_Data.VedioSource == sources)
                    {
                        autoMixerCamItem_Data.VedioSource = VedioSources.None;
                    }
                }
            }

            // The USB and far items are checked separately because they are not in ChannelCamList;
            // both must already exist from InitCamsList.
            if (usbChannel.VedioSource == sources)
            {
                usbChannel.VedioSource = VedioSources.None;
            }

            if (farChannel.VedioSource == sources)
            {
                farChannel.VedioSource = VedioSources.None;
            }
        }
        #endregion
    }
}
