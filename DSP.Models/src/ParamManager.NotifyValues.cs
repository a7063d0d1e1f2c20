/*
 * Keeps this manager's parameter model and a DSP device in step, in both directions. notifyLink
 * takes a raw notify payload from the device and copies its value onto the partner channel of a
 * linked pair. It finds that partner's field through the string keys of IndexDspParamDic and the
 * Link flags of the input and output models. InitNotifyValue subscribes to the value objects of
 * every module, so a local change reaches SendNotifyValueToDevice and goes out through CmdManager.
 * IsChangeBySelf is the shared switch between the two directions: mirrored writes clear it, so
 * they are not sent back to the device.
 */
using System.Collections.Generic;
using DSP.Common;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System.Linq;
using System.Net;
using System;
using System.ComponentModel;
using NAudio;
using DSP.Config;

namespace DSP.Models
{
    /// <summary>
    /// 参数管理
    /// </summary>
    public partial class ParamManager
    {
        /// <summary>
        /// 处理notify的link
        /// </summary>
        /// <param name="data"></param>
        private void notifyLink(byte[] data)
        {
            // Payload layout as read below: bytes 0–1 are the module index and bytes 2–3 the field
            // index. For a simple field, a signed 16-bit value follows at offset 4. For a
            // collection field, bytes 4–5 are the element index and the 16-bit value sits at
            // offset 6. The notified field itself is never written here. Only the linked partner
            // channel receives the value. Null data is ignored.
            if (data != null)
            {
                // The module index must be a key of DspParamDic; a notify for an unknown module
                // returns without effect.
                int dspIndex = DataConvert.BytesToInt(data, 0, 2);
                if (!this.DspParamDic.ContainsKey(dspIndex))
                {
                    return;
                }
                // The module types listed here return before any key is built, so their notifies
                // never reach the link logic.
                switch (this.DspParamDic[dspIndex].DspType)
                {
                    case EnumDspType.AFC:
                    case EnumDspType.AEC:
                    case EnumDspType.ANS:
                    case EnumDspType.AGC:
                    case EnumDspType.DELAY:
                    case EnumDspType.DC:
                    case EnumDspType.Extern:
                    case EnumDspType.FIR:
                    case EnumDspType.DUCKER:
                        return;
                }
                // The field index is read now because the PEQ filter below and every key built
                // later depend on it.
                int compileIndex = DataConvert.BytesToInt(data, 2, 2);
                // For the three PEQ module kinds, the field index is cast to AFCPara, and a match
                // with any of the three members listed returns at once.
                if (this.DspParamDic[dspIndex].DspType == EnumDspType.PEQ ||
                    this.DspParamDic[dspIndex].DspType == EnumDspType.RTANPEQ ||
                    this.DspParamDic[dspIndex].DspType == EnumDspType.AdaptivePEQ)
                {
                    switch ((AFCPara)compileIndex)
                    {
                        case AFCPara.FB_FLT_GAIN:
                        case AFCPara.FB_FLT_Q:
                        case AFCPara.FB_BYPASS:
                            return;
                    }
                }
                // Key of a simple field: the module index followed by the field index padded to
                // two digits. For example, module 12 with field 5 gives "1205", and module 12 with
                // field 15 gives "1215".
                string dicIndex = dspIndex.ToString() + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                // A hit means a single-value field. A miss falls to the else branch, which treats
                // the field as a collection and appends an element index to the key.
                if (this.IndexDspParamDic.ContainsKey(dicIndex))
                {
                    // The notified field belongs to the output module itself, so the value is
                    // mirrored through the local or Dante output helper.
                    if (this.IndexDspParamDic[dicIndex].Param.DspType == EnumDspType.Output)
                    {
                        // The cast throws InvalidCastException if the module at this index is not
                        // an OutputSource, even though the matched field reports the Output type.
                        OutputSource outputModel = (OutputSource)this.DspParamDic[dspIndex];
                        // Reads a signed 16-bit value at offset 4; BitConverter throws when data
                        // has fewer than 6 bytes.
                        int dataValue = System.BitConverter.ToInt16(data, 4);
                        int chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                        // The channel is routed by the configured counts. With TOTALOUTPUTNUM 10
                        // and LOCALOUTPUTNUM 4, channel 9 returns, channels 0–2 go to
                        // LocalOutputLink and channels 4–8 go to DanteOutputLink. Channel 3, equal
                        // to LOCALOUTPUTNUM-1, matches no branch and nothing is mirrored.
                        if (chanIndex == DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM - 1)
                        {//Mixout
                            return;
                        }
                        else if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALOUTPUTNUM - 1)
                        {//本地输出
                            // Passes dicIndex, but the helper overwrites it with the partner's key
                            // before using it.
                            LocalOutputLink(outputModel, chanIndex, dicIndex, dspIndex, compileIndex, dataValue);

                        }
                        else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALOUTPUTNUM - 1)
                        {//Dante
                            DanteOutputLink(outputModel, chanIndex, dicIndex, dspIndex, compileIndex, dataValue);
                        }
                    }
                    else if (this.IndexDspParamDic[dicIndex].Param.DspType == EnumDspType.Input)
                    {
                        // Same cast rule as the output case: the module at dspIndex must be an
                        // InputSource.
                        InputSource inputModel = (InputSource)this.DspParamDic[dspIndex];
                        // Same 16-bit read at offset 4 as for outputs.
                        int dataValue = System.BitConverter.ToInt16(data, 4);
                        int chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                        // Inputs have no final channel that returns early. The only split is at
                        // LOCALINPUTNUM-1: lower channels are local, higher ones Dante, and the
                        // channel equal to LOCALINPUTNUM-1 is not mirrored.
                        if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALINPUTNUM - 1)
                        {//本地输出
                            LocalInputLink(inputModel, chanIndex, dicIndex, dspIndex, compileIndex, dataValue);
                        }
                        else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALINPUTNUM - 1)
                        {//Dante
                            // Dante channels are paired starting from an odd index, unlike local
                            // ones; see DanteInputLink.
                            DanteInputLink(inputModel, chanIndex, dicIndex, dspIndex, compileIndex, dataValue);
                        }
                    }
                    else
                    {
                        // Any other module type here is a per-channel processing block;
                        // InputTypeEn decides whether its channel is looked up in the input model
                        // or the output model.
                        int dataValue = System.BitConverter.ToInt16(data, 4);
                        if (this.IndexDspParamDic[dicIndex].Param.InputTypeEn == "Input")
                        {
                            // Only the first Input module in DspParamDic is consulted; with none,
                            // the notify is dropped.
                            InputSource inputModel = (InputSource)DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.Input);
                            if (inputModel != null)
                            {
                                int chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                                // Even channel c pairs with c+1, and the Link flag read is the
                                // partner's. So for pair (2,3), the flag lives in
                                // ChanInputList[3].
                                if (chanIndex % 2 == 0)
                                {//偶通道
                                    int linkChanIndex = chanIndex + 1;
                                    // Indexing c+1 throws ArgumentOutOfRangeException if the even
                                    // channel is the last entry of ChanInputList.
                                    if (inputModel.ChanInputList[linkChanIndex].Link)
                                    {
                                        // Looks for the partner's field: same channel as the
                                        // partner, same module type and same side. If nothing
                                        // matches, FirstOrDefault on the dictionary returns a
                                        // default pair whose Key is null.
                                        var compilePair = this.IndexDspParamDic.FirstOrDefault(c => c.Value.Param.ChnnIndex == linkChanIndex
                                            && c.Value.Param.DspType == this.IndexDspParamDic[dicIndex].Param.DspType
                                            && c.Value.Param.InputTypeEn == this.IndexDspParamDic[dicIndex].Param.InputTypeEn);
                                        if (compilePair.Key != null)
                                        {
                                            // The partner's key reuses the notified field index
                                            // with the partner's module index. This relies on both
                                            // modules storing that field at the same compile
                                            // index.
                                            dicIndex = compilePair.Value.Param.DspIndex.ToString()
                                                + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(dicIndex))
                                            {
                                                // While IsChangeBySelf is false,
                                                // SendNotifyValueToDevice returns at once. If this
                                                // assignment raises PropertyChanged, the mirrored
                                                // value is therefore not sent back to the device.
                                                // The flag is set to true again right after.
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {//奇通道
                                    // Odd channel c pairs with c-1 and reads its own Link flag,
                                    // which matches the even case above: one flag per pair, held
                                    // by the odd member.
                                    int linkChanIndex = chanIndex - 1;
                                    if (inputModel.ChanInputList[chanIndex].Link)
                                    {
                                        var compilePair = this.IndexDspParamDic.FirstOrDefault(c => c.Value.Param.ChnnIndex == linkChanIndex
                                            && c.Value.Param.DspType == this.IndexDspParamDic[dicIndex].Param.DspType
                                            && c.Value.Param.InputTypeEn == this.IndexDspParamDic[dicIndex].Param.InputTypeEn);
                                        if (compilePair.Key != null)
                                        {
                                            dicIndex = compilePair.Value.Param.DspIndex.ToString()
                                                + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(dicIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        else if (this.IndexDspParamDic[dicIndex].Param.InputTypeEn == "Output")
                        {
                            // Same pairing as the input side, using the first Output module and
                            // its ChanOutputList.
                            OutputSource outputModel = (OutputSource)DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.Output);
                            if (outputModel != null)
                            {
                                int chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                                if (chanIndex % 2 == 0)
                                {//偶通道
                                    int linkChanIndex = chanIndex + 1;
                                    // For pair (4,5), the flag read is ChanOutputList[5].
                                    if (outputModel.ChanOutputList[linkChanIndex].Link)
                                    {
                                        // Partner search with the same three conditions as on the
                                        // input side.
                                        var compilePair = this.IndexDspParamDic.FirstOrDefault(c => c.Value.Param.ChnnIndex == linkChanIndex
                                            && c.Value.Param.DspType == this.IndexDspParamDic[dicIndex].Param.DspType
                                            && c.Value.Param.InputTypeEn == this.IndexDspParamDic[dicIndex].Param.InputTypeEn);
                                        if (compilePair.Key != null)
                                        {
                                            dicIndex = compilePair.Value.Param.DspIndex.ToString()
                                                + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(dicIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {//奇通道
                                    int linkChanIndex = chanIndex - 1;
                                    // The odd channel's own flag governs the pair.
                                    if (outputModel.ChanOutputList[chanIndex].Link)
                                    {
                                        var compilePair = this.IndexDspParamDic.FirstOrDefault(c => c.Value.Param.ChnnIndex == linkChanIndex
                                            && c.Value.Param.DspType == this.IndexDspParamDic[dicIndex].Param.DspType
                                            && c.Value.Param.InputTypeEn == this.IndexDspParamDic[dicIndex].Param.InputTypeEn);
                                        if (compilePair.Key != null)
                                        {
                                            dicIndex = compilePair.Value.Param.DspIndex.ToString()
                                                + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(dicIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Collection branch: bytes 4–5 give the element index, and tempIndex keeps the
                    // module-plus-field key so neighbour keys can be built from it.
                    int chanIndex = DataConvert.BytesToInt(data, 4, 2);
                    string tempIndex = dicIndex;
                    // For example, "1205" with element 3 becomes "120503". An element index of 100
                    // or more adds three digits instead of two.
                    dicIndex = dicIndex + (chanIndex < 10 ? "0" + chanIndex.ToString() : chanIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        // For Input and Output modules, name and link fields are never mirrored,
                        // so each channel of a pair keeps its own.
                        if (this.IndexDspParamDic[dicIndex].Param.DspType == EnumDspType.Input
                            || this.IndexDspParamDic[dicIndex].Param.DspType == EnumDspType.Output)
                        {
                            switch (this.IndexDspParamDic[dicIndex].FieldInfo.FieldName)
                            {
                                case "N_Name":
                                case "N_Link":
                                    return;
                            }
                        }
                        // InputType is compared with a fixed label. A match is handled on the
                        // output side with OutputModel; every other entry falls to the input side
                        // with InputModel.
                        if (this.IndexDspParamDic[dicIndex].Param.InputType == "输出")
                        {
                            // The output model is fetched through the device registry for this
                            // manager's IP rather than from DspParamDic directly.
                            OutputSource outputModel = OutputModel(this._demoip);
                            if (outputModel == null)
                            {
                                return;
                            }


                            // For collection fields the value sits at offset 6, so data must be at
                            // least 8 bytes long.
                            int dataValue = System.BitConverter.ToInt16(data, 6);
                            // PEQ and GEQ settings are kept one module per channel. The partner is
                            // therefore the neighbouring module, dspIndex±1, with the same field
                            // and element index.
                            if (this.IndexDspParamDic[dicIndex].Param is PEQ || this.IndexDspParamDic[dicIndex].Param is GEQ)
                            {
                                // The payload's element index is kept for the partner key, while
                                // chanIndex is replaced by the channel the module belongs to.
                                int rawChanIndex = DataConvert.BytesToInt(data, 4, 2);
                                chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                                // Channels below TOTALOUTPUTNUM-1 pair even with next: with
                                // TOTALOUTPUTNUM 8, channel 6 pairs with 7. Channels above it pair
                                // odd with next, as in channel 9 with 10. The channel equal to
                                // TOTALOUTPUTNUM-1 is left alone.
                                if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM - 1)
                                {
                                    if (chanIndex % 2 == 0)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (outputModel.ChanOutputList[neiborIndex].Link)
                                        {
                                            // With dspIndex 20, field 5 and element 3, the partner
                                            // key is "21" + "05" + "03" = "210503".
                                            tempIndex = (dspIndex + 1).ToString()
                                                + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            // The module-type check stops the value from landing
                                            // in a different kind of module that happens to sit at
                                            // the adjacent index.
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex)
                                                && this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (outputModel.ChanOutputList[chanIndex].Link)
                                        {
                                            // An odd channel below the boundary looks one module
                                            // back, so with dspIndex 21 the key starts with "20".
                                            tempIndex = (dspIndex - 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex) &&
                                                this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM - 1)
                                {
                                    // Above the boundary the parity flips: an odd channel takes
                                    // the next channel's flag and the next module.
                                    if (chanIndex % 2 == 1)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (outputModel.ChanOutputList[neiborIndex].Link)
                                        {
                                            // Built like the key above the boundary, with module
                                            // index dspIndex+1.
                                            tempIndex = (dspIndex + 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex)
                                                && this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An even channel above the boundary pairs with the
                                        // channel before it and checks its own Link flag.
                                        int neiborIndex = chanIndex - 1;
                                        if (outputModel.ChanOutputList[chanIndex].Link)
                                        {

                                            // Looks one module back, using the same field and
                                            // element index as the notify.
                                            tempIndex = (dspIndex - 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex) &&
                                                this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Other collection fields hold one element per channel inside a
                                // single module. Here chanIndex is still the payload's element
                                // index, and the partner is the neighbouring element of the same
                                // module.
                                if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM - 1)
                                {
                                    if (chanIndex % 2 == 0)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (outputModel.ChanOutputList[neiborIndex].Link)
                                        {
                                            // For example, tempIndex "1205" and channel 2 give
                                            // neighbour 3 and key "120503". No type check is
                                            // needed because the module is the same.
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (outputModel.ChanOutputList[chanIndex].Link)
                                        {
                                            // Odd channel 3 below the boundary appends neighbour
                                            // "02", so the key becomes "120502".
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM - 1)
                                {
                                    // Above TOTALOUTPUTNUM-1 the odd element pairs with the next
                                    // one, mirroring the PEQ rule above.
                                    if (chanIndex % 2 == 1)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (outputModel.ChanOutputList[neiborIndex].Link)
                                        {
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An even element above the boundary writes to the
                                        // previous element when its own Link flag is set.
                                        int neiborIndex = chanIndex - 1;
                                        if (outputModel.ChanOutputList[chanIndex].Link)
                                        {
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Input side of the collection branch: the same structure as the
                            // output side, bounded by TOTALINPUTNUM and reading ChanInputList.
                            InputSource inputModel = InputModel(this._demoip);
                            if (inputModel == null)
                            {
                                return;
                            }
                            // Same offset-6 value read as on the output side.
                            int dataValue = System.BitConverter.ToInt16(data, 6);
                            // On the input side too, PEQ and GEQ pair with the adjacent module
                            // rather than the adjacent element.
                            if (this.IndexDspParamDic[dicIndex].Param is PEQ || this.IndexDspParamDic[dicIndex].Param is GEQ)
                            {
                                int rawChanIndex = DataConvert.BytesToInt(data, 4, 2);
                                chanIndex = this.IndexDspParamDic[dicIndex].Param.ChnnIndex;
                                // With TOTALINPUTNUM 8, channels 0–6 pair as (0,1), (2,3) and so
                                // on; channels above 7 pair as (9,10), (11,12). Channel 7 is not
                                // mirrored.
                                if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM - 1)
                                {
                                    if (chanIndex % 2 == 0)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (inputModel.ChanInputList[neiborIndex].Link)
                                        {
                                            // The partner key is the next module plus the original
                                            // field and element, written only if that module has
                                            // the same DspType.
                                            tempIndex = (dspIndex + 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex)
                                                && this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (inputModel.ChanInputList[chanIndex].Link)
                                        {
                                            // An odd channel below the boundary targets the
                                            // previous module, gated by its own Link flag.
                                            tempIndex = (dspIndex - 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex) &&
                                                this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM - 1)
                                {
                                    // Above the input boundary, the odd channel reads the next
                                    // channel's Link flag.
                                    if (chanIndex % 2 == 1)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (inputModel.ChanInputList[neiborIndex].Link)
                                        {
                                            tempIndex = (dspIndex + 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex)
                                                && this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (inputModel.ChanInputList[chanIndex].Link)
                                        {

                                            // An even channel above the boundary targets
                                            // dspIndex-1.
                                            tempIndex = (dspIndex - 1).ToString()
                                                 + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString())
                                                + (rawChanIndex < 10 ? "0" + rawChanIndex.ToString() : rawChanIndex.ToString());
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex) &&
                                                this.IndexDspParamDic[dicIndex].Param.DspType == IndexDspParamDic[tempIndex].Param.DspType)
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-PEQ input fields mirror within the same module, to the
                                // neighbouring element.
                                if (chanIndex < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM - 1)
                                {
                                    if (chanIndex % 2 == 0)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (inputModel.ChanInputList[neiborIndex].Link)
                                        {
                                            // The neighbour index is padded to two digits and
                                            // appended to the module-plus-field key kept in
                                            // tempIndex.
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (inputModel.ChanInputList[chanIndex].Link)
                                        {
                                            // An odd element below the boundary appends the
                                            // previous element's index.
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                                else if (chanIndex > DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM - 1)
                                {
                                    // Above TOTALINPUTNUM-1, pairing flips to odd-with-next.
                                    if (chanIndex % 2 == 1)
                                    {
                                        int neiborIndex = chanIndex + 1;
                                        if (inputModel.ChanInputList[neiborIndex].Link)
                                        {
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        int neiborIndex = chanIndex - 1;
                                        if (inputModel.ChanInputList[chanIndex].Link)
                                        {
                                            // An even element above the boundary appends its
                                            // predecessor's index.
                                            tempIndex += neiborIndex < 10 ? "0" + neiborIndex.ToString() : neiborIndex.ToString();
                                            if (this.IndexDspParamDic.ContainsKey(tempIndex))
                                            {
                                                this.IsChangeBySelf = false;
                                                this.IndexDspParamDic[tempIndex].Value.Value = dataValue;
                                                this.IsChangeBySelf = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dante channels pair odd with next. Channel 5 pairs with 6 and reads
        /// ChanInputList[6].Link; channel 6 pairs with 5 and reads its own flag. The partner's
        /// field is looked up in the module at dspIndex±1 under the same field index. The dicIndex
        /// passed in is always replaced before use.
        /// </summary>
        public void DanteInputLink(InputSource inputModel, int chanIndex, string dicIndex, int dspIndex, int compileIndex, int dataValue)
        {
            //input类型，需要联动到声卡输入所对应的通道
            if (chanIndex % 2 == 1)
            {//奇通道
                int linkChanIndex = chanIndex + 1;
                if (inputModel.ChanInputList[linkChanIndex].Link)
                {
                    // With dspIndex 30 and field 2, the key becomes "3102".
                    dicIndex = (dspIndex + 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
            else
            {//偶通道
                int linkChanIndex = chanIndex - 1;
                if (inputModel.ChanInputList[chanIndex].Link)
                {
                    // The even Dante channel targets the previous module, so dspIndex 31 with
                    // field 2 gives "3002".
                    dicIndex = (dspIndex - 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
        }
        /// <summary>
        /// Local channels pair even with next: (0,1), (2,3) and so on. The flag is always read from
        /// the odd member, and the partner module sits at dspIndex±1.
        /// </summary>
        public void LocalInputLink(InputSource inputModel, int chanIndex, string dicIndex, int dspIndex, int compileIndex, int dataValue)
        {
            //input类型，需要联动到声卡输入所对应的通道
            if (chanIndex % 2 == 0)
            {//偶通道
                int linkChanIndex = chanIndex + 1;
                // An even channel that is the last entry of ChanInputList would make this index
                // throw.
                if (inputModel.ChanInputList[linkChanIndex].Link)
                {
                    dicIndex = (dspIndex + 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
            else
            {//奇通道
                int linkChanIndex = chanIndex - 1;
                if (inputModel.ChanInputList[chanIndex].Link)
                {
                    // An odd local channel writes into the preceding module's field with the same
                    // index.
                    dicIndex = (dspIndex - 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same odd-with-next pairing as DanteInputLink, applied to ChanOutputList.
        /// </summary>
        public void DanteOutputLink(OutputSource outputModel, int chanIndex, string dicIndex, int dspIndex, int compileIndex, int dataValue)
        {
            //输出
            if (chanIndex % 2 == 1)
            {//Dante奇通道
                int linkChanIndex = chanIndex + 1;
                if (outputModel.ChanOutputList[linkChanIndex].Link)
                {
                    // Key of the next module; written only if it is registered in
                    // IndexDspParamDic.
                    dicIndex = (dspIndex + 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
            else
            {//Dante偶通道
                int linkChanIndex = chanIndex - 1;
                if (outputModel.ChanOutputList[chanIndex].Link)
                {
                    // An even Dante output looks one module back, gated by its own flag.
                    dicIndex = (dspIndex - 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
        }
        /// <summary>
        /// Same even-with-next pairing as LocalInputLink, applied to ChanOutputList.
        /// </summary>
        public void LocalOutputLink(OutputSource outputModel, int chanIndex, string dicIndex, int dspIndex, int compileIndex, int dataValue)
        {
            if (chanIndex % 2 == 0)
            {//偶通道
                int linkChanIndex = chanIndex + 1;
                if (outputModel.ChanOutputList[linkChanIndex].Link)
                {
                    // For example, dspIndex 40 with field 7 gives "4107".
                    dicIndex = (dspIndex + 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
            else
            {//奇通道
                int linkChanIndex = chanIndex - 1;
                if (outputModel.ChanOutputList[chanIndex].Link)
                {
                    // An odd local output writes to the previous module's field, for example
                    // "3907" from dspIndex 40.
                    dicIndex = (dspIndex - 1).ToString()
                        + (compileIndex < 10 ? "0" + compileIndex.ToString() : compileIndex.ToString());
                    if (this.IndexDspParamDic.ContainsKey(dicIndex))
                    {
                        this.IsChangeBySelf = false;
                        this.IndexDspParamDic[dicIndex].Value.Value = dataValue;
                        this.IsChangeBySelf = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the Input module of device DevIP through the global registries rather than this
        /// instance's DspParamDic. It returns null when no Input module is configured for the
        /// device.
        /// </summary>
        public InputSource InputModel(IPAddress DevIP)
        {
            try
            {
                DspModule dm = DSPParamConfigCollection.GetDspModule(DevIP, EnumDspType.Input);
                if (dm != null)
                {
                    // Throws inside the try if DevIP has no manager, the index is missing or the
                    // module is not an InputSource.
                    return (InputSource)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dm.DspIndex];
                }
            }
            catch (Exception)
            {
                // Any exception yields a new, empty InputSource instead of null. Callers in
                // notifyLink that test only for null will then index its channel list.
                return new InputSource();
            }
            // Reached only when GetDspModule gave null.
            return null;

        }

        /// <summary>
        /// Output counterpart of InputModel, with the same null and exception rules.
        /// </summary>
        public OutputSource OutputModel(IPAddress DevIP)
        {
            try
            {
                DspModule dm = DSPParamConfigCollection.GetDspModule(DevIP, EnumDspType.Output);
                if (dm != null)
                {
                    return (OutputSource)ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dm.DspIndex];
                }
            }
            catch (Exception)
            {
                // On failure an empty OutputSource is returned, so a null check does not catch it.
                return new OutputSource();
            }
            return null;

        }

        #region Private Methods

        /// <summary>
        /// 初始化通知
        /// </summary>
        public void InitNotifyValue()
        {
            // Replaces the whole map on each call, so values from modules that are gone no longer
            // resolve in the handlers.
            NotifyValueDic = new Dictionary<INotifyValue, NotifyValueInfo>();
            foreach (BaseParam param in DspParamDic.Values)
            {
                List<NotifyValueInfo> infoList = new List<NotifyValueInfo>();
                // For an AutoMixer the notifiable fields come from its AmData. When AmData is null
                // the list stays empty and the mixer is skipped.
                if (param is AutoMixer)
                {
                    AutoMixer am = param as AutoMixer;
                    if (am != null && am.AmData != null)
                    {
                        infoList = (am.AmData as BaseParam).CompileFiledList;
                    }
                }
                else if (param is GEQ)
                {
                    // GEQ takes its fields from CompileFiledList just as the default branch does.
                    infoList = param.CompileFiledList;
                }
                else
                {
                    infoList = param.CompileFiledList;
                }
                foreach (NotifyValueInfo info in infoList)
                {
                    // The first info seen for a value object wins; a later info sharing the same
                    // value object is not stored.
                    if (!NotifyValueDic.ContainsKey(info.Value))
                    {
                        NotifyValueDic.Add(info.Value, info);
                    }
                    // Only fields that go to the device get the change handler; the others are
                    // mapped but never sent.
                    if (!info.FieldInfo.NotSendToDevice)
                    {
                        // Removing before adding means repeated InitNotifyValue calls leave
                        // exactly one handler, so each change sends a single command.
                        info.Value.PropertyChanged -= Value_PropertyChanged;
                        info.Value.PropertyChanged += Value_PropertyChanged;
                    }
                    // N_Step fields also send on PropertyChanging, so they go out before the
                    // change as well as after it.
                    if (info.FieldInfo.FieldName == "N_Step")
                    {
                        info.Value.PropertyChanging -= Value_PropertyChanging;
                        info.Value.PropertyChanging += Value_PropertyChanging;
                    }
                }
            }
        }
        /// <summary>
        /// 卸载值改变时间
        /// </summary>
        public void UnloadValueChanged()
        {
            // Detaches only PropertyChanged. The PropertyChanging handlers on N_Step fields and
            // the NotifyValueDic map are left in place.
            foreach (BaseParam param in DspParamDic.Values)
            {
                List<NotifyValueInfo> infoList = new List<NotifyValueInfo>();
                if (param is AutoMixer)
                {
                    AutoMixer am = param as AutoMixer;
                    if (am != null && am.AmData != null)
                    {
                        // Walks the same lists InitNotifyValue used, so each handler it attached
                        // is found again.
                        infoList = (am.AmData as BaseParam).CompileFiledList;
                    }
                }
                else if (param is GEQ)
                {
                    infoList = param.CompileFiledList;
                }
                else
                {
                    infoList = param.CompileFiledList;
                }
                foreach (NotifyValueInfo info in infoList)
                {
                    if (!info.FieldInfo.NotSendToDevice)
                    {
                        // Removing a handler that was never attached has no effect, so calling
                        // this twice is harmless.
                        info.Value.PropertyChanged -= Value_PropertyChanged;
                    }
                }
            }
        }
        /// <summary>
        /// The value_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender must be an INotifyValue registered in NotifyValueDic; unknown senders are
            // ignored.
            INotifyValue value = sender as INotifyValue;
            if (value != null)
            {
                //IsSendToDevice是开启同步的开关
                if (NotifyValueDic.ContainsKey(value))
                {
                    NotifyValueInfo info = NotifyValueDic[value];
                    // The send flag is checked again at send time, using the info stored for this
                    // value.
                    if (!info.FieldInfo.NotSendToDevice)
                    {
                        SendNotifyValueToDevice(value);
                    }

                }
            }
        }
        /// <summary>
        /// Fires for N_Step fields before the change. The command is built from nv.Value as it
        /// stands when the event is raised.
        /// </summary>
        private void Value_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            INotifyValue value = sender as INotifyValue;
            if (value != null)
            {
                //IsSendToDevice是开启同步的开关
                if (NotifyValueDic.ContainsKey(value))
                {
                    NotifyValueInfo info = NotifyValueDic[value];
                    if (!info.FieldInfo.NotSendToDevice)
                    {
                        SendNotifyValueToDevice(value);
                    }

                }
            }
        }
        /// <summary>
        /// 同步值改变
        /// </summary>
        /// <param name="value">The value.</param>
        public void SendNotifyValueToDevice(INotifyValue value)
        {
            // notifyLink clears this flag around its mirrored writes, so values that came from the
            // device are not sent back to it.
            if (this.IsChangeBySelf == false)
                return;
            //IsSendToDevice是开启同步的开关
            cmd_data data;
            // When no command data can be built for the value, nothing is sent.
            if (GetCommandDataByNotifyValue(value, out data))
            {
                // IsSendToDevice turns all outgoing sync on or off; changes made while it is off
                // are never sent later.
                if (IsSendToDevice)
                {
                    //检查是否为demo设备
                    if (DevManager.Demos.ContainsKey(this._demoip) && DevManager.Demos[this._demoip].Device != null)
                    {
                        // _demoip picks the entry in DevManager.Demos, and the device's own IPAddr
                        // is passed as the target together with the encoded command bytes.
                        CmdManager.SetDspParam(this._demoip, DevManager.Demos[this._demoip].Device.IPAddr, data.ToBytes(), string.Empty);
                    }
                }

            }
        }
        /// <summary>
        /// Gets the command data by notify value.
        /// </summary>
        /// <param name="nv">The nv.</param>
        /// <param name="cmdData">The command data.</param>
        /// <returns></returns>
        public bool GetCommandDataByNotifyValue(INotifyValue nv, out cmd_data cmdData)
        {
            // Uses the value's current Value, so the command reflects its state at call time.
            return GetCommandDataByNotifyValue(nv, nv.Value, out cmdData);
        }
        /// <summary>
        /// 获取下命令的数据值
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private int[] GetCmdDataValue(NotifyValueInfo info, object value)
        {
            // Builds the integer list for a command: the collection's item indexes come first,
            // then the value. For example, ItemIndexs {2,5} with value 7 gives {2,5,7}, and a
            // Simple field with value 7 gives {7}.
            int[] chanIndex = null;
            int[] body = null;
            // A Simple field needs one slot, for the value only.
            if (info.FieldInfo.Type == CompileFiledType.Simple)
            {
                chanIndex = new int[1];
            }
            else if (info.FieldInfo.Type == CompileFiledType.Collection)
            {
                // 对数组的shareObj中的聚合成员同步处理
                int[] excludeArray = info.FieldInfo.ItemIndexs;
                // A string value is split into integers by MyConvert.StrTo4IntArray, and the array
                // is sized to hold those integers after the item indexes.
                if (value is string)
                {
                    body = MyConvert.StrTo4IntArray(value.ToString());
                    // With ItemIndexs {3} and a body of n integers, the array has n+1 slots.
                    chanIndex = new int[excludeArray.Length + body.Length];
                }
                else
                {
                    // A non-string value adds one slot after the item indexes.
                    chanIndex = new int[excludeArray.Length + 1];
                }
                // The item indexes fill the leading slots in their given order.
                for (int i = 0; i < excludeArray.Length; i++)
                {
                    chanIndex[i] = excludeArray[i];
                }
            }
            // A string body is copied into the trailing slots. A Simple field given a string has
            // no body, so it falls to the else branch and Convert.ToInt32 parses the text.
            if (value is string && body != null)
            {
                // The copy starts at Length minus body length, which is exactly where the item
                // indexes end.
                Array.ConstrainedCopy(body, 0, chanIndex, chanIndex.Length - body.Length, body.Length);
            }
            else
            {
                // Convert.ToInt32 throws for a value it cannot convert, for example a non-numeric
                // string on a Simple field.
                chanIndex[chanIndex.Length - 1] = Convert.ToInt32(value);
            }

            // The caller receives item indexes followed by the value or the string body.
            return chanIndex;
        }
        #endregion
    }
}
