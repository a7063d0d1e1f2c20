/*
 * Holds the auto-mixer models. AutoMixerData creates one channel model per configured input.
 * SharingMixer and GateMixer keep the whole struct last read from the device, and when compiling
 * they replace only the per-channel entries, so the other mixer fields go back unchanged.
 * ChanAutoMixer reuses the gate channel's conversion and maps it to the smaller chanels struct.
 */
using System.Collections.ObjectModel;
using DSP.Config;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 自动混音器的参数：各输入通道（ChanAutoMixerList）及设备结构体中的总参数
    /// </summary>
    public abstract class AutoMixerData<TChan> : BaseParam where TChan : ChanAutoMixer_Gate, new()
    {
        [Compile]
        public ObservableCollection<TChan> ChanAutoMixerList = new ObservableCollection<TChan>();

        /// <summary>
        /// 每个输入通道一项
        /// </summary>
        public override void InitParam(object param, object devIp)
        {
            // Runs before the loop, which reads DevIP and DeviceType.
            base.InitParam(param, devIp);
            // Cleared first, so calling InitParam again replaces the channels instead of adding
            // more.
            ChanAutoMixerList.Clear();
            // The count comes from TOTALINPUTNUM of this device's config; a DevIP that is not in
            // DicDSPParamConfig throws.
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
            {
                TChan chan = new TChan { ChanIndex = i, DeviceType = DeviceType, DevIP = DevIP };
                chan.ResetParam();
                ChanAutoMixerList.Add(chan);
            }
        }

        public override void ResetParam()
        {
            foreach (TChan chan in ChanAutoMixerList)
            {
                chan.ResetParam();
            }
        }
    }

    /// <summary>
    /// 增益共享自动混音，对应 tag_gainsharing_mixer；总参数保持设备读来的值
    /// </summary>
    [RelaType(typeof(tag_gainsharing_mixer))]
    public class SharingMixer : AutoMixerData<ChanAutoMixer>
    {
        private tag_gainsharing_mixer mixer = new tag_gainsharing_mixer(0);

        public override object FillAudioStruct()
        {
            tag_gainsharing_mixer result = mixer;
            // Writes go into a clone of the array rather than the array held in mixer.
            result.chanels = (chanels[])mixer.chanels.Clone();
            // Only indexes below the list count are replaced. Example: with 8 entries in the
            // struct and 4 channel models, entries 4 to 7 keep the device values. More models than
            // entries would throw.
            for (int i = 0; i < ChanAutoMixerList.Count; i++)
            {
                result.chanels[i] = (chanels)ChanAutoMixerList[i].FillAudioStruct();
            }
            return result;
        }

        public override void FillParams(object Aud_struct)
        {
            // The whole struct is stored, so fields other than chanels are returned unchanged by
            // FillAudioStruct.
            mixer = (tag_gainsharing_mixer)Aud_struct;
            for (int i = 0; i < ChanAutoMixerList.Count; i++)
            {
                ChanAutoMixerList[i].FillParams(mixer.chanels[i]);
            }
        }
    }

    /// <summary>
    /// 门限自动混音，对应 tag_gating_mixer；总参数保持设备读来的值
    /// </summary>
    [RelaType(typeof(tag_gating_mixer))]
    public class GateMixer : AutoMixerData<ChanAutoMixer_Gate>
    {
        private tag_gating_mixer mixer = new tag_gating_mixer(0);

        public override object FillAudioStruct()
        {
            tag_gating_mixer result = mixer;
            result.chanels = (chanels_gate[])mixer.chanels.Clone();
            for (int i = 0; i < ChanAutoMixerList.Count; i++)
            {
                result.chanels[i] = (chanels_gate)ChanAutoMixerList[i].FillAudioStruct();
            }
            return result;
        }

        public override void FillParams(object Aud_struct)
        {
            mixer = (tag_gating_mixer)Aud_struct;
            for (int i = 0; i < ChanAutoMixerList.Count; i++)
            {
                ChanAutoMixerList[i].FillParams(mixer.chanels[i]);
            }
        }
    }

    /// <summary>
    /// 增益共享自动混音的一个通道，结构体 chanels 没有 ndefault
    /// </summary>
    [RelaType(typeof(chanels))]
    public class ChanAutoMixer : ChanAutoMixer_Gate
    {
        public override object FillAudioStruct()
        {
            // The base builds a gate channel, and only its four shared fields are copied, so
            // ndefault is dropped.
            chanels_gate gate = (chanels_gate)base.FillAudioStruct();
            return new chanels { automatic = gate.automatic, mute = gate.mute, gain = gate.gain, priority = gate.priority };
        }

        public override void FillParams(object Aud_struct)
        {
            chanels chan = (chanels)Aud_struct;
            // The base receives a gate struct whose remaining fields, such as ndefault, keep their
            // default values.
            base.FillParams(new chanels_gate { automatic = chan.automatic, mute = chan.mute, gain = chan.gain, priority = chan.priority });
        }
    }
}
