/*
 * Mirrors the combo's TotalPoints into a zero-padded counter text and plays a sound whenever the
 * count drops.
 */
using UnityEngine; 
using UnityEngine.UI; 
public class ChargeCounter : MonoBehaviour
{  
	public  Text  Charge;  
	private int ChargeCount;
	private int prevChargeCount;
	public AudioObject sound;
	
	void Update () 
	{  
		// Updates only when the total changes and a Text is assigned.
		if (ChargeCount != Singleton<GameController>.Instance.ComboController.CurrentResult.TotalPoints &&  Charge != null) 
		{
			
			ChargeCount = Singleton<GameController>.Instance.ComboController.CurrentResult.TotalPoints;
			
			// Pads to three digits: 7 becomes "007", 42 becomes "042", and 123 or more is shown as
			// it is.
			if(ChargeCount < 10)
			{

				Charge.text = "00" + ChargeCount.ToString();
			
			}
			else if(ChargeCount < 100)
			{
				Charge.text = "0" + ChargeCount.ToString();

			}
			else
			{

				Charge.text = ChargeCount.ToString();
			
			}                 

			
			// The sound plays only on a decrease, for example 15 falling to 0.
			if( ChargeCount < prevChargeCount)
			{

				sound.Play( transform );
		        
		        
		    }
			
			prevChargeCount = ChargeCount;
		}  
	} 
}
