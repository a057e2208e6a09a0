/*
 * Tags a method with a packet type; Network.GetPacketHandler reflects over these tags to route
 * received messages.
 */
using System;

namespace Saga
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    class PacketDispatch : Attribute
    {
        public PacketDispatch(int _packet)
        {
            packet = _packet;
        }

        public int packet { get; private set; }
    }

}
