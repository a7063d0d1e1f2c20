/*
 * Estimates the processing load on two DSP sides from channel counts and module costs. Callers set
 * CPU_Input, CPU_Output, Mem_Input and Mem_Output, and CPU1, CPU2, MEM1 and MEM2 add fixed
 * framework, automixer, AEC, ANS and I/O constants on top. The CPU1 terms also depend on
 * IsSharingAm and on whether the current inputs exceed 16. Channel counts are kept twice: INIT*
 * values fixed at construction and current values changed through the properties or SetChanNum.
 * SetChanNum also resets the discount counts used in the *_MIXER totals.
 */
using System.Xml.Serialization;

namespace DSP.Config
{
    /// <summary>
    /// DSP资源占比管理类
    /// </summary>
    public class DSPParamConfig
    {
        #region 参数可配置类参数
        /// <summary>
        /// 模块编辑模式
        /// </summary>
        public bool IsModuleEditting = false;
        /// <summary>
        /// 参数修改模式
        /// </summary>
        public bool ModuleBeEditted = false;

        /// <summary>
        /// 是否为SharingAm模式
        /// </summary>
        public bool IsSharingAm = true;

        /// <summary>
        /// 设备类型的CPU初始化数据
        /// </summary>
        public double CPU_Input = 0.0;
        /// <summary>
        /// 设备类型的CPU初始化数据
        /// </summary>
        public double CPU_Output = 0.0;
        /// <summary>
        /// 设备类型的Mem初始化数据
        /// </summary>
        public int Mem_Input = 0;
        /// <summary>
        /// 设备类型的Mem初始化数据
        /// </summary>
        public int Mem_Output = 0;

        #endregion

        #region 系统模块资源消耗定义
        /// <summary>
        /// AEC模块资源消耗
        /// </summary>
        private const int mem_aec = 7395;
        /// <summary>
        /// anc模块资源消耗
        /// </summary>
        private const int mem_ans = 6440;
        /// <summary>
        /// sys模块资源消耗
        /// </summary>
        private const int mem_sys = 134;
        /// <summary>
        /// am模块资源消耗
        /// </summary>
        private const int mem_automixer = 497;
        /// <summary>
        /// am_gate模块资源消耗
        /// </summary>
        private const int mem_automixer_gate = 872;
        /// <summary>
        /// input模块资源消耗
        /// </summary>
        private const int mem_input = 467;
        /// <summary>
        /// output模块资源消耗
        /// </summary>
        private const int mem_output = 259;

        /// <summary>
        /// A fixed memory amount added to MEM1 in every configuration, next to the input and
        /// automixer constants.
        /// </summary>
        private const int mem_meter = 100;

        /// <summary>
        /// A fixed memory amount added to MEM2, together with the AEC, ANS, system and output
        /// constants.
        /// </summary>
        private const int mem_selector = 171;
        #endregion

        #region cpu消耗
        /// <summary>
        /// aec模块的资源消耗 CPU
        /// </summary>
        private const double cpu_aec = 0;
        /// <summary>
        /// anc模块的资源消耗 CPU
        /// </summary>
        private const double cpu_ans = 0;
        /// <summary>
        /// 系统资源消耗16
        /// </summary>
        private const double cpu_framework_16 = 20;
        /// <summary>
        /// 32通设备系统资源消耗
        /// </summary>
        private const double cpu_framework_32 = 20;

        /// <summary>
        /// 16路时，4Gate AM模式消耗
        /// </summary>
        private const double cpu_gate_am16 = 4.956;

        /// <summary>
        /// 32路时，4Gate AM模式消耗
        /// </summary>
        private const double cpu_gate_am32 = 4.956;

        /// <summary>
        /// 16路时，SharingAm模式消耗
        /// </summary>
        private const double cpu_sharing_am16 = 1.524;

        /// <summary>
        /// 32模式时，SharingAm模式消耗
        /// </summary>
        private const double cpu_sharing_am32 = 1.524;

        private double cpu_mainmixer;

        /// <summary>
        /// 总输出MainMixer的CPU占用
        /// </summary>
        private double cpu2;

        /// <summary>
        /// framework的CPU占用
        /// </summary>
        private double cpu_framework
        {
            get
            {
                // Chooses by the current input total, not the INIT total; more than 16 inputs
                // counts as the 32-channel class. Both constants are 20, so the choice changes the
                // result only if one of them is edited.
                if (TOTALINPUTNUM > 16)
                {
                    return cpu_framework_32;
                }
                else
                {
                    return cpu_framework_16;
                }
            }
        }

