/*
 * Declares clipboard contracts. IViewData clones, checks, pastes and resets a single item.
 * IPasteable exposes copyable items and pastes lists. IChanViewData copies and pastes directly.
 */
using System;
using System.Collections.Generic;
using NAudio;

namespace DSP.Models
{
    public interface IViewData : ICloneable
    {
        /// <summary>
        /// Lets a caller test compatibility before calling Paste.
        /// </summary>
        bool CanPaste(IViewData viewData);
        void Paste(IViewData viewData);
        void Reset();      
    }

    public interface IPasteable
    {
        List<IViewData> CopyViewDataList { get; }
        bool CanPaste(List<IViewData> clipboardDataList);
        void Paste(List<IViewData> clipboardDataList);
        
    }

    public interface IChanViewData
    {
        void Paste(IChanViewData viewData);
        IChanViewData Copy();
    }

}
