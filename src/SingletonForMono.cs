/*
 * Lazy MonoBehaviour singleton: Instance returns an existing T in the scene, or else creates a
 * GameObject named "T(Singleton)" kept across scene loads. After OnApplicationQuit it returns
 * null, so no object is created during shutdown.
 */
using UnityEngine; 

public class SingletonForMono<T> : MonoBehaviour where T : SingletonForMono<T>
{ 
	private static T _instance;
	/// <summary>
	/// Static per closed type T, so each subclass has its own flag and instance.
	/// </summary>
	private static bool applicationQuit = false;

	public static T Instance
	{
		get
		{
			if(applicationQuit)
			{
				_instance = null;
				return _instance;
			}

			if (_instance == null) 
			{
				_instance = FindObjectOfType (typeof(T)) as T;

				if (_instance == null) 
				{ 
					var singleton_name = typeof(T).ToString () + "(Singleton)";

					_instance = new GameObject (singleton_name).AddComponent<T> (); 

					DontDestroyOnLoad (_instance); 
				} 
			} 

			return _instance; 
		} 
	}

    void OnApplicationQuit()
    {
        applicationQuit = true;
    }

	/// <summary>
	/// Destroys this component's GameObject only while an instance is cached, then clears the cache
	/// so the next Instance call finds or creates a new one.
	/// </summary>
	public virtual void Destroy()
	{
        if ( null != _instance)
        {
            DestroyImmediate(gameObject);
            _instance = null;
        }
	}
}