        /// <summary>
        /// Automixer的CPU或资源占用
        /// </summary>
        private double cpu_automixer
        {
            get
            {
                // Makes two independent choices: channel class by TOTALINPUTNUM > 16, and mode by
                // IsSharingAm. Example: 16 local + 16 DANTE inputs = 32 > 16, so sharing mode
                // gives 1.524 and gate mode gives 4.956.
                if (TOTALINPUTNUM > 16)
                {
                    return IsSharingAm ? cpu_sharing_am32 : cpu_gate_am32;
                }
                else
                {
                    return IsSharingAm ? cpu_sharing_am16 : cpu_gate_am16;
                }
            }
        }

        /// <summary>
        /// DSP1即InputDsp资源占用
        /// </summary>
        public double CPU1
        {
            get
            {
                // Example: CPU_Input 10 with 32 inputs in sharing mode gives 10 + 1.524 + 20 =
                // 31.524. The last two terms read TOTALINPUTNUM, so changing channel counts can
                // change CPU1 without touching CPU_Input.
                return CPU_Input + cpu_automixer + cpu_framework;
            }
        }

        /// <summary>
        /// DSP2即OutputDsp资源占用
        /// </summary>
        public double CPU2
        {
            get
            {
                // cpu_aec and cpu_ans are both 0, so the sum reduces to CPU_Output plus
                // cpu_mainmixer.
                return CPU_Output + cpu_aec + cpu_ans + cpu_mainmixer;
            }
        }

        /// <summary>
        /// Input-side memory: Mem_Input plus fixed constants. Unlike CPU1, it does not depend on
        /// channel counts, only on IsSharingAm.
        /// </summary>
        public int MEM1
        {
            get
            {
                // Example: Mem_Input 0 in sharing mode gives 497 + 467 + 100 = 1064. Gate mode
                // uses the gate AM memory constant instead.
                return Mem_Input + (IsSharingAm ? mem_automixer : mem_automixer_gate) + mem_input + mem_meter;
            }
        }
        /// <summary>
        /// Output-side memory: Mem_Output plus fixed constants only. It is independent of channel
        /// counts and of IsSharingAm.
        /// </summary>
        public int MEM2
        {
            get
            {
                // Example: Mem_Output 0 gives 7395 + 6440 + 134 + 259 + 171 = 14399.
                return Mem_Output + mem_aec + mem_ans + mem_sys + mem_output + mem_selector;
            }
        }
        #endregion

        #region 通道数信息设置
        /// <summary>
        /// Set by the constructor and never changed by SetChanNum, so the INIT* totals keep the
        /// construction-time baseline while the unprefixed totals follow the current counts.
        /// </summary>
        public int INITLOCALINPUTNUM = 16;
        public int INITLOCALOUTPUTNUM = 16;
        public int INITDANTEINPUTNUM = 16;
        public int INITDANTEOUTPUTNUM = 16;

        /// <summary>
        /// Current counts behind LOCALINPUTNUM and the related properties; the constructor
        /// overwrites these defaults of 16.
        /// </summary>
        private int localInputNum = 16;
        private int localOutputNum = 16;
        private int danteInputNum = 16;
        private int danteOutputNum = 16;

        /// <summary>
        /// 人为折算的发烧MixerInput的数量
        /// </summary>
        public int DISCOUNT_MIXER_INPUT = 4;
        /// <summary>
        /// 人为折算的发烧OUTPUT远的数量
        /// </summary>
        public int DISCOUNT_MIXER_OUTPUT = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="localInNum">LocalIn</param>
        /// <param name="localOutNum">LocalOut</param>
        /// <param name="danteInNum">DanteIn</param>
        /// <param name="danteOutNum">DanteOut</param>
        /// <param name="discountMixerInNum">人为折算MixerIn通道数</param>
        /// <param name="discountMixerOutNum">人为折算MixerOut通道数</param>
        /// <param name="deviceType">设备类型</param>
        public DSPParamConfig(int localInNum, int localOutNum, int danteInNum, int danteOutNum, int discountMixerInNum, int discountMixerOutNum
            , EnumDeviceType deviceType)
        {
            // The constructor takes its counts in the order local in, local out, DANTE in, DANTE
            // out, whereas SetChanNum takes both inputs first, so don't carry argument lists
            // across without reordering.
            INITLOCALINPUTNUM = localInNum;
            INITLOCALOUTPUTNUM = localOutNum;
            INITDANTEINPUTNUM = danteInNum;
            INITDANTEOUTPUTNUM = danteOutNum;
            DISCOUNT_MIXER_INPUT = discountMixerInNum;
            DISCOUNT_MIXER_OUTPUT = discountMixerOutNum;

            // Current counts start equal to the INIT values. The discount counts are taken as
            // given here, whereas SetChanNum picks them itself.
            LOCALINPUTNUM = localInNum;
            LOCALOUTPUTNUM = localOutNum;
            DANTEINPUTNUM = danteInNum;
            DANTEOUTPUTNUM = danteOutNum;
        }

