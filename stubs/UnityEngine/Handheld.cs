// Stand-in of the Unity engine: the device, only what the game's code uses. There is no screen to
// play a movie on; the movie asked for is recorded.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full = 0
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit = 1
    }

    public static class Handheld
    {
        /// <summary>Not Unity's: the host reads here the path of the last movie the game played.</summary>
        public static string LastMoviePlayed { get; internal set; }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            LastMoviePlayed = path;
            return true;
        }
    }
}
