namespace Saga
{
	/// <summary>
	/// Plain (non-component) singleton: the first access to Instance builds the one T with its
	/// public parameterless constructor, and every later access returns that same object.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		/// <summary>
		/// The instance, or null while none has been made; reading it does not create one.
		/// </summary>
		protected internal static T instance = null;

		private static readonly object instanceLock = new object();

		public static T Instance
		{
			get
			{
				// Constructors may themselves touch other singletons, so the lock only guards the
				// check and the assignment of this type's instance.
				lock (instanceLock)
				{
					if (instance == null)
					{
						instance = new T();
					}
				}
				return instance;
			}
		}
	}
}
