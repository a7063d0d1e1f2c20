/*
 * Holds an on/off grid that selects, for each AEC output, which mixer inputs feed it, and converts
 * that grid to and from the device's packed 16-bit mask structs. InitParam must run first. It
 * records the device type and IP, reads the input count from the per-IP configuration, picks the
 * output count and allocates MixMatrix. FillAudioStruct packs each row into input_mask words for
 * sending, choosing one of three struct layouts by device type. FillParams unpacks a received
 * struct back into the same cells. InputNum and OutputNum are shared by all of these methods, and
 * FillParams may lower them.
 */
using DSP.Config;
using DSP.Protocol;
using System;

namespace DSP.Models
{
    public class AECSelector : BaseParam
    {
        /// <summary>
        /// Rows are outputs and columns are inputs, so MixMatrix[i, j] true means input j is
        /// selected for output i.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool>[,] MixMatrix;
        /// <summary>
        /// Starts at 2. InitParam raises it to 4 for DSP44_ALL and to 8 for Pro4, and FillParams
        /// may lower it to the received output_num.
        /// </summary>
        public int OutputNum { get => outputNum; set => outputNum = value; }
        /// <summary>
        /// Starts at 36, but InitParam and FillParams replace it with TOTALINPUTNUM_MIXER from the
        /// configuration entry for DevIP, so that entry must exist before either is called.
        /// </summary>
        public int InputNum = 36;
        private int outputNum = 2;

