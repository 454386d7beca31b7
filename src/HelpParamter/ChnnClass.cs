/*
 * Bundles a device IP, a channel index, a bool state and an input/output direction, all set by the
 * constructor into public fields.
 */
namespace WpfApp.HelpParamter
{
  public class ChnnClass
    {
        public System.Net.IPAddress  IP;
        public int ChnnIndex;
        public bool Chnnstate;
        public GroupParameter.inOrout inOrout;

        public ChnnClass (System.Net.IPAddress _IP,int _Chnindex,bool _state, GroupParameter.inOrout _inOrout)
        {
            this.IP = _IP;
            this.ChnnIndex = _Chnindex;
            this.Chnnstate = _state;
            this.inOrout = _inOrout;
        }
    }
}
