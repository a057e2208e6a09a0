/*
 * Wraps the ParticleSystem on the same GameObject, cached in Awake, in parameterless Play, Pause,
 * Stop and StopAndPlay methods that also act on its child particle systems.
 */
using UnityEngine;

namespace Saga {
    /// <summary>
    /// ParticleSystemコンポーネントに以下の設定をしておく
    /// playback speed = 1
    /// Stop Action = Callback
    /// エラー対策として playOnAwake = 0 と Looping = false
    /// </summary>
    public class ParticleSystemControllerForAnimator : MonoBehaviour {

        private ParticleSystem ps;

        private void Awake()
        {
            ps = GetComponent<ParticleSystem>();
        }

        public void Pause()
        {
            ps.Pause(true);
        }

        public void StopAndPlay()
        {
            Stop();
            Play();
        }

        public void Play()
        {
            ps.Play(true);
        }

        public void Stop()
        {
            // Clearing, simulating zero seconds and then stopping resets the system, so
            // StopAndPlay restarts it from the beginning.
            ps.Clear(true);
            ps.Simulate(0.0f, true);
            ps.Stop(true);
        }
    }
}
