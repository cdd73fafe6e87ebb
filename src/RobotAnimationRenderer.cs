/*
 * Starts the default animation at a time offset and, when a RandomizeAnimation is set, fires the
 * trigger of a randomly chosen entry in Anims.
 */
using UnityEngine;

public class RobotAnimationRenderer : MonoBehaviour {
    public AnimParameterSelector[] Anims;
    public float Offset;
    
    public RandomizeAnimation random;
    public Animator animator;
    
    public AnimStateHandle defaultAnimation;
    
    void Start () {
        if(random != null) {
            // Bounds the random pick to the number of Anims.
            random.SetMax = Anims.Length;
        }
        
        defaultAnimation.SetTimeInState(Offset);
    }
    
    void Update() {
        if(random != null) {
            // Get Random animation
            if (random.GetTrigger) {
                Anims[random.getNumber].ApplyTrigger();
            }
        }
    }
}
