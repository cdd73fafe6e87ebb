/// <summary>
/// One request for a playlist, live until DestroyHandle; the live handle of highest Priority
/// picks what plays.
/// </summary>
public class PlaylistHandle
{
	MasterAudioSoundtrackManager manager;

	public SoundtrackObject Playlist { get; set; }

	public float Priority { get; set; }

	internal PlaylistHandle(MasterAudioSoundtrackManager manager)
	{
		this.manager = manager;
	}

	public void DestroyHandle()
	{
		manager.RemoveHandle(this);
	}
}
