/*
 * Times a pooled effect object and hands it back to EffectManager when its lifetime runs out or
 * when the object is disabled. init works out the lifetime from child particle systems if none is
 * set and starts a countdown. Update lowers that countdown each frame unless the effect is paused
 * or lifetime handling is off. Release uses isFinish so each activation goes back to the pool only
 * once.
 */
using UnityEngine;

namespace Saga
{
	public class EffectCore : MonoBehaviour
	{
		/// <summary>
		/// Zero means init derives the lifetime from the child particle systems. Once derived, the
		/// value is kept, so later init calls on a reused instance reuse it.
		/// </summary>
		public float lifetime = 0;
		private float releaseTime;
		[SerializeField]
		public bool isLifetimeDesable;

		private bool isPause = false;

		[HideInInspector]
		public bool isFinish = false;

		private ParticleSystem[] particleSystems = null;
		private Animator[] animators = null;

		public float ReleaseTime
		{
			get { return releaseTime; }
		}

		public string PrefabPath
		{
			get;
			set;
		}

		public void init()
		{
			this.isFinish = false;
			// Child components are looked up once and cached, so reused instances do not search
			// again.
			if(particleSystems == null){ particleSystems = GetComponentsInChildren<ParticleSystem>(); }
			if(animators == null) { animators = GetComponentsInChildren<Animator>(); }
			if(lifetime == 0)
			{
				for(int i = 0;i < particleSystems.Length;i++)
				{
					// Example: systems with delay 0.5 plus duration 2 and delay 0 plus duration
					// 1.8 give a lifetime of 2.5.
					lifetime = Mathf.Max(lifetime, particleSystems[i].startDelay + particleSystems[i].duration);
				}
			}
			releaseTime = lifetime;
		}

		public void OnDisable()
		{
			if(!this.isLifetimeDesable)
			{
				Release();
			}
		}

		public void Release()
		{
			// init clears isFinish when the pool hands the object out again.
			if(isFinish){ return;}
			isFinish = true;
			Singleton<EffectManager>.Instance.Release(gameObject);
		}

		#region mono
		void Update()
		{
			if (isPause || isLifetimeDesable)
				return ;

			releaseTime -= Time.deltaTime;
			if(releaseTime < 0)
			{
				Release();
			}
		}
		#endregion

		// 一時停止
		public void OnPause()
		{
			// 再生中のエフェクトを停止
			for(int i = 0;i < particleSystems.Length;i++)
				if(particleSystems[i].isPaused) break;
				else particleSystems[i].Pause(true);
			// 再生中のアニメーションを停止
			for(int i = 0;i < animators.Length;i++)
				if(animators[i].speed == 0) break;
				else animators[i].speed = 0;
			// フラグOn
			isPause = true;
		}


		// 一時停止解除
		public void OnResume()
		{
			// 一時停止中のエフェクトを再開
			for(int i = 0;i < particleSystems.Length;i++)
				if(particleSystems[i].isPlaying) break;
				else particleSystems[i].Play(true);
			// 一時停止中のアニメーションを再開
			for(int i = 0;i < animators.Length;i++)
				if(animators[i].speed == 1) break;
				else animators[i].speed = 1;
			// フラグOff
			isPause = false;
		}
	}
}
