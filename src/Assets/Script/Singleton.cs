/*
 * Finds the scene's one T with FindObjectOfType on the first Instance access and caches it,
 * logging an error if there is none. OnDestroy clears the cache so the next access searches again.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T mInstance;

	private void OnDestroy()
	{
		if( mInstance == this ) mInstance = null;
	}

	public static T Instance
	{
		get
		{
			if( mInstance == null) {
				mInstance = FindObjectOfType(typeof(T)) as T;
				if (mInstance == null) {
					Debug.LogError("An instance of " + typeof(T) +
						" is needed in the scene, but there is none.");
				
				}
			}
			return mInstance;
		}
	}
	
	/// <summary>
	/// Checks only the cache and never searches.
	/// </summary>
	public static bool IsAlive
	{
		get
		{
			if ( mInstance == null ) return false;

			return true;
		}
	}
}
