/*
 * A channel-less variant of the view-data base. Reset asks ViewDataService for the backup by type
 * alone and pastes it.
 */
using System;
using Tiger.bas.NetData;
using WpfApp.Service;

namespace WpfApp.View.SimpleView
{
    public class ViewData<T> : IViewData, ICloneable where T : class, IViewData, new()
    {
        public virtual object Clone()
        {
            return new ViewData<T>();
        }

        /// <summary>
        /// Returns the same number of fresh default NotifyValue entries for Paste to fill; no
        /// values are copied.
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

        public virtual bool CanPaste(IViewData viewData)
        {
            return false;
        }

        public virtual void Paste(IViewData viewData)
        {
        }

        /// <summary>
        /// The inOrOut argument does not affect which backup is fetched.
        /// </summary>
        public void Reset(EViewType inOrOut)
        {
            // The effect depends on the subclass's Paste; with the base no-op, nothing changes.
            Paste(ViewDataService.GetBackUpViewData<T>());
        }
    }
}
