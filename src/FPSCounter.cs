/*
 * Shows a frame rate, recounted about four times a second, on a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter: MonoBehaviour
{

  	public Text text;    // Assign a UI Text element
  
  	private float frameCount = 0;
  	private float dt = 0.0f;
  	private float fps = 0.0f;
  	private int ofps;
  	private float updateRate = 4.0f;  // 4 updates per sec.
	
    void Update()
    {
        ++frameCount;
        dt += Time.deltaTime;
        // With updateRate 4 the rate is recounted once more than 0.25 s has built up: 16 frames in
        // 0.26 s gives 61.5, shown as 61.
        if (dt > 1.0f/updateRate)
        {
            fps = frameCount / dt ;
            frameCount = 0;
            // Subtracting keeps the 0.01 s left over for the next window.
            dt -= 1.0f/updateRate;
        }
        if(ofps != (int)fps)
        {
            ofps = (int)fps;
        }
        text.text = "FPS :" + ofps.ToString();
    }
}
