/*
 * Raises an event only when it has subscribers, passing EventArgs.Empty in place of null
 * arguments.
 */
using System;

namespace Tiger.bas.Manager
{
    public static class EventHelper
    {
        /// <summary>
        /// 触发事件(无订阅者时不做任何事)
        /// </summary>
        public static void RaiseNetEvent(EventHandler<EventArgs> evt, object sender, EventArgs e)
        {
            evt?.Invoke(sender, e ?? EventArgs.Empty);
        }
    }
}
