/*
 * Holds a DSP's mixer state as three output-by-input grids: a routing switch, a gain in hundredths
 * and a delay for each cell. It moves that state between the grids, the device structs and
 * per-output ChanMixer lists used for binding. InitParam must run first: it reads the input and
 * output counts from DSPParamConfigCollection for the device IP, builds the grids and primes one
 * ChanMixer list per output. FillParams loads the grids from a device struct chosen by DeviceType,
 * and FillAudioStruct packs them back into one. Edits to ChanMixer rows created by BindMixerGain
 * or by the list growth step flow back into the grids through chanMixer_PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;

using DSP.Config;
using DSP.Protocol;
using DSP.Common;
using NAudio;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DSP.Models
{
    public class MainMixer : BaseParam
    {
        /// <summary>
        /// 记录当前dsp输出对应的所有通道的gain
        /// </summary>
        public Dictionary<int, ObservableCollection<ChanMixer>> DicListGain = new Dictionary<int, ObservableCollection<ChanMixer>>();
        /// <summary>
        /// Number of mixer inputs per output, taken from TOTALINPUTNUM_MIXER; it sizes the second
        /// dimension of every grid and bounds each inner loop.
        /// </summary>
        public int InputNum;
        /// <summary>
        /// Number of mixer outputs, taken from TOTALOUTPUTNUM_MIXER; it sizes the first dimension
        /// of every grid.
        /// </summary>
        public int OutputNum;

        #region 参数列表

        /// <summary>
        /// 混音输入通道输出通道之间的矩阵关系
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关",
            ObjectFileName_Tw = "開關")]
        public NotifyValue<bool>[,] MixMatrix; //[n1,n2]n1表示dsp输出路数,n2表示dsp输入路数

        /// <summary>
        /// 输入增益
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益",
            DisplayDecimalOffset = 100)]
        public NotifyValue<short>[,] InputGain { get; set; }

        /// <summary>
        /// 输入延时
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Delay", ObjectFileName = "延时", ObjectFileName_Tw = "延時")]
        public NotifyValue<short>[,] InputDelay;

        #endregion

        /// <summary>
        /// Returns the cached ChanMixer list for one output, creating or resizing it first. A new
        /// list gets TOTALINPUTNUM_MIXER default ChanMixer instances, with no indices set and no
        /// handler attached, which BindMixerGain later replaces by position. An existing list is
        /// brought back to TOTALINPUTNUM_MIXER entries. Here num is its length minus the mixer
        /// inputs beyond TOTALINPUTNUM, and the branches below grow or shrink the list by the gap.
        /// </summary>
        public ObservableCollection<ChanMixer> GetCurrentOutputGains(int outputIndex)
        {
            if (!DicListGain.ContainsKey(outputIndex))
            {
                ObservableCollection<ChanMixer> list = new ObservableCollection<ChanMixer>();
                for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM_MIXER; i++)
                {
                    ChanMixer gain = new ChanMixer();
                    list.Add(gain);
                }
                DicListGain.Add(outputIndex, list);
            }
            else
            {
                // Example: Count 20, TOTALINPUTNUM_MIXER 20 and TOTALINPUTNUM 16 give num 16,
                // which equals TOTALINPUTNUM, so the list is returned unchanged.
                int num = DicListGain[outputIndex].Count -
                          (DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM_MIXER -
                           DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM);
                if (num != DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM)
                {
                    if (num < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM)
                    {
                        // Adds TOTALINPUTNUM_MIXER minus Count entries, each taking the input index
                        // of its list position. Example: Count 18, TOTALINPUTNUM_MIXER 20 and
                        // TOTALINPUTNUM 16 give num 14, and inputs 18 and 19 are added. These rows
                        // read InputGain and InputDelay, so the arrays must already hold values
                        // for this output.
                        for (int i = num;
                             i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                             i++)
                        {
                            ChanMixer chanMixer = new ChanMixer();
                            int inputIndex = DicListGain[outputIndex].Count;
                            chanMixer.Gain = InputGain[outputIndex, inputIndex].Value/100f;
                            chanMixer.Delay = InputDelay[outputIndex, inputIndex].Value;
                            chanMixer.InputIndex = inputIndex;
                            chanMixer.OutputIndex = outputIndex;
                            chanMixer.PropertyChanged += chanMixer_PropertyChanged;
                            DicListGain[outputIndex].Add(chanMixer);
                        }
                    }
                    else if (num >
                             DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM)
                    {
                        // Removes num minus TOTALINPUTNUM rows from the end, detaching the handler
                        // first so removed rows stop writing to the grids. Example: Count 22,
                        // TOTALINPUTNUM_MIXER 20 and TOTALINPUTNUM 16 give num 18, so two rows go
                        // and 20 remain.
                        for (int i = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                             i < num;
                             i++)
                        {
                            int removeIndex = DicListGain[outputIndex].Count - 1;
                            DicListGain[outputIndex][removeIndex].PropertyChanged -= chanMixer_PropertyChanged;
                            DicListGain[outputIndex].RemoveAt(removeIndex);
                        }
                    }
                }
            }

            return DicListGain[outputIndex];
        }

        /// <summary>
        /// Builds a ChanMixer for one grid cell, seeded from that cell's gain and delay, and
        /// subscribes it to chanMixer_PropertyChanged. It then stores it at position inputIndex of
        /// the output's list, replacing what was there. The list must already exist and reach that
        /// position, so GetCurrentOutputGains(outputIndex) has to run first; otherwise the
        /// dictionary or list indexer throws.
        /// </summary>
        public ChanMixer BindMixerGain(int inputIndex, int outputIndex)
        {
            ChanMixer chanMixer = new ChanMixer();
            // Gain is held in hundredths, so a cell value of -600 gives a Gain of -6.
            chanMixer.Gain = InputGain[outputIndex, inputIndex].Value/100f;
            chanMixer.Delay = InputDelay[outputIndex, inputIndex].Value;
            chanMixer.InputIndex = inputIndex;
            chanMixer.OutputIndex = outputIndex;
            chanMixer.PropertyChanged += chanMixer_PropertyChanged;
            DicListGain[outputIndex][inputIndex] = chanMixer;
            return chanMixer;
        }


        /// <summary>
        /// Writes a ChanMixer edit back into its grid cell at [OutputIndex, InputIndex] and ignores
        /// other property names. The cell's Value setter then limits the result to the cell's
        /// range: a Gain of 15 becomes 1500 and is held at 1200. Any exception, such as an index
        /// outside the grids, is dropped and the cell keeps its old value.
        /// </summary>
        private void chanMixer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Gain")
            {
                ChanMixer mixer = sender as ChanMixer;
                if (mixer != null)
                {
                    try
                    {
                        // The cast truncates toward zero: a Gain of -3.456 gives about -345.6 and
                        // stores -345.
                        InputGain[mixer.OutputIndex, mixer.InputIndex].Value =
                            (short)(mixer.Gain*100);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (e.PropertyName == "Delay")
            {
                ChanMixer mixer = sender as ChanMixer;
                if (mixer != null)
                {
                    try
                    {
                        // Delay is stored as given, truncated to short, and then limited to the 0
                        // to 200 range set in InitParam.
                        InputDelay[mixer.OutputIndex, mixer.InputIndex].Value =
                            (short)mixer.Delay;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Sets the model up for one device. param must be an EnumDeviceType and devIp an IPAddress
        /// with an entry in DSPParamConfigCollection, or the casts or the lookup throw. The grids
        /// are recreated at OutputNum by InputNum, so values from an earlier call are discarded.
        /// DicListGain keeps its lists, and GetCurrentOutputGains only resizes them.
        /// </summary>
        public override void InitParam(object param, object devIp)
        {
            //初始化加载当前DSP音频参数对象，先清空
            this.DeviceType = (EnumDeviceType)param;
            this.DevIP = (IPAddress)devIp;
            InputNum = DSPParamConfigCollection.DicDSPParamConfig[this.DevIP].TOTALINPUTNUM_MIXER;
            OutputNum = DSPParamConfigCollection.DicDSPParamConfig[this.DevIP].TOTALOUTPUTNUM_MIXER;
            // The diagonal starts on, so output k receives only input k; with more outputs than
            // inputs, the extra outputs start with nothing routed.
            MixMatrix = new NotifyValue<bool>[OutputNum, InputNum];
            InputGain = new NotifyValue<short>[OutputNum, InputNum];
            InputDelay = new NotifyValue<short>[OutputNum, InputNum];
            for (int j = 0; j < OutputNum; j++)
            {
                for (int i = 0; i < InputNum; i++)
                {
                    this.MixMatrix[j, i] = new NotifyValue<bool>(j == i);
                    // Gain cells run from -7200 to 1200 in hundredths, which is -72.00 to 12.00
                    // once divided by 100. Each starts at 0, because this constructor sets no
                    // value.
                    this.InputGain[j, i] = new NotifyValue<short>(-7200, 1200);
                    // Delay cells run from 0 to 200 and start at 0.
                    this.InputDelay[j, i] = new NotifyValue<short>(0, 200);
                }
                // Runs after row j is filled, because a cached list that is too short reads its
                // array cells.
                this.GetCurrentOutputGains(j);
            }
            this.ResetParam();
        }

        /// <summary>
        /// Restores only the routing grid to its diagonal default and leaves gains and delays as
        /// they are; the grids must already have been built by InitParam.
        /// </summary>
        public override void ResetParam()
        {
            for (int j = 0; j < this.OutputNum; j++)
            {
                for (int i = 0; i < InputNum; i++)
                {
                    this.MixMatrix[j, i].Value = j == i ? true : false;
                }
            }
        }


        /// <summary>
        /// Builds the device struct for the current model. Each output gets 16-bit input masks
        /// where input j is bit j%16 of word j/16. Each bit is prepended, so input 0 ends up as the
        /// least significant bit. Example: inputs 0 and 2 on, out of 16, give "0000000000000101",
        /// which is 5. Delay is written only for DSP440, DSP7416, DSP3416 and DSP450Tw.
        /// </summary>
        public override object FillAudioStruct()
        {
            try
            {
                switch (DeviceType)
                {
                    // DSP9600 uses the DataStructs_44DA layout, with three mask words per output.
                    case EnumDeviceType.DSP9600:
                        {
                            DataStructs_44DA.tag_mixer mixer =
                                new DataStructs_44DA.tag_mixer(0);
                            mixer.input_num = (Int16) InputNum;
                            mixer.output_num = (Int16) OutputNum;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                // mask[k] collects inputs 16k to 16k+15, except that the last word
                                // also takes every input from 32 up. With more than 48 inputs that
                                // string passes 16 digits, Convert.ToUInt16 below throws, and the
                                // catch returns the empty struct.
                                string[] mask = new string[3] {string.Empty, string.Empty, string.Empty};
                                for (int j = 0; j < InputNum; j++)
                                {
                                    if (j < 16)
                                    {
                                        mask[0] = (MixMatrix[i, j].Value ? "1" : "0") + mask[0];
                                    }
                                    else if (j >= 16 && j < 32)
                                    {
                                        mask[1] = (MixMatrix[i, j].Value ? "1" : "0") + mask[1];
                                    }
                                    else if (j >= 32)
                                    {
                                        mask[2] = (MixMatrix[i, j].Value ? "1" : "0") + mask[2];
                                    }
                                    // Gain goes out in the same hundredths the grid holds, with no
                                    // scaling.
                                    mixer.input_gain[i].input_gain[j] = (Int16) InputGain[i, j].Value;
                                }
                                DataConvert.PolishZero(mask[0], 16);
                                DataConvert.PolishZero(mask[1], 16);
                                DataConvert.PolishZero(mask[2], 16);
                                // An empty string means no input fell in that word, as happens for
                                // words 1 and 2 with 16 or fewer inputs. Convert.ToUInt16 would
                                // throw on it, so the word keeps the value the struct constructor
                                // gave it.
                                if (!string.IsNullOrEmpty(mask[0]))
                                {
                                    // Example: with 20 inputs and only input 17 on, mask[1] is
                                    // 0010, so word 1 becomes 2.
                                    mixer.input_mask[i].input_mask[0] = Convert.ToUInt16(mask[0], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[1]))
                                {
                                    mixer.input_mask[i].input_mask[1] = Convert.ToUInt16(mask[1], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[2]))
                                {
                                    mixer.input_mask[i].input_mask[2] = Convert.ToUInt16(mask[2], 2);
                                }
                            }
                            return mixer;
                        }
                    // These three types share the DataStructs layout, whose fields take the short
                    // gain and delay values directly.
                    case EnumDeviceType.DSP7416:
                    case EnumDeviceType.DSP3416:
                    case EnumDeviceType.DSP450Tw:
                        {
                            DataStructs.tag_mixer mixer =
                                new DataStructs.tag_mixer(0);
                            mixer.input_num = (Int16) InputNum;
                            mixer.output_num = (Int16) OutputNum;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                string[] mask = new string[3] {string.Empty, string.Empty, string.Empty};
                                for (int j = 0; j < InputNum; j++)
                                {
                                    if (j < 16)
                                    {
                                        mask[0] = (MixMatrix[i, j].Value ? "1" : "0") + mask[0];
                                    }
                                    else if (j >= 16 && j < 32)
                                    {
                                        mask[1] = (MixMatrix[i, j].Value ? "1" : "0") + mask[1];
                                    }
                                    else if (j >= 32)
                                    {
                                        mask[2] = (MixMatrix[i, j].Value ? "1" : "0") + mask[2];
                                    }
                                    mixer.input_gain[i].input_gain[j] = InputGain[i, j].Value;
                                    mixer.input_delay[i].input_delay[j] = InputDelay[i, j].Value;
                                }
                                DataConvert.PolishZero(mask[0], 16);
                                DataConvert.PolishZero(mask[1], 16);
                                DataConvert.PolishZero(mask[2], 16);
                                if (!string.IsNullOrEmpty(mask[0]))
                                {
                                    mixer.input_mask[i].input_mask[0] = Convert.ToUInt16(mask[0], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[1]))
                                {
                                    mixer.input_mask[i].input_mask[1] = Convert.ToUInt16(mask[1], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[2]))
                                {
                                    mixer.input_mask[i].input_mask[2] = Convert.ToUInt16(mask[2], 2);
                                }
                            }
                            return mixer;
                        }
                    // DSP440 uses the DataStructs_4aec layout and is otherwise packed like the
                    // case above.
                    case EnumDeviceType.DSP440:
                        {
                            DataStructs_4aec.tag_mixer mixer =
                                new DataStructs_4aec.tag_mixer(0);
                            mixer.input_num = (Int16) InputNum;
                            mixer.output_num = (Int16) OutputNum;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                string[] mask = new string[3] {string.Empty, string.Empty, string.Empty};
                                for (int j = 0; j < InputNum; j++)
                                {
                                    if (j < 16)
                                    {
                                        mask[0] = (MixMatrix[i, j].Value ? "1" : "0") + mask[0];
                                    }
                                    else if (j >= 16 && j < 32)
                                    {
                                        mask[1] = (MixMatrix[i, j].Value ? "1" : "0") + mask[1];
                                    }
                                    else if (j >= 32)
                                    {
                                        mask[2] = (MixMatrix[i, j].Value ? "1" : "0") + mask[2];
                                    }
                                    mixer.input_gain[i].input_gain[j] = (Int16) InputGain[i, j].Value;
                                    mixer.input_delay[i].input_delay[j] = (Int16) InputDelay[i, j].Value;
                                }
                                DataConvert.PolishZero(mask[0], 16);
                                DataConvert.PolishZero(mask[1], 16);
                                DataConvert.PolishZero(mask[2], 16);
                                if (!string.IsNullOrEmpty(mask[0]))
                                {
                                    mixer.input_mask[i].input_mask[0] = Convert.ToUInt16(mask[0], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[1]))
                                {
                                    mixer.input_mask[i].input_mask[1] = Convert.ToUInt16(mask[1], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[2]))
                                {
                                    mixer.input_mask[i].input_mask[2] = Convert.ToUInt16(mask[2], 2);
                                }
                            }
                            return mixer;
                        }
                    // DSP840 uses the DataStructs_64D layout with four mask words, so up to 64
                    // inputs fit before the last string passes 16 digits; gains are written here
                    // but delays are not.
                    case EnumDeviceType.DSP840:
                        {
                            DataStructs_64D.tag_mixer mixer =
                                new DataStructs_64D.tag_mixer(0);
                            mixer.input_num = (Int16) InputNum;
                            mixer.output_num = (Int16) OutputNum;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                string[] mask = new string[4] {string.Empty, string.Empty, string.Empty, string.Empty};
                                for (int j = 0; j < InputNum; j++)
                                {
                                    if (j < 16)
                                    {
                                        mask[0] = (MixMatrix[i, j].Value ? "1" : "0") + mask[0];
                                    }
                                    else if (j >= 16 && j < 32)
                                    {
                                        mask[1] = (MixMatrix[i, j].Value ? "1" : "0") + mask[1];
                                    }
                                    else if (j >= 32 && j < 48)
                                    {
                                        mask[2] = (MixMatrix[i, j].Value ? "1" : "0") + mask[2];
                                    }
                                    else if (j >= 48)
                                    {
                                        mask[3] = (MixMatrix[i, j].Value ? "1" : "0") + mask[3];
                                    }
                                    mixer.input_gain[i].input_gain[j] = (Int16) InputGain[i, j].Value;
                                }
                                DataConvert.PolishZero(mask[0], 16);
                                DataConvert.PolishZero(mask[1], 16);
                                DataConvert.PolishZero(mask[2], 16);
                                DataConvert.PolishZero(mask[3], 16);

                                if (!string.IsNullOrEmpty(mask[0]))
                                {
                                    mixer.input_mask[i].input_mask[0] = Convert.ToUInt16(mask[0], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[1]))
                                {
                                    mixer.input_mask[i].input_mask[1] = Convert.ToUInt16(mask[1], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[2]))
                                {
                                    mixer.input_mask[i].input_mask[2] = Convert.ToUInt16(mask[2], 2);
                                }
                                if (!string.IsNullOrEmpty(mask[3]))
                                {
                                    mixer.input_mask[i].input_mask[3] = Convert.ToUInt16(mask[3], 2);
                                }
                            }
                            return mixer;
                        }
                }
            }
            catch (Exception)
            {
                // Any exception while packing, including a failed conversion or an index beyond
                // the struct's arrays, returns an empty DataStructs.tag_mixer whatever the device
                // type.
                return new DataStructs.tag_mixer(0);
            }
            // Device types not listed in the switch also get an empty DataStructs.tag_mixer.
            return new DataStructs.tag_mixer(0);
        }

        /// <summary>
        /// Loads the grids from a device struct whose type must match DeviceType: DSP9600, DSP840
        /// and DSP440 each cast to their own layout, and every other type is read as
        /// DataStructs.tag_mixer. The counts are reread from config, so if they exceed the grid
        /// sizes set by InitParam, the indexers throw. Any exception ends the load quietly, and
        /// cells not yet visited keep their values.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            try
            {
                OutputNum = DSPParamConfigCollection.DicDSPParamConfig[this.DevIP].TOTALOUTPUTNUM_MIXER;
                InputNum = DSPParamConfigCollection.DicDSPParamConfig[this.DevIP].TOTALINPUTNUM_MIXER;
                switch (DeviceType)
                {
                    case EnumDeviceType.DSP9600:
                        {
                            // This inner catch ends a failed DSP9600 load by itself; the outer
                            // catch covers the other layouts.
                            try
                            {
                                DataStructs_44DA.tag_mixer temstruct = (DataStructs_44DA.tag_mixer) Aud_struct;
                                for (int i = 0; i < OutputNum; i++)
                                {
                                    for (int j = 0; j < InputNum; j++)
                                    {
                                        // Each cell is cleared before it is set, so a cell already
                                        // holding a non-zero value raises its change events twice,
                                        // even when the device value matches.
                                        this.MixMatrix[i, j].Value = false;
                                        this.InputGain[i, j].Value = 0;
                                        this.InputDelay[i, j].Value = 0;
                                        // Input j's switch is taken from mask word j/16 at bit
                                        // position j%16, and the float Floor equals integer
                                        // division for these non-negative j. Example: input 17
                                        // reads bit 1 of word 1.
                                        this.MixMatrix[i, j].Value =
                                            MyConvert.UintGetBitValue(
                                                temstruct.input_mask[i].input_mask[
                                                    (int) Math.Floor((float) j/16)], j%16);
                                        // This layout carries no delays, so delay cells stay at
                                        // the 0 just written.
                                        this.InputGain[i, j].Value = temstruct.input_gain[i].input_gain[j];
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            break;
                        }
                    case EnumDeviceType.DSP840:
                        {
                            DataStructs_64D.tag_mixer temstruct = (DataStructs_64D.tag_mixer) Aud_struct;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                for (int j = 0; j < InputNum; j++)
                                {
                                    this.MixMatrix[i, j].Value = false;
                                    this.InputGain[i, j].Value = 0;
                                    this.InputDelay[i, j].Value = 0;
                                    this.MixMatrix[i, j].Value =
                                        MyConvert.UintGetBitValue(
                                            temstruct.input_mask[i].input_mask[(int) Math.Floor((float) j/16)], j%16);
                                    // The DSP840 struct has no delays either, so its delay cells
                                    // remain 0.
                                    this.InputGain[i, j].Value = temstruct.input_gain[i].input_gain[j];
                                }
                            }

                            break;
                        }
                    case EnumDeviceType.DSP440:
                        {
                            DataStructs_4aec.tag_mixer temstruct = (DataStructs_4aec.tag_mixer) Aud_struct;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                for (int j = 0; j < InputNum; j++)
                                {
                                    this.MixMatrix[i, j].Value = false;
                                    this.InputGain[i, j].Value = 0;
                                    this.InputDelay[i, j].Value = 0;
                                    this.MixMatrix[i, j].Value =
                                        MyConvert.UintGetBitValue(
                                            temstruct.input_mask[i].input_mask[(int) Math.Floor((float) j/16)], j%16);
                                    this.InputGain[i, j].Value = temstruct.input_gain[i].input_gain[j];
                                    this.InputDelay[i, j].Value = temstruct.input_delay[i].input_delay[j];
                                }
                            }

                            break;
                        }
                    // Covers DSP7416, DSP3416, DSP450Tw and any type not listed. A struct of
                    // another layout fails the cast, and the outer catch skips the whole load.
                    default:
                        {
                            DataStructs.tag_mixer temstruct = (DataStructs.tag_mixer) Aud_struct;
                            for (int i = 0; i < OutputNum; i++)
                            {
                                for (int j = 0; j < InputNum; j++)
                                {
                                    this.MixMatrix[i, j].Value = false;
                                    this.InputGain[i, j].Value = 0;
                                    this.InputDelay[i, j].Value = 0;
                                    this.MixMatrix[i, j].Value =
                                        MyConvert.UintGetBitValue(
                                            temstruct.input_mask[i].input_mask[(int) Math.Floor((float) j/16)], j%16);
                                    this.InputGain[i, j].Value = temstruct.input_gain[i].input_gain[j];
                                    this.InputDelay[i, j].Value = temstruct.input_delay[i].input_delay[j];
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
