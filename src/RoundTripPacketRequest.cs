/*
 * Wraps one request and its reply as a coroutine yield instruction. Initialize gets a handler from
 * Network that is filtered to the request's packet type. Send registers that handler and sends the
 * packet over the session. Handle matches the reply by sequence ID, calls the subclass's
 * OnRecived, unregisters the handler and records the outcome. A coroutine yielding on the request
 * resumes once the step is Successful or Abort. DummySend pushes a locally built response through
 * the same Handle path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class DebugPacketRequest : RoundTripPacketRequest
    {
        public DebugPacketRequest(IMessage packet, ISession session)
        {
            Initialize(packet, session);
        }

        protected override PacketResult OnRecived(IMessage message)
        {
            return PacketResult.SUCCESS;
        }
    }

    public abstract class RoundTripPacketRequest : CustomYieldInstruction, IDisposable
    {
        private enum Step
        {
            Created,
            Initialized,
            Send,
            Failed,
            Abort,
            Successful,
        }

        private IMessage sendPacket;
        private ISession session;
        private SessionBase.EventHandler packetHandler;
        private Step step;

        public IMessage recivePacket { get; private set; }

        protected abstract PacketResult OnRecived(IMessage message);

        public RoundTripPacketRequest()
        {
        }

        public RoundTripPacketRequest(IMessage send, ISession session)
        {
            Initialize(send, session);
        }

        public void Initialize(IMessage send, ISession session)
        {
            this.sendPacket = send;
            this.session = session;

            // The handler passes Handle's result to Network's common consume step, so any result
            // other than SUCCESS or NO_ACITON can show an error dialog.
            packetHandler = Network.Instance.GetPacketHandler(GetType(), sendPacket.PacketType, Handle);
            step = Step.Initialized;
        }
            
        /// <summary>
        /// Send packet requset.
        /// </summary>
        public bool Send()
        {
            // After a request has been sent or answered by DummySend, later calls return false
            // without sending.
            if (step != Step.Initialized)
            {
                return false;
            }

            // Network.Update delivers queued replies only to registered handlers, so this must
            // precede the reply.
            Network.Instance.RegisterPacketHandler(packetHandler);
            session.Send(sendPacket);

            step = Step.Send;
            return true;
        }

        /// <summary>
        /// Forged dispatch of packet response.
        /// </summary>
        public bool DummySend(Dictionary<string, object> data)
        {
            if (step != Step.Initialized)
            {
                return false;
            }

            // Align sequence and packet type with the request
            if (data.ContainsKey("sequence"))
            {
                // This writes into the caller's dictionary so that Handle's sequence check passes
                // for the forged response.
                data["sequence"] = sendPacket.SequenceID;
            }
            else
            {
                data.Add("sequence", sendPacket.SequenceID);
            }
            
            if (data.ContainsKey("packet_type"))
            {
                data["packet_type"] = sendPacket.PacketType;
            }
            else
            {
                data.Add("packet_type", sendPacket.PacketType);
            }
            
            PacketMessage dummyResponse = PacketMessage.Deserialize(data);

            // Called directly, so Network's consume step and its error dialogs are skipped.
            Handle(dummyResponse);

            return true;
        }
        
        private PacketResult Handle(IMessage message)
        {
            PacketResult result = PacketResult.NONE;

            // A reply of the same packet type meant for another request (for example sequence 8
            // when this one sent 7) is ignored. Returning SUCCESS keeps Network from showing an
            // error for it.
            if (message.SequenceID != sendPacket.SequenceID)
            {
                return PacketResult.SUCCESS;
            }

            result = OnRecived(message);

            Network.Instance.UnregisterPacketHandler(packetHandler);

            recivePacket = message;
            if (result == PacketResult.SUCCESS)
            {
                step = Step.Successful;
            }
            else
            {
                step = Step.Failed;
            }
            return result;
        }
              
        #region CusomeYieldInstruction iterface implementation.

        public override bool keepWaiting
        {
            get
            {
                // Failed falls through to true, so a coroutine waiting on a failed request stays
                // suspended until Abort or Dispose.
                switch (step)
                {
                    case Step.Successful:
                    case Step.Abort:
                        return false;
                    default:
                        return true;
                }
            }
        }
        #endregion

        #region IDisposable interface implementation

        public void Abort()
        {
            if (keepWaiting)
            {
                step = Step.Abort;
            }
        }

        public void Dispose()
        {
            // Releases any waiting coroutine whatever the outcome so far.
            Network.Instance.UnregisterPacketHandler(packetHandler);
            step = Step.Successful;
        }
        #endregion
    }
}
