/*
 * Holds process-wide settings that are loaded once, when the class is first used. It reads
 * remembered login entries, the system config and the company config from XML files under the
 * application's config folder, and falls back to defaults where a file is absent. The system
 * config is loaded before the company config is used, because CompanyInfo picks its entry by the
 * system language. Callers read the static members directly and call SaveSysConfig to write back
 * the system config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tiger.bas.Helper;


namespace WpfApp.Configuration
{
    class DeviceConfig
    {
        public static SysConfig SysConfig;
        public static SerializableDictionary<string, List<LoginUserInfo>> RememberPwd;
        static DeviceConfig()
        {
            // Starts empty, so RememberPwd stays a usable dictionary when the file is missing or
            // when reading it throws, because a read that throws never assigns.
            RememberPwd = new SerializableDictionary<string, List<LoginUserInfo>>();

            #region 记住密码
            try
            {
                if (File.Exists(DeviceConfig.RbrPwdFileName))
                {
                    DeviceConfig.RememberPwd = ConfigFile.ReadRemPwdConfig(DeviceConfig.RbrPwdFileName);
                }
            }
            catch (Exception ex)
            {
                // A failed read is only written to the console, and loading carries on with the
                // empty dictionary.
                Console.WriteLine(ex.Message);
            }
            #endregion
            #region Sys
            if (System.IO.File.Exists(DeviceConfig.SysConfigFileName))
            {
                SysConfig = ConfigFile.ReadConfig<SysConfig>(DeviceConfig.SysConfigFileName);
            }
            else
            {
                SysConfig = new SysConfig();
            }

            // Fills values the file may lack: the running assembly's version, and zh-CN as the
            // language.
            if (SysConfig.DevMainVersion == null)
            {
                SysConfig.DevMainVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            if (SysConfig.Language == null)
            {
                SysConfig.Language = "zh-CN";
            }
            #endregion

            #region 公司配置
            // Without a company file, a single built-in zh-CN entry is used, so CompanyInfo still
            // finds a match for the default language.
            if(File.Exists(Path.Combine(DeviceConfig.CompanyConfigDicFullPath, DeviceConfig.CompanyConfigFileName)))
            {
                CurrentCompanyConfig = ConfigFile.ReadConfig<CompanyConfig>(Path.Combine(DeviceConfig.CompanyConfigDicFullPath, DeviceConfig.CompanyConfigFileName));
            }
            else
            {
                CurrentCompanyConfig = new CompanyConfig();
                CurrentCompanyConfig.CompanyInfos = new List<CompanyInfo>();
                CompanyInfo companyInfo = new CompanyInfo();
                companyInfo.CompanyName = "Example Audio";
                companyInfo.SoftwareName = "Tiger";
                companyInfo.LanguageCode = "zh-CN";
                companyInfo.WebSites = "http://www.example-audio.example";
                CurrentCompanyConfig.Name = "Example Audio";
                CurrentCompanyConfig.CompanyInfos.Add(companyInfo);

            }
            #endregion

            HelpParamter.AddDeviceParameter.IsBright = SysConfig.IsBright;
        }
        /// <summary>
        /// Returns the entry whose LanguageCode equals the system language, otherwise the first
        /// entry, and null when the list is empty. For example, Language en-US with only a zh-CN
        /// entry yields the zh-CN entry.
        /// </summary>
        public static CompanyInfo CompanyInfo
        {
            get
            {
                return CurrentCompanyConfig.CompanyInfos.FirstOrDefault(c => c.LanguageCode == SysConfig.Language) ?? CurrentCompanyConfig.CompanyInfos.FirstOrDefault();
            }
        }
        /// <summary>
        /// Getter-only, so it can be assigned only in the static constructor; its contents remain
        /// mutable.
        /// </summary>
        public static CompanyConfig CurrentCompanyConfig { get; }

        public static string SysConfigFileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\Tiger.sys.xml"); }
        }
        public static string CompanyConfigFileName
        {
            get { return "Tiger.com.xml"; }
        }
        public static string CompanyConfigDicFullPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"); }
        }
        

        public static string RbrPwdFileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\Tiger.rbrpwd.xml"); }
        }
        /// <summary>
        /// Looks for a language-specific manual first, such as help_zh-CN.pdf for zh-CN, then for
        /// help.pdf; an empty string means neither file exists in the base directory.
        /// </summary>
        public static string HelpFilePath
        {
            get
            {
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help_" + SysConfig.Language + ".pdf");
                if (File.Exists(filePath))
                {
                    return filePath;
                }
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help.pdf");
                if (File.Exists(filePath))
                {
                    return filePath;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Writes back only SysConfig; remembered logins and company data are not saved here.
        /// </summary>
        public static void SaveSysConfig()
        {
            ConfigFile.SaveConfig(SysConfig, SysConfigFileName);
        }


    }
}
