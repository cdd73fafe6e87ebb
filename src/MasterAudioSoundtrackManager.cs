using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Plays the playlist of the live handle of highest priority; among equal priorities the one
/// made first wins.
/// </summary>
public class MasterAudioSoundtrackManager : Singleton<MasterAudioSoundtrackManager>
{
	List<PlaylistHandle> handles = new List<PlaylistHandle>();
	SoundtrackObject playing;

	/// <summary>
	/// The playlist of the winning handle; null while no handle is live.
	/// </summary>
	public SoundtrackObject CurrentPlaylist
	{
		get { return handles.OrderByDescending(o => o.Priority).Select(o => o.Playlist).FirstOrDefault(); }
	}

	public PlaylistHandle CreatePlaylistHandle()
	{
		var handle = new PlaylistHandle(this);
		handles.Add(handle);
		return handle;
	}

	internal void RemoveHandle(PlaylistHandle handle)
	{
		handles.Remove(handle);
	}

	/// <summary>
	/// Starts the winning playlist through Master Audio when the winner changes; stops it while no
	/// handle is live.
	/// </summary>
	void Update()
	{
		SoundtrackObject winner = CurrentPlaylist;
		if (winner == playing)
			return;
		playing = winner;
		if (winner != null)
			MasterAudio.StartPlaylist(winner.name);
		else
			MasterAudio.StopPlaylist();
	}
}
