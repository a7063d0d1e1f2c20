/*
 * Abstract base for camera follow models. It owns the observable list of channel items shown in
 * the view and the fields that track a multi-packet upload or receive. Derived models override the
 * virtual hooks for setup, sending, packet upload, device replies and struct conversion. The base
 * hooks do nothing, and FillAudioStruct returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// 摄像跟踪模型基类（自动混音跟踪、会议系统跟踪）：通道列表及分包上传/接收的状态
    /// </summary>
    public abstract class BaseFollowModel : SimpleMvvmToolkit.ModelBase<BaseFollowModel>
    {
        protected ObservableCollection<AutoMixerCamItem_data> channalCamList = new ObservableCollection<AutoMixerCamItem_data>();
        public ObservableCollection<AutoMixerCamItem_data> ChannelCamList
        {
            get { return channalCamList; }
        }

        /// <summary>
        /// 接收中的分包，键为包序号
        /// </summary>
        protected Dictionary<int, byte[]> multPcak;
        /// <summary>
        /// The base class never reads or writes these; derived models use them to track packet
        /// progress.
        /// </summary>
        protected int _packIndex;
        protected int _totalPackNum;
        /// <summary>
        /// 待上传的数据
        /// </summary>
        protected byte[] byteData;
        /// <summary>
        /// 本客户端上传数据的CRC
        /// </summary>
        protected uint crc;
        /// <summary>
        /// 是否由本客户端发起上传
        /// </summary>
        protected bool sendByCurrentClient;

        public event EventHandler ShouItemNumChangeEvent;
        private int shouItemNum = 8;
        public int ShouItemNum
        {
            get { return shouItemNum; }
            set
            {
                // Assigning the current value does nothing, so neither the notification nor the
                // event fires. The default is 8.
                if (value != shouItemNum)
                {
                    shouItemNum = value;
                    NotifyPropertyChanged("ShouItemNum");
                    // The event is raised after PropertyChanged, so handlers run once the new
                    // value is already stored and announced.
                    ShouItemNumChangeEvent(this, System.EventArgs.Empty);
                }
            }
        }

        public virtual bool IsModelSelected { get; set; }

        public virtual void OnModelSetting(object sender, NetEventArgs e)
        {
        }

        public virtual void InitCamsList()
        {
        }

        public virtual void InitMultList()
        {
        }

        public virtual void SendData()
        {
        }

        public virtual void UploadAtsData(int packIndex, string ip)
        {
        }

        public virtual void CheckVideoSource(VedioSources sources)
        {
        }

        public virtual void FillParams(object Aud_struct)
        {
        }

        public virtual object FillAudioStruct()
        {
            return null;
        }
    }
}
