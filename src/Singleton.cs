/*
 * Lazily resolves one MonoBehaviour of type T. The first Instance read searches loaded objects.
 * Failing that, it instantiates a prefab named by a PrefabLocation or NonDestructPrefabLocation
 * attribute, or else creates a new GameObject holding T. Later reads return the cached instance
 * under a lock.
 */
using System;
using UnityEngine;

public class PrefabLocation : Attribute {
	public readonly string Location;
	public PrefabLocation (string location) {
		Location = location;
	}
}

public class NonDestructPrefabLocation : Attribute {
	public readonly string Location;
	public NonDestructPrefabLocation (string location) {
		Location = location;
	}
}

public class Singleton<T> : MonoBehaviour where T : UnityEngine.MonoBehaviour {
	static private T _instance = null;
	static private object _lock = new object();
	
	static public T Instance {
		get {
			lock(_lock) {
				// Unity's overloaded null check also treats a destroyed instance as missing, so it
				// is resolved again.
				if (_instance == null) {
					_instance = (T)FindObjectOfType(typeof(T));
					// With duplicates, an error is logged and the found instance is returned
					// without being made persistent.
					if (FindObjectsOfType(typeof(T)).Length > 1) {
						Debug.LogError("[Singleton] Something went really wrong " 
						               + " - there should never be more than 1 singleton!" 
						               + " Reopenning the scene might fix it.");
						return _instance;
					}
					
					Type T_type = typeof(T);
					
					var prefabLocation = (PrefabLocation) System.Attribute.GetCustomAttribute(T_type, typeof(PrefabLocation));
					
					if (_instance == null) {
						
						Debug.Log ("[Singleton] Creating an instance of " + typeof(T) + "'");
						GameObject singleton = null;
						// Instances from PrefabLocation are not marked DontDestroyOnLoad, so they
						// go with the scene; NonDestructPrefabLocation ones persist.
						if (prefabLocation != null) {
							GameObject prefab = Resources.Load<GameObject>(prefabLocation.Location);
							if(prefab) {
								singleton = (GameObject) UnityEngine.Object.Instantiate(prefab);
								_instance = singleton.GetComponent<T> ();
							}
						} else {
							
							NonDestructPrefabLocation nonDestructPrefabLocation = (NonDestructPrefabLocation) System.Attribute.GetCustomAttribute(T_type, typeof(NonDestructPrefabLocation));
							
							if(nonDestructPrefabLocation != null) {
								GameObject prefab = Resources.Load<GameObject>(nonDestructPrefabLocation.Location);
								if(prefab) {
									singleton = (GameObject) UnityEngine.Object.Instantiate(prefab);
									DontDestroyOnLoad(singleton);
									_instance = singleton.GetComponent<T> ();
								}
							}
						}
						// Fallback when no prefab was instantiated: a bare object named after T,
						// kept across scene loads.
						if(singleton == null) {
							singleton = new GameObject("(singleton) "+ typeof(T).ToString()); 
							DontDestroyOnLoad(singleton);
							_instance = singleton.AddComponent<T>();
						}
						
						
					}
					else{   
						Debug.Log("[Singleton] Using instance already created: "+
						          _instance.gameObject.name);
						
						// A scene-placed instance is kept across loads unless T has
						// PrefabLocation.
						if (prefabLocation == null) {
							DontDestroyOnLoad(_instance.gameObject);
						}
						
					}
				}
				return _instance;
			}
		}
	}
	
	/// <summary>
	/// Returns the cached instance without searching or creating, so it can be null.
	/// </summary>
	static public T PreexistingInstance {
		get { return _instance;}
	}
}
