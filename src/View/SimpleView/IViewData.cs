using System;
using System.Collections.Generic;

namespace WpfApp.View.SimpleView
{
    public enum EViewType
    {
        Ipt,
        Out,
        NotInAndOut,
        CustType1,
        Mixer,
        MatrixMixer,
        AfcAesAns,
        AmAncDucker,
        /// <summary>
        /// None is pinned to 0xFF, apart from the other members, which run 0 to 7 in declaration
        /// order.
        /// </summary>
        None = 0xFF
    }
    /// <summary>
    /// View data that can be cloned, pasted from another instance and reset. Callers check CanPaste
    /// before Paste, because implementations cast the argument and may not handle a null result.
    /// </summary>
    public interface IViewData:ICloneable
    {
        bool CanPaste(IViewData viewData);
        void Paste(IViewData viewData);
        void Reset(EViewType inOrOut);
    }

    public interface IPasteable
    {
        List<IViewData> CopyViewDataList { get; }
        Boolean CanPaste(List<IViewData> clipboardDataList);
        void Paste(List<IViewData> clipboardDataList);
    }
}
