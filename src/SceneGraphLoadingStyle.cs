/// <summary>
/// Chooses asynchronous preloading of all, asynchronous preloading of the first, or direct loading.
/// </summary>
public enum SceneGraphLoadingStyle {
	AsyncPreloadAll,
	AsyncPreloadFirst,
	Direct
}
