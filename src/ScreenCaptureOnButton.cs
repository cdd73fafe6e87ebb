/*
 * Takes a screenshot with the UI hidden. Clicked starts a coroutine that deactivates active
 * canvases without a DontHide component and adds the PictureLens prefab if none is in the scene.
 * It then waits for the end of the frame, starts the save, removes the lens and reactivates the
 * canvases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenCaptureOnButton : MonoBehaviour
{
    private GameObject canvas = null;
	
	public void Clicked()
	{
		StartCoroutine("TakeandSaveScreen");
	}
	
	IEnumerator TakeandSaveScreen()
	{
        // Only canvases that are active now are recorded, so the restore loop does not turn on
        // canvases that were already hidden.
        List<GameObject> Canvases = new List<GameObject>();
        
        foreach (Canvas c in UnityEngine.Object.FindObjectsOfType(typeof(Canvas)) as Canvas[])
        {
            if(c.gameObject.activeSelf)
            {
                Canvases.Add(c.gameObject);
            }
        }
        
        foreach (GameObject c in Canvases)
        {
            if(c.gameObject.GetComponent<DontHide>() == null)
            {
                c.SetActive(false);
            }
        }

        if (GameObject.Find("PictureLens") == null)
        {
            Object prefabAsset = Resources.Load("Prefabs/PictureLens");
            if (prefabAsset)
            {
                canvas = Object.Instantiate(prefabAsset) as GameObject;
            }
        }

        // Waiting for the end of the frame lets the hidden canvases and the lens show in the
        // rendered frame before the capture.
        yield return new WaitForEndOfFrame();
        StartCoroutine(ScreenshotManager.Save("spinball", "SPIIIIN", true));
        Object.Destroy(canvas);

        foreach (GameObject c in Canvases)
        {
            c.SetActive(true);
        }
	}
}
