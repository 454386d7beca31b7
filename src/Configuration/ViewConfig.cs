using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Tiger.bas.Helper;

namespace WpfApp.Configuration
{
    public class ViewConfig
    {
        static ViewConfig()
        {
            // Assigned before the try so that a read which throws still leaves an empty config
            // rather than null.
            SViewConfig = new SimpleViewConfig();
            try
            {
                if (File.Exists(ViewConfigFileName))
                    SViewConfig = ConfigFile.ReadConfig<SimpleViewConfig>(ViewConfigFileName);
                else
                    SViewConfig = new SimpleViewConfig();
            }
            catch (Exception e)
            {
                // Errors are only printed, and the defaults are kept.
                Console.WriteLine(e.Message);
            }
        }

        public static String ViewConfigFileName
        {
            get
            {
                // Resolved against the application base directory, not the current working
                // directory.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    @"Config\Tiger.view.xml");
            }
        }
        
        public static SimpleViewConfig SViewConfig;
    }


    public class SimpleViewConfig
    {
        public SimpleViewConfig()
        {
            VInfos = new List<MViewConfig>();
        }

        public List<MViewConfig> VInfos { get; set; }
    }

    public class MViewConfig
    {
        [XmlAttribute]
        public String DelayViewInfo { get; set; }


        [XmlAttribute]
        public String MainViewInfo { get; set; }
        
    }
}
