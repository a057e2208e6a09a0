/*
 * Pools effect instances per prefab path. Prefabs are registered into containers in several ways:
 * from Resources, either at once or one per Run call through LateLoad; from asset bundles through
 * ResourceManager; or from a prefab object keyed by its name. Get and GetNested take a free
 * instance from the container or instantiate a new one, then place it. The manager counts the
 * instances that are out, and at TOTAL_EFFECT_MAX it frees the exclusion effect with the least
 * time left. Release goes through EffectCore.PrefabPath back to the owning container, which
 * deactivates the object and marks its slot reusable.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Saga {

	public class EffectManager : Singleton<EffectManager>, IScheduler
	{
		/// <summary>
		/// Paths are matched by substring. Containers whose path contains one of these recycle
		/// their own instances at CONTAINER_EFFECT_MAX, and only they are candidates when the
		/// global count is reached.
		/// </summary>
		public static List<string> exclusionEffect = new List<string>() {
			"Additional/Effects/Battle/Common/Prefab/EF_Battle_0000",
			"Additional/Effects/Battle/Common/Prefab/EF_Battle_0001",
			"Additional/Effects/Battle/Common/Prefab/EF_Battle_0002",
		};

		const int CONTAINER_EFFECT_MAX = 5; //置き換え可能なプレハブ毎インスタンス最大量
		const int TOTAL_EFFECT_MAX = 20; //表示し続けるエフェクト最大量
		/// <summary>
		/// Instances handed out, not counting the damage text prefab. GetEffect raises it and
		/// Release lowers it.
		/// </summary>
		private int totalCount = 0;

		/// <summary>
		/// instances and isReleased are parallel lists: index n in both refers to the same object,
		/// and true means the slot is free for reuse.
		/// </summary>
		private class EffectContainer {
			public UnityEngine.Object prefab;
			public string prefabPath;
			public bool isExclusion;

			private List<GameObject> instances = new List<GameObject>();
			private List<bool> isReleased = new List<bool>();

			public EffectContainer(UnityEngine.Object _prefab, string _path) {
				this.prefab = _prefab;
				this.prefabPath = _path;

				for (var i = 0; i < exclusionEffect.Count; i++)
				{
					if (this.prefabPath.Contains(exclusionEffect[i]))
					{
						this.isExclusion = true;
						break;
					}
				}
			}

			public void Dispose() {
				// Destroys every instance and marks its slot released. The list entries remain,
				// and Get skips such slots because destroyed objects compare equal to null in
				// Unity.
				for(int i = this.instances.Count - 1; i >= 0; i--)
				{
					var inst = instances[i];
					this.isReleased[this.instances.IndexOf(inst)] = true;
					UnityEngine.Object.Destroy(inst);
				}
			}
			
			public int activeCount
			{
				get {
					// Counts the false entries, that is, the instances currently handed out.
					var release = this.isReleased.FindAll(a => a == false);
					return release.Count;
				}
			}

			public GameObject Get() {
				GameObject inst = null;
				EffectCore core = null;
				if(isReleased == null || instances == null)
				{
					return null;
				}
				// Loops until an instance is found. It first reuses the first free slot. Otherwise
				// a full exclusion container releases its soonest-ending live instance and tries
				// again, so that slot becomes free. Otherwise it instantiates a new one.
				while(inst == null) {
				if(isReleased.Contains(true)) {
						int n = isReleased.FindIndex( (bool a) => { var b = true; return a == b; } );
						isReleased[n] = false;
						inst = instances[n];
						// A destroyed object leaves its slot marked in use, and the loop moves on
						// to the next free slot.
						if (inst == null)
						{
							continue;
						}

						core = inst.GetComponent<EffectCore>();
					}
					else {
						// Example: an exclusion container with 5 instances all out releases the
						// one with the smallest ReleaseTime, and the next pass reuses that slot.
						if (isExclusion && (this.instances.Count >= CONTAINER_EFFECT_MAX)) {
							GameObject releaseTarget = this.GetNextReleaseInstance();
							if (releaseTarget != null)
							{
								// Released through the manager so that totalCount goes down as
								// well.
								Singleton<EffectManager>.Instance.Release(releaseTarget);
								continue;
							}
						}
						// With no prefab the loop exits and Get returns null.
						if(this.prefab == null) break;
					inst = (GameObject) UnityEngine.Object.Instantiate(this.prefab);
					isReleased.Add(false);
					instances.Add(inst);

					core = inst.GetComponent<EffectCore>();
					if(core != null) core.PrefabPath = prefabPath;
					}
				}
				// If the prefab has no EffectCore, null is returned even though the new instance
				// was already added to the lists.
				if (inst == null || core == null) {
					return null;
				}
				// Both positions are reset because a reused instance may still be parented from an
				// earlier GetNested call.
				inst.transform.position = Vector3.zero;
				inst.transform.localPosition = Vector3.zero;
				inst.SetActive(true);

				// Resets isFinish and the countdown, so a reused instance starts a fresh lifetime.
				core.init();

				return inst;
			}

			public void OnPause()
			{
				for (var i = 0; i < this.instances.Count; i++)
				{
					// Only instances that are out get paused; released ones are inactive.
					if (isReleased[i] == true) {
						continue;
					}
					GameObject inst = instances[i];
					if (inst != null)
					{
						EffectCore core = inst.GetComponent<EffectCore>();
						core.OnPause();
					}
				}
			}

			public void OnResume() {
				for (var i = 0; i < this.instances.Count; i++)
				{
					if (isReleased[i] == true)
					{
						continue;
					}
					GameObject inst = instances[i];
					if (inst != null)
					{
						EffectCore core = inst.GetComponent<EffectCore>();
						core.OnResume();
					}
				}
			}

			/// <summary>
			/// 位置解放予定のインスタンスを返す
			/// </summary>
			public GameObject GetNextReleaseInstance() {
				GameObject ret = null;
				// This is the starting bound, so an instance with a ReleaseTime of 99 or more is
				// never chosen.
				float retRelease = 99.0f;
				for (var i = 0; i < this.instances.Count; ++i)
				{
					//解放中なら対象外
					if (isReleased[i] == true) {
						continue;
					}

					var _instance = instances[i];
					if (_instance != null) {
						var _core = _instance.GetComponent<EffectCore>();
						if (_core != null && _core.ReleaseTime < retRelease) {
							retRelease = _core.ReleaseTime;
							ret = _instance;
						}
					}
				}
				return ret;
			}

			/// <summary>
			/// Returns false for an instance that is already free, so releasing it twice does not
			/// lower totalCount twice.
			/// </summary>
			public bool Release(GameObject _instance) {
				if (isReleased[instances.IndexOf(_instance)] == true) {
					return false;
				}
				if (!this.instances.Contains(_instance))
				{
					return false;
				}
				isReleased[instances.IndexOf(_instance)] = true;
				_instance.SetActive(false);
				return true;
			}
		}
		/// <summary>
		/// Keyed by Resources or asset bundle path, or by prefab name from PrefabToPath.
		/// </summary>
		private Dictionary<string, EffectContainer> effectContainers = new Dictionary<string, EffectContainer>();

		/// <summary>
		/// AddEffect collects paths here. Run moves them into loadPathesQue, which LateLoad drains
		/// one path per step.
		/// </summary>
		List<string> lateLoadPathes = new List<string>();
		private Queue<string> loadPathesQue = new Queue<string>();
		public EffectManager() { }

		/// <summary>
		/// Loads every pending path at once and clears the list, so Run has nothing left of them to
		/// queue.
		/// </summary>
		public void Initialize()
		{
			PreLoad();
			foreach(var path in lateLoadPathes){
				LoadPrefabByPath(path);
			}
			lateLoadPathes.Clear();
		}

		private string PrefabToPath(UnityEngine.Object _prefab)
		{
			return _prefab.name;
		}

		public void Dispose()
		{
			foreach(KeyValuePair<string,EffectContainer> i in this.effectContainers){
				if(i.Value == null){ continue;}
				i.Value.Dispose();
			}
			effectContainers.Clear();
		}

		/// <summary>
		/// Each call loads at most one queued prefab by advancing the enumerator. When the queue
		/// runs dry the enumerator is cleared, so the next AddEffect creates a new one.
		/// </summary>
		public void Run()
		{
			if( 0 == lateLoadPathes.Count && 0 == loadPathesQue.Count ){ return; }
			foreach(var path in this.lateLoadPathes)
			{
				loadPathesQue.Enqueue(path);
			}
			this.lateLoadPathes.Clear();
			var result = this.enumerator.MoveNext();
			if (result == true){ return ; }
			this.enumerator = null;
		}
		public void AddEffect(string _path)
		{
			this.lateLoadPathes.Add(_path);
			// Created lazily; Run needs an enumerator whenever paths are pending.
			if(this.enumerator == null) { this.enumerator = this.LateLoad(); }
		}
		public void AddEffect(string[] _pathes)
		{
			foreach(var p in _pathes){
				AddEffect(p);
			}
			if(this.enumerator == null) { this.enumerator = this.LateLoad(); }
		}
		public void AddEffect(UnityEngine.Object _prefab)
		{
			this.LoadPrefab(_prefab);
		}
		public void AddEffect(List<string> _pathes)
		{
			foreach(string path in _pathes) {
				this.AddEffect(path);
			}
		}

		public bool IsLoaded(string _path)
		{
			if(_path == null){ return false;}
			return effectContainers.ContainsKey(_path);
		}

		public GameObject Get(string _path)
		{
			// GetEffect ignores the result of the validate delegate.
			return this.GetEffect(_path, (GameObject eft) => {
					return true;
				}, (GameObject eft) => {
					return eft;
				});
		}
		public GameObject Get(UnityEngine.Object _prefab)
		{
			return this.Get(PrefabToPath(_prefab));
		}

		public GameObject GetNested(string _path, Transform _parent, Vector3 _localPosition)
		{
			return this.GetEffect(_path, (GameObject eft) => {
					return true;
				}, (GameObject eft) => {
					eft.transform.SetParent(_parent);
					eft.transform.localPosition = _localPosition;
					return eft;
				});
		}
		public GameObject GetNested(UnityEngine.Object _prefab, Transform _parent, Vector3 _localPosition)
		{
			return this.GetNested(PrefabToPath(_prefab), _parent, _localPosition);
		}

		delegate bool GetValidate(GameObject eft);
		delegate GameObject GetCallback(GameObject eft);
		/// <summary>
		/// Shared by Get and GetNested: looks up the container, takes an instance, updates the
		/// global count, then lets the callback place the instance.
		/// </summary>
		private GameObject GetEffect(string _path, GetValidate _validateFunc, GetCallback _cb)
		{
			if (!IsLoaded(_path))
			{
				return null;
			}

			EffectContainer container = this.effectContainers[_path];
			if (container == null) {
				return null;
			}

			GameObject returnInst = container.Get();
			if(returnInst != null)
			{
				_validateFunc(returnInst);

				// The localized damage text prefab is left out of the count here and in Release,
				// which keeps the two in step.
				if(_path.CompareTo(I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Prefab/damage_text")) != 0)
				{
						
					this.totalCount++;
					// Example: the 20th counted Get calls ExclusionOldEffect, which releases one
					// exclusion effect and brings the count back to 19. If none is out, nothing is
					// released and later Gets try again.
					if (this.totalCount >= TOTAL_EFFECT_MAX)
					{
						this.ExclusionOldEffect();
					}
				}

				return _cb (returnInst);
			}
			return null;
		}
		
		/// <summary>
		/// 除外対象の古いエフェクトを削除する
		/// </summary>
		private void ExclusionOldEffect() {
			var _allContainer = new List<EffectContainer>(this.effectContainers.Values);
			var _targetContainer = new List<EffectContainer>();
			var _targetCore = new List<EffectCore>();
			for (var i = 0; i < exclusionEffect.Count; i++)
			{
				_targetContainer.AddRange(_allContainer.FindAll(x => { return x.prefabPath.Contains(exclusionEffect[i]); }));
			}
			
			// Takes the soonest-ending candidate from each exclusion container; the sort then
			// picks the one with the smallest ReleaseTime overall.
			foreach (var _container in _targetContainer) {
				var _instance = _container.GetNextReleaseInstance();
				if (_instance != null) {
					_targetCore.Add(_instance.GetComponent<EffectCore>());
				}
			}
			if (_targetCore.Count > 0) {
				//開放予定時間順にソート、一番古いエフェクトを削除
				_targetCore.Sort((a, b) => {
					if (a.ReleaseTime > b.ReleaseTime) { return 1; }
					else if (a.ReleaseTime < b.ReleaseTime) { return -1; }
					return 0;
				});
				this.Release(_targetCore[0].gameObject);
			}
		}

		public void LoadAssetBundle(string _path)
		{
			if(effectContainers.ContainsKey(_path)) {return;}
			Singleton<ResourceManager>.Instance.GetAssetBundle(_path, AssetType.COMMON, true
			, (UnityEngine.Object _asset) => {
				// Checked again because the load finishes later and the path may be registered by
				// then.
				if(effectContainers.ContainsKey(_path)) {return;}
				effectContainers[_path] = new EffectContainer(_asset, _path);
			} , false);
		}
		public void LoadAssetBundles(string[] _paths)
		{
			// Drops paths that are already registered and repeats within the array before one
			// batch request.
			var insidePath = new Dictionary<string, AssetType>();
			foreach(var _path in _paths){
				if(this.effectContainers.ContainsKey(_path) || insidePath.ContainsKey(_path)) {
					continue;
				}
				insidePath.Add(_path, AssetType.COMMON);
			}
			if(insidePath.Count > 0) {
				Singleton<ResourceManager>.Instance.GetAssetBundle(insidePath, true
					, (string[] _loadedPaths) => {
						foreach(var _path in _loadedPaths){
							if(this.effectContainers.ContainsKey(_path)){ continue; }
							var _asset = (GameObject)Singleton<ResourceManager>.Instance.Fetch(_path);
							effectContainers[_path] = new EffectContainer(_asset, _path);
						}
					} , false);
			}
		}
		/// <summary>
		/// Works like LoadAssetBundles but as a coroutine that yields each frame until the batch
		/// callback has run. If every path is already registered, it ends at once.
		/// </summary>
		public IEnumerator PreloadAssetBundles(string[] _paths)
		{
			var loadList = new Dictionary<string, AssetType>();
			foreach(var _path in _paths){
				if(this.effectContainers.ContainsKey(_path) || loadList.ContainsKey(_path)) {
					continue;
				}
				loadList.Add(_path, AssetType.COMMON);
			}
			if(loadList.Count > 0) {
				var loadFinished = false;
				Singleton<ResourceManager>.Instance.GetAssetBundle(loadList, true
					, (string[] _loadedPaths) => {
						foreach(var _path in _loadedPaths){
							if(this.effectContainers.ContainsKey(_path)){ continue; }
							var _asset = (GameObject)Singleton<ResourceManager>.Instance.Fetch(_path);
							effectContainers[_path] = new EffectContainer(_asset, _path);
						}
						loadFinished = true;
					} , false);
				while(loadFinished == false) {
					yield return null;
				}
			}
		}

		public bool Release(GameObject _instance)
		{
			var _core = _instance.GetComponent<EffectCore>();
			if (_core == null || _core.PrefabPath == null){ return false; }
			// The Dictionary indexer throws if PrefabPath is not a registered key.
			if(!effectContainers[_core.PrefabPath].Release(_instance)) { return false; }

			if(_core.PrefabPath.CompareTo(I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Prefab/damage_text")) != 0)
			{
				this.totalCount--;
			}
			return true;
		}

		public void OnPause()
		{
			foreach(var pair in this.effectContainers){
				pair.Value.OnPause();
			}
		}

		public void OnResume() {
			foreach (var pair in this.effectContainers) {
				pair.Value.OnResume();
			}
		}

		private void PreLoad()
		{
		}

		public IEnumerator enumerator = null;

		private IEnumerator LateLoad()
		{
			while(0 < loadPathesQue.Count) {
				LoadPrefabByPath(loadPathesQue.Dequeue());
				yield return null;
			}
		}
		/// <summary>
		/// Resources.Load returns null when nothing is at the path, and the path then stays
		/// unregistered.
		/// </summary>
		private bool LoadPrefabByPath(string _path)
		{
			if(IsLoaded(_path)) {return true;}
			var _prefab = Resources.Load(_path);
			if(_prefab == null){ return false;}
			effectContainers[_path] = new EffectContainer(_prefab, _path);
			return true;
		}
		private bool LoadPrefab(UnityEngine.Object _prefab)
		{
			if(_prefab == null){ return false;}
			// Keyed by the prefab's name, so a later Get with a prefab must pass an object with
			// the same name.
			var _path = PrefabToPath(_prefab);
			if(IsLoaded(_path)) {return true;}
			effectContainers[_path] = new EffectContainer(_prefab, _path);
			return true;
		}
	}
}