        public override void InitParam(object param, object devIp)
        {
            // Both arguments arrive as object and are cast directly, so they must be an
            // EnumDeviceType and an IPAddress.
            DeviceType = (EnumDeviceType)param;
            DevIP =(System.Net.IPAddress)devIp;
            InputNum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM_MIXER;
            // AllPro1, DSP17 and every type without a case, such as Mix and Pro400, leave
            // OutputNum as it is, which is 2 on a new object.
            switch (DeviceType)
            {
                //44系列
                case EnumDeviceType.DSP44_ALL:
                    OutputNum = 4;
                    break;
                //单机和17系
                case EnumDeviceType.AllPro1:
                case EnumDeviceType.DSP17:
                    break;
                //4Px
                case EnumDeviceType.Pro4:
                    OutputNum = 8;
                    break;
                default:
                    break;
            }
            // The matrix is sized only here. FillParams writes into it without resizing and cuts
            // incoming counts to these dimensions.
            MixMatrix = new NotifyValue<Boolean>[OutputNum, InputNum];
            // Every cell gets its own NotifyValue, so the other methods can assign Value without
            // null checks.
            for (int i = 0; i < OutputNum; i++)
            {
                for (int j = 0; j < InputNum; j++)
                {
                    MixMatrix[i, j] = new NotifyValue<bool>();
                }
            }
        }
        /// <summary>
        /// Restores one-to-one routing, where output i selects only input i. With 4 outputs and 36
        /// inputs, the diagonal cells [0,0] to [3,3] become true and the other 140 cells become
        /// false. The loops use OutputNum and InputNum, so after FillParams has lowered them, cells
        /// beyond those counts keep their values.
        /// </summary>
        public override void ResetParam()
        {
            for (int i = 0; i < OutputNum; i++)
            {
                for (int j = 0; j < InputNum; j++)
                {
                    MixMatrix[i, j].Value = (i==j) ? true: false ;//同一位置为true，其他为false
                }
            }
        }
        /// <summary>
        /// Returns a boxed struct whose type depends on DeviceType, or null for a type no case
        /// handles, so callers must know which layout to expect. The counts written into the struct
        /// are the current InputNum and OutputNum, while the packing loops cover the whole
        /// allocated matrix.
        /// </summary>
        public override object FillAudioStruct()
        {
            switch (DeviceType)
            {
                //44系列
                case EnumDeviceType.DSP44_ALL:
                    // In this layout only inputs 0 to 15 are packed, all into mask[0]. Columns
                    // from 16 on are visited but not stored.
                    DataStructs_44DA.tag_aec_selector _Aud_struct_44 = new DataStructs_44DA.tag_aec_selector(0);
                    _Aud_struct_44.input_num = (ushort)InputNum;
                    _Aud_struct_44.output_num = (ushort)OutputNum;
                    for (int i = 0; i < MixMatrix.GetLength(0); i++)
                    {
                        String Mask_String = String.Empty;
                        String Mask_String_1 = String.Empty;
                        String Mask_String_2 = String.Empty;
                        //第一组mask
                        for (int j = 0; j < MixMatrix.GetLength(1); j++)
                        {
                            if (j < 16)
                            {
                                // Each new bit is prepended, so input 0 ends as the rightmost,
                                // least significant digit. Example: inputs 0 and 2 on and inputs 1
                                // and 3 to 15 off give "0000000000000101", which converts to 5.
                                Mask_String = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String;
                            }
                        }
                        DSP.Common.DataConvert.PolishZero(Mask_String, 16);
                        // The string is empty only when the matrix has no columns. The mask word
                        // then keeps the value the struct constructor gave it.
                        if (!String.IsNullOrEmpty(Mask_String))
                        {
                            _Aud_struct_44.input_mask[i].mask[0] = Convert.ToUInt16(Mask_String, 2);
                        }
                    }
                    return _Aud_struct_44;
                //单机和17系对应消检
                case EnumDeviceType.AllPro1:
                case EnumDeviceType.DSP17:
                case EnumDeviceType.Mix:
                case EnumDeviceType.Pro400:
                    // Mix and Pro400 share this layout with AllPro1 and DSP17, and all four get
                    // the default of 2 outputs from InitParam.
                    DataStructs.tag_aec_selector _Aud_struct = new DataStructs.tag_aec_selector(0);
                    _Aud_struct.input_num = (ushort)InputNum;
                    _Aud_struct.output_num = (ushort)OutputNum;
                    for (int i = 0; i < MixMatrix.GetLength(0); i++)
                    {
                        String Mask_String = String.Empty;
                        String Mask_String_1 = String.Empty;
                        String Mask_String_2 = String.Empty;
                        //第一/二/三组mask
                        for (int j = 0; j < MixMatrix.GetLength(1); j++)
                        {
                            // Inputs 0 to 15 go to mask[0], 16 to 31 to mask[1] and 32 onward to
                            // mask[2]. Within each group, the lowest input is bit 0. Example:
                            // input 33 sets bit 1 of mask[2].
                            if (j < 16)
                            {
                                Mask_String = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String;
                            }
                            else if (j<32)
                            {
                                Mask_String_1 = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String_1;
                            }
                            else
                            {
                                Mask_String_2 = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String_2;
                            }
                        }
                        DSP.Common.DataConvert.PolishZero(Mask_String, 16);
                        DSP.Common.DataConvert.PolishZero(Mask_String_1, 16);
                        DSP.Common.DataConvert.PolishZero(Mask_String_2, 16);
                        if (!String.IsNullOrEmpty(Mask_String))
                        {
                            _Aud_struct.input_mask[i].mask[0] = Convert.ToUInt16(Mask_String, 2);
                        }
                        // With 16 or fewer inputs this string stays empty, so mask[1] and mask[2]
                        // keep their constructor values.
                        if (!String.IsNullOrEmpty(Mask_String_1))
                        {
                            _Aud_struct.input_mask[i].mask[1] = Convert.ToUInt16(Mask_String_1, 2);
                        }
                        if (!String.IsNullOrEmpty(Mask_String_2))
                        {
                            _Aud_struct.input_mask[i].mask[2] = Convert.ToUInt16(Mask_String_2, 2);
                        }
                    }
                    return _Aud_struct;
                case EnumDeviceType.Pro4:
                    // Pro4 uses the same three-group packing as the case above, with its own
                    // struct type and 8 outputs.
                    DataStructs_4aec.tag_aec_selector _Aud_struct_4 = new DataStructs_4aec.tag_aec_selector(0);
                    _Aud_struct_4.input_num = (ushort)InputNum;
                    _Aud_struct_4.output_num = (ushort)OutputNum;
                    for (int i = 0; i < MixMatrix.GetLength(0); i++)
                    {
                        String Mask_String = String.Empty;
                        String Mask_String_1 = String.Empty;
                        String Mask_String_2 = String.Empty;
                        //第一/二/三组mask
                        for (int j = 0; j < MixMatrix.GetLength(1); j++)
                        {
                            if (j < 16)
                            {
                                Mask_String = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String;
                            }
                            else if (j < 32)
                            {
                                Mask_String_1 = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String_1;
                            }
                            else
                            {
                                Mask_String_2 = (MixMatrix[i, j].Value ? "1" : "0") + Mask_String_2;
                            }
                        }
                        DSP.Common.DataConvert.PolishZero(Mask_String, 16);
                        DSP.Common.DataConvert.PolishZero(Mask_String_1, 16);
                        DSP.Common.DataConvert.PolishZero(Mask_String_2, 16);
                        if (!String.IsNullOrEmpty(Mask_String))
                        {
                            _Aud_struct_4.input_mask[i].mask[0] = Convert.ToUInt16(Mask_String, 2);
                        }
                        if (!String.IsNullOrEmpty(Mask_String_1))
                        {
                            _Aud_struct_4.input_mask[i].mask[1] = Convert.ToUInt16(Mask_String_1, 2);
                        }
                        if (!String.IsNullOrEmpty(Mask_String_2))
                        {
                            _Aud_struct_4.input_mask[i].mask[2] = Convert.ToUInt16(Mask_String_2, 2);
                        }
                    }
                    return _Aud_struct_4;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Unpacks bit j%16 of mask[j/16] into MixMatrix[i, j]. Example: input 20 is bit 4 of
        /// mask[1]. Counts larger than the matrix are cut to its size. Any exception, such as a
        /// struct of the wrong type, is swallowed and leaves the matrix partly updated.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            try
            {
                // The input count is read again from the configuration for DevIP before every
                // unpack.
                InputNum = DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM_MIXER;
                switch (DeviceType)
                {
                    //44系列
                    case EnumDeviceType.DSP44_ALL:
                        DataStructs_44DA.tag_aec_selector _Aud_struct_44 = (DataStructs_44DA.tag_aec_selector)Aud_struct;
                        // OutputNum and InputNum are overwritten with the smaller of the received
                        // count and the matrix size, and later FillAudioStruct and ResetParam
                        // calls use these values. Example: a received output_num of 6 with a 4-row
                        // matrix gives 4.
                        OutputNum = Math.Min(_Aud_struct_44.output_num, MixMatrix.GetLength(0));
                        InputNum = Math.Min(_Aud_struct_44.input_num, MixMatrix.GetLength(1));
                        for (int i = 0; i < OutputNum; i++)
                        {
                            for (int j = 0; j < InputNum; j++)
                            {
                                MixMatrix[i, j].Value = false;
                                // For non-negative j, Math.Floor of j / 16 equals integer
                                // division, so it picks the mask word of j's group.
                                MixMatrix[i, j].Value = DSP.Common.MyConvert.UintGetBitValue(_Aud_struct_44.input_mask[i].mask[(int)Math.Floor((double)j / 16)], j % 16);
                            }
                        }
                        break;
                    //单机和17系对应消检
                    case EnumDeviceType.Mix:
                    case EnumDeviceType.AllPro1:
                    case EnumDeviceType.DSP17:
                    case EnumDeviceType.Pro400:
                        DataStructs.tag_aec_selector _Aud_struct = (DataStructs.tag_aec_selector)Aud_struct;
                        OutputNum = Math.Min(_Aud_struct.output_num, MixMatrix.GetLength(0));
                        // This layout's received input_num is not read. The column count comes
                        // from the configuration value read above, capped at the matrix width.
                        InputNum = Math.Min(InputNum, MixMatrix.GetLength(1));
                        for (int i = 0; i < OutputNum; i++)
                        {
                            for (int j = 0; j < InputNum; j++)
                            {
                                MixMatrix[i, j].Value = false;
                                MixMatrix[i, j].Value = DSP.Common.MyConvert.UintGetBitValue(_Aud_struct.input_mask[i].mask[(int)Math.Floor((double)j / 16)], j % 16);
                            }
                        }
                        break;
                    case EnumDeviceType.Pro4:
                        DataStructs_4aec.tag_aec_selector _Aud_struct_4 = (DataStructs_4aec.tag_aec_selector)Aud_struct;
                        OutputNum = Math.Min(_Aud_struct_4.output_num, MixMatrix.GetLength(0));
                        InputNum = Math.Min(_Aud_struct_4.input_num, MixMatrix.GetLength(1));
                        for (int i = 0; i < OutputNum; i++)
                        {
                            for (int j = 0; j < InputNum; j++)
                            {
                                MixMatrix[i, j].Value = false;
                                MixMatrix[i, j].Value = DSP.Common.MyConvert.UintGetBitValue(_Aud_struct_4.input_mask[i].mask[(int)Math.Floor((double)j / 16)], j % 16);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
