/*
 * Spreads per-channel compressor settings over four CompMode controls. Assigning CompressViewDatas
 * gives each control its channel index, the view's IP, its data entry and the current link
 * parameter. SetLink pushes only the link parameter again, and ChangeLanuage forwards the language
 * switch to every control. Both IP and LinkParameter are copied when the data is assigned, so they
 * should be set first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfApp.CustomControls;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// Compress.xaml 的交互逻辑
    /// </summary>
    public partial class CompressView : BaseView
    {
        List<CompMode> compModes;
        private List<CompressViewData> compressViewData;
        public HelpParamter.LinkParameter _LinkParameter;
        public CompressView()
        {
            InitializeComponent();
            // The list order fixes the channel mapping: comp1 is channel 0 and comp4 is channel 3.
            compModes = new List<CompMode>()
            {
               comp1,comp2,comp3,comp4
            };
        }
        public List<CompressViewData> CompressViewDatas
        {
            get
            {
                return compressViewData;
            }
            set
            {
                compressViewData = value;
                // Assigning null keeps the controls holding whatever data they were last given.
                if (compressViewData== null) return;
                // Entry i goes to control i, so the list is expected to hold at most four entries.
                for (int i = 0; i < compressViewData.Count; i++)
                {
                    compModes[i].IP = IP;
                    compModes[i].ChnIndex = i;
                    compModes[i].CompressViewData = compressViewData[i];
                    compModes[i].LinkParameter = LinkParameter;
                }
            }
        }
        /// <summary>
        /// Re-sends the link parameter after it changes without reassigning the data. It loops over
        /// the data count, so CompressViewDatas must already be assigned.
        /// </summary>
        public void SetLink()
        {
            for (int i = 0; i < compressViewData.Count; i++)
                compModes[i].LinkParameter = LinkParameter;
        }
        public HelpParamter.LinkParameter LinkParameter
        {
            get
            {
                return _LinkParameter;
            }
            set
            {
                _LinkParameter = value;
            }
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        public void ChangeLanuage()
        {
            for (int i = 0; i < compModes.Count; i++)
                compModes[i].ChangeLanuage();
        }
    }
}
