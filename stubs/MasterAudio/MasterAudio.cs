// Stand-in of Master Audio (Dark Tonic's audio manager): no sound is made; it keeps which sound
// groups play on which transform, from PlaySound3DAtTransform until StopSoundGroupOfTransform, and
// which playlist plays, from StartPlaylist until StopPlaylist.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    static readonly Dictionary<Transform, List<string>> s_Playing = new Dictionary<Transform, List<string>>();

    public static bool AppIsShuttingDown { get; set; }

    /// <summary>The name of the playlist playing; null while none plays.</summary>
    public static string PlaylistPlaying { get; private set; }

    public static void StartPlaylist(string playlistName)
    {
        PlaylistPlaying = playlistName;
    }

    public static void StopPlaylist()
    {
        PlaylistPlaying = null;
    }

    public static void PlaySound3DAtTransform(string sType, Transform sourceTrans)
    {
        List<string> groups;
        if (!s_Playing.TryGetValue(sourceTrans, out groups)) s_Playing[sourceTrans] = groups = new List<string>();
        groups.Add(sType);
    }

    public static void StopSoundGroupOfTransform(Transform trans, string sType)
    {
        List<string> groups;
        if (s_Playing.TryGetValue(trans, out groups)) groups.RemoveAll(g => g == sType);
    }

    /// <summary>The groups playing on the transform, one entry per play not yet stopped.</summary>
    public static IList<string> GroupsPlayingOn(Transform trans)
    {
        List<string> groups;
        return s_Playing.TryGetValue(trans, out groups) ? groups.AsReadOnly() : (IList<string>)new string[0];
    }
}
