/*
 * Holds a random number for an animation along with a one-shot flag. Randomize picks an integer
 * from 0 to Max - 1 and raises the flag.
 */
using UnityEngine;

public class RandomizeAnimation : MonoBehaviour
{
    int Max;
    bool trigger;
    int number;
    public int SetMax
    {
        set
        {
            Max = value;
        }
    }

    public int getNumber
    {
        get
        {
            return number;
        }
    }

    public bool GetTrigger
    {
        get
        {
            // Reading returns true once after each Randomize, then resets the flag.
            bool value = false;
            if(trigger)
            {
                value = true;
                trigger = false;
            }

            return value;
        }
    }
    
	void Randomize () 
    {
        number = UnityEngine.Random.Range(0, Max);
        trigger = true;
	}
}
