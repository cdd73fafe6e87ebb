/*
 * Plays a streamed video full screen in landscape with screen sleep disabled, then puts back
 * portrait and the system sleep timeout.
 */
using UnityEngine;
using System.Collections;

public class ClickPlayVideo : MonoBehaviour {

	private string url = "http://player.vimeo.com/external/89455604.m3u8?p=high,standard,mobile&s=VIDEO_SIGNATURE_PLACEHOLDER";

	public void Click(){
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		// The coroutine puts back orientation and sleep at the end of a frame.
		this.RescheduleCoroutine("WaitForVideo");
	}

	private IEnumerator WaitForVideo(){
		yield return new WaitForEndOfFrame();
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Screen.orientation = ScreenOrientation.Portrait;
	}
}
