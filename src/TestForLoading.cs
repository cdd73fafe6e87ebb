/*
 * Key A creates a loading handle if none is held; key B destroys the held handle and clears it, so
 * at most one handle exists at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestForLoading : MonoBehaviour
{
    private BooleanHandle Handle;

    private void Update()
    {
 
        if (Input.GetKeyDown(KeyCode.A))
        {
           if(Handle == null)
              Handle = LoadingInputManager.Instance.CreateLoadingHandle();
 
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            if(Handle != null)
            {
                Handle.DestroyHandle();
                Handle = null;
            }
        }
    }
}
