/*
 * Plain data holder for a scheme record: two Guid identifiers, a name and six integer fields, all
 * public and mutable.
 */
using System;

namespace DSP.Common
{
    public class SchemeDetail
    {
        public Guid Sc_Id;
        public Guid Ms_Id;
        public string Sc_Name;
        public int Sc_DanteInput;
        public int Sc_DanteOutPut;
        public int Sc_Input;
        public int Sc_Output;
        public int Sc_DeviceType;
        public int Sc_IsDefaultCheck;
    }
}
