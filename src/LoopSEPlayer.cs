/*
 * Plays the configured looping sound effect on this object from Start, and stops it through the
 * kept handle when the object is destroyed.
 */
using UnityEngine;

namespace Saga
{
    public class LoopSEPlayer : MonoBehaviour {

        public SoundPlayer.SE se;

        SoundPlayer.Handle handle;

    	void Start () {
            handle = SoundPlayer.Instance.PlayLoopSE(se, this.gameObject);
    	}

        void OnDestroy()
        {
            if (handle != null) {
                SoundPlayer.Instance.StopLoopSE(handle);
                handle = null;
            }
        }

    }
}
