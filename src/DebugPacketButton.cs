/*
 * A button component that, on click, sends a bare packet of its configured type to the game
 * server. While waiting, it shows the loading screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class DebugPacketButton : MonoBehaviour
    {
        [SerializeField]
        private int packetType;

        public void OnClick()
        {
            StartCoroutine(DebugPacketInternal());
        }

        private IEnumerator DebugPacketInternal()
        {
            // Type 0 is treated as unset: the coroutine ends before showing loading or sending
            // anything.
            if (packetType == 0) { yield break; }
            LoadingManager loading = LoadingManager.Instance;
            loading.ShowLoading(1f);
            SimpleDebugPacketRequest pk = new SimpleDebugPacketRequest(this.packetType, Network.Instance.GameServer);
            pk.Send();
            // The coroutine pauses here on the request object and only hides the loading screen
            // once it resumes.
            yield return pk;
            loading.HideLoading();
        }

        private class SimpleDebugPacketRequest : RoundTripPacketRequest
        {
            public SimpleDebugPacketRequest(int pacektType, ISession session)
            {
                // The message carries only the type: its body is null.
                IMessage message = PacketMessage.Create(pacektType, null, 30);
                this.Initialize(message, session);
            }

            protected override PacketResult OnRecived(IMessage message)
            {
                // Any reply counts as success; its contents are not read.
                return PacketResult.SUCCESS;
            }
        }
    }
}
