/*
 * Gives a MonoBehaviour subclass one shared instance: Instance creates a persistent GameObject on
 * demand, and Awake registers the first component while destroying the GameObjects of later
 * duplicates.
 */
using UnityEngine;

namespace Saga
{
	public class SingletonBehaviour<TBehaviour>: MonoBehaviour where TBehaviour: SingletonBehaviour<TBehaviour>
	{
		private static TBehaviour _Instance;
		
		public static TBehaviour Instance
		{
			get {
				if( _Instance == null ) {
					CreateInstance();
				}
				
				return _Instance;
			}
		}
		
		private static void CreateInstance()
		{
			var gameObject = new GameObject();
			var type = typeof(TBehaviour);
			gameObject.name = type.Name;
			// AddComponent runs Awake, which stores the new component in _Instance.
			gameObject.AddComponent<TBehaviour>();
			
			GameObject.DontDestroyOnLoad( gameObject );
		}
		
		protected virtual void Awake()
		{
			if( _Instance != null && _Instance != this ) {
				GameObject.Destroy (gameObject);
				return;
			}
			
			_Instance = this as TBehaviour;
		}
	}
}
