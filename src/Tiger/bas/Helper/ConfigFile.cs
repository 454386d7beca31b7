/*
 * Reads and writes XML configuration files through XmlSerializer, with a typed helper that loads
 * the remembered-password table keyed by string.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Tiger.bas.Helper
{
    /// <summary>
    /// XML配置文件的读写
    /// </summary>
    public static class ConfigFile
    {
        public static T ReadConfig<T>(string path)
        {
            // FileMode.Open throws FileNotFoundException when the file does not exist.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
            }
        }

        public static void SaveConfig(object config, string path)
        {
            string dir = Path.GetDirectoryName(path);
            // GetDirectoryName gives an empty string for a bare file name, and then there is no
            // folder to create.
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // FileMode.Create truncates an existing file before writing.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // The serializer uses the object's runtime type, so the fields of a derived class
                // are written too.
                new XmlSerializer(config.GetType()).Serialize(fs, config);
            }
        }

        /// <summary>
        /// 读取记住密码的配置
        /// </summary>
        public static SerializableDictionary<string, List<LoginUserInfo>> ReadRemPwdConfig(string path)
        {
            return ReadConfig<SerializableDictionary<string, List<LoginUserInfo>>>(path);
        }
    }

    /// <summary>
    /// 记住密码的登录记录
    /// </summary>
    public class LoginUserInfo
    {
    }
}
