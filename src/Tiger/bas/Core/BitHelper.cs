/*
 * Two unrelated helpers: one sets or clears a single bit of an int, and the other sends one ICMP
 * echo with a 1000 ms timeout and reports whether it succeeded.
 */
using System.Net.NetworkInformation;

namespace Tiger.bas.Core
{
    public static class BitHelper
    {
        /// <summary>
        /// 置位或清除value的第bitIndex位
        /// </summary>
        public static int SetBitValue(int value, ushort bitIndex, bool set)
        {
            // Setting bit 1 of 5 gives 7, and clearing bit 0 of 5 gives 4. C# masks shift counts
            // to 0–31, so index 32 acts as 0.
            return set ? value | (1 << bitIndex) : value & ~(1 << bitIndex);
        }
    }

    public static class IPAddressHelper
    {
        /// <summary>
        /// ICMP ping，目标可达返回true
        /// </summary>
        public static bool Ping(string ip)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(ip, 1000).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
        }
    }
}
