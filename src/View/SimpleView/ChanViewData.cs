/*
 * Holds one channel's view data and provides the copy-and-reset behaviour shared by every channel
 * panel. Subclasses supply CanPaste, Paste and Clone. Reset fetches the stored backup for this
 * channel and view type and pushes it through the subclass's Paste.
 */
using System;
using Tiger.bas.NetData;
using WpfApp.Service;

namespace WpfApp.View.SimpleView
{
    public class ChanViewData<T> : IViewData, ICloneable where T : class, IViewData, new()
    {
        /// <summary>
        /// -1 until a channel is assigned; Reset uses it to look up the backup.
        /// </summary>
        public int ChanNumber { get; set; } = -1;
        public NotifyValue<string> ChannelName = new NotifyValue<string>();

        public virtual bool CanPaste(IViewData viewData)
        {
            return false;
        }

        public virtual void Paste(IViewData viewData)
        {
        }

        public void Reset(EViewType inOrOrt)
        {
            // What gets restored depends entirely on the subclass's Paste; with the base no-op
            // Paste, Reset changes nothing.
            Paste(ViewDataService.GetBackUpViewData<T>(ChanNumber, inOrOrt));
        }

        public virtual object Clone()
        {
            return new ViewData<T>();
        }


        /// <summary>
        /// Returns an array of the same length filled with fresh default NotifyValue objects, so a
        /// later Paste has targets to write into; values are not copied here.
        /// </summary>
        protected NotifyValue<T1>[] InitCloneData<T1>(NotifyValue<T1>[] valueS)
        {
            int count = valueS.Length;
            NotifyValue<T1>[] retValue = new NotifyValue<T1>[count];
            for (int i = 0; i < count; i++)
            {
                retValue[i] = new NotifyValue<T1>();
            }

            return retValue;
        }

        /// <summary>
        /// The 2D form works the same way: a 3x4 source gives 12 fresh entries in a 3x4 array.
        /// </summary>
        protected NotifyValue<T1>[,] InitCloneData<T1>(NotifyValue<T1>[,] valueS)
        {
            int row = valueS.GetLength(0);
            int column = valueS.GetLength(1);
            NotifyValue<T1>[,] retValue = new NotifyValue<T1>[row, column];
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < column; j++)
                {
                    retValue[i, j] = new NotifyValue<T1>();
                }
            }

            return retValue;
        }
    }
}