        /// <summary>
        /// 初始化时的inputTotal通道数
        /// </summary>
        public int INITTOTALINPUTNUM { get { return INITLOCALINPUTNUM + INITDANTEINPUTNUM; } }
        /// <summary>
        /// 初始化时的OutputTotal通道数
        /// </summary>
        public int INITOTALTOUPUTNUM { get { return INITLOCALOUTPUTNUM + INITDANTEOUTPUTNUM; } }

        /// <summary>
        /// 全部inputMixer的总数
        /// </summary>
        public int INITTOTALINPUTNUM_MIXER { get { return INITTOTALINPUTNUM + DISCOUNT_MIXER_INPUT; } }
        /// <summary>
        /// 全部outputMixer的总数
        /// </summary>
        public int INITTOTALOUTPUTNUM_MIXER { get { return INITOTALTOUPUTNUM + DISCOUNT_MIXER_OUTPUT; } }



        /// <summary>
        /// LOCAL_INPUT_NUM的通道数
        /// </summary>
        public int LOCALINPUTNUM 
        {
            get
            {
                return localInputNum;
            }
            set
            {
                // Stores any int as given, with no range check; TOTALINPUTNUM and the CPU class
                // choice follow whatever value was last set.
                localInputNum = value;
            }
        }

        /// <summary>
        /// LOCAL_OUTPUT_NUM的通道数
        /// </summary>
        public int LOCALOUTPUTNUM
        {
            get
            {
                return localOutputNum;
            }
            set
            {
                localOutputNum = value;
            }
        }

        /// <summary>
        /// DANTE_INPUT_NUM的通道数
        /// </summary>
        public int DANTEINPUTNUM
        {
            get
            {
                return danteInputNum;
            }
            set
            {
                danteInputNum = value;
            }
        }

        /// <summary>
        /// DANTE_OUTPUT_NUM的通道数
        /// </summary>
        public int DANTEOUTPUTNUM
        {
            get
            {
                return danteOutputNum;
            }
            set
            {
                danteOutputNum = value;
            }
        }
  
        /// <summary>
        /// 反序列化后依然存在的通道数 LOCAL_INPUT_NUM+DANTE_INPUT_NUM
        /// </summary>
        public int TOTALINPUTNUM
        {
            // Sum of the current local and DANTE inputs; cpu_framework and cpu_automixer also use
            // this value to decide the >16 class.
            get { return LOCALINPUTNUM + DANTEINPUTNUM; }
        }
        /// <summary>
        /// 反序列化后依然存在的通道数 LOCAL_OUTPUT_NUM+DANTE_OUTPUT_NUM
        /// </summary>
        public int TOTALOUTPUTNUM
        {
            get { return LOCALOUTPUTNUM + DANTEOUTPUTNUM; }
        }

        /// <summary>
        /// Mixer和InfEx的通道总数
        /// </summary>
        public int TOTALINPUTNUM_MIXER
        {
            // Example: 16 + 16 inputs with DISCOUNT_MIXER_INPUT 4 gives 36; after SetChanNum(0,
            // 32, 0, 32) it is 32 + 3 = 35.
            get { return TOTALINPUTNUM + DISCOUNT_MIXER_INPUT; }
        }

        /// <summary>
        /// Mixer和InfEx的通道总数
        /// </summary>
        public int TOTALOUTPUTNUM_MIXER
        {
            // Example: 16 + 16 outputs with DISCOUNT_MIXER_OUTPUT 1 gives 33; after SetChanNum(0,
            // 32, 0, 32) it is 32 + 0 = 32.
            get { return TOTALOUTPUTNUM + DISCOUNT_MIXER_OUTPUT; }
        }
        #endregion

        /// <summary>
        /// 设置Local和Dante的输入输出通道数
        /// </summary>
        /// <param name="localInput"></param>
        /// <param name="danteInput"></param>
        /// <param name="localOutput"></param>
        /// <param name="danteOutput"></param>
        public void SetChanNum(int localInput, int danteInput, int localOutput, int danteOutput)
        {
            // The parameters come as local in, DANTE in, local out, DANTE out, which differs from
            // the constructor's order.
            LOCALINPUTNUM = localInput;
            DANTEINPUTNUM = danteInput;
            LOCALOUTPUTNUM = localOutput;
            DANTEOUTPUTNUM = danteOutput;

            // Only the exact layout of 0 local and 32 DANTE channels in both directions gets
            // discounts 3 and 0. Any other combination, even 0/32 in with 0/16 out, resets them to
            // 4 and 1 and replaces whatever the constructor was given.
            if (localInput == 0
                && localOutput == 0
                && danteInput == 32
                && danteOutput == 32)
            {
                DISCOUNT_MIXER_INPUT = 3;
                DISCOUNT_MIXER_OUTPUT = 0;


            }
            else
            {
                DISCOUNT_MIXER_INPUT = 4;
                DISCOUNT_MIXER_OUTPUT = 1;
            }
        }
    }

}
