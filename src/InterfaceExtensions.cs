using UnityEngine;

public static class InterfaceExtensions
{
	/// <summary>
	/// The interface of the first component on the object that is a source of T, else null.
	/// </summary>
	public static T GetGameInterface<T>(this GameObject g)
	{
		GameInterfaceSource<T> source = g.GetComponent<GameInterfaceSource<T>>();
		return source != null ? source.GameInterface : default(T);
	}

	public static T GetGameInterface<T>(this IUnifiedContainer<GameInterfaceSource<T>> c)
	{
		return c.Result != null ? c.Result.GameInterface : default(T);
	}

	/// <summary>
	/// Like GetGameInterface, looking on the object and then up through its parents.
	/// </summary>
	public static T GetGameInterfaceInParents<T>(this GameObject g)
	{
		GameInterfaceSource<T> source = g.GetComponentInParent<GameInterfaceSource<T>>();
		return source != null ? source.GameInterface : default(T);
	}
}
