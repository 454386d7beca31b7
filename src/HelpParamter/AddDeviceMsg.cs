/*
 * Carries a connection type and a map of device IP addresses to names, both set at once by init.
 */
using System.Collections.Generic;
using System.Net;

namespace WpfApp.HelpParamter
{
    public class AddDeviceMsg
    {
        //网络连接方式
        public ParamteEnum.ConnectFormat ConnectFormat;
        //<IP，name>
        public Dictionary<IPAddress, string> CheckList;

        public void init(ParamteEnum.ConnectFormat _connectFormat, Dictionary<IPAddress, string> _checkList)
        {
            ConnectFormat = _connectFormat;
            CheckList = _checkList;
        }
    }
}
