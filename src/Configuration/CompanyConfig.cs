/*
 * Shapes the company configuration for XML serialization: a named config holds a list of
 * per-language entries, and each entry stores its language code, software name, company name and
 * web sites as XML attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WpfApp.Configuration
{
    /// <summary>
    /// 公司配置
    /// </summary>
    public class CompanyConfig
    {
        /// <summary>
        /// Keeps CompanyInfos non-null on a new instance.
        /// </summary>
        public CompanyConfig()
        {
            CompanyInfos = new List<CompanyInfo>();
        }
        public string Name { get; set; }
        public List<CompanyInfo> CompanyInfos { get; set; }
    }
    /// <summary>
    /// 公司信息
    /// </summary>
    public class CompanyInfo
    {
        [XmlAttribute]
        public string LanguageCode { get; set; }
        [XmlAttribute]
        public string SoftwareName { get; set; }
        [XmlAttribute]
        public string CompanyName { get; set; }
        [XmlAttribute]
        public string WebSites { get; set; }
    }
}
