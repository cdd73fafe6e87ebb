using UnityEngine;

/// <summary>
/// Loads scenes by their runtime names, additively or in place of the loaded level. One async load
/// runs at a time: while it does, CanBeginAsyncLoad is false and every TryLoad call refuses.
/// </summary>
public class AsyncLoadManager : MonoBehaviour
{
	/// <summary>
	/// An additive async load; it holds before activating its scene until AllowLoadCompletion is set.
	/// </summary>
	public interface IAsyncLoadOperation
	{
		bool IsFinished { get; }
		bool AllowLoadCompletion { set; }
	}

	private class LoadOperation : IAsyncLoadOperation
	{
		public AsyncOperation Operation;

		public bool IsFinished
		{
			get { return Operation.isDone; }
		}

		public bool AllowLoadCompletion
		{
			set { Operation.allowSceneActivation = value; }
		}
	}

	private AsyncOperation Current;

	/// <summary>
	/// Loaded in place of the old level before a level change, so the old level is gone while the new
	/// one streams.
	/// </summary>
	public string EmptySceneRuntimePath { get; set; }

	public bool CanBeginAsyncLoad
	{
		get { return Current == null || Current.isDone; }
	}

	/// <summary>
	/// Changes level: the empty scene first, if set, then the scene, which activates once loaded.
	/// Returns null when another async load runs.
	/// </summary>
	public IAsyncLoadOperation TryLoadSceneAsync(string scene)
	{
		if (!CanBeginAsyncLoad)
		{
			return null;
		}
		if (!string.IsNullOrEmpty(EmptySceneRuntimePath))
		{
			Application.LoadLevel(EmptySceneRuntimePath);
		}
		Current = Application.LoadLevelAsync(scene);
		return new LoadOperation { Operation = Current };
	}

	/// <summary>
	/// Returns false when an async load runs.
	/// </summary>
	public bool TryLoadSceneAdditive(string scene)
	{
		if (!CanBeginAsyncLoad)
		{
			return false;
		}
		Application.LoadLevelAdditive(scene);
		return true;
	}

	/// <summary>
	/// Returns null when another async load runs.
	/// </summary>
	public IAsyncLoadOperation TryLoadSceneAdditiveAsync(string scene)
	{
		if (!CanBeginAsyncLoad)
		{
			return null;
		}
		Current = Application.LoadLevelAdditiveAsync(scene);
		Current.allowSceneActivation = false;
		return new LoadOperation { Operation = Current };
	}
}
