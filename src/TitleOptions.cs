/*
 * Toggles an options menu's animator bool on each click; opening one menu closes its paired
 * OtherOption if that one is open.
 */
using UnityEngine;

public class TitleOptions : MonoBehaviour
{
	private bool open = false;
	
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector OptionsMenu;
	
	public TitleOptions OtherOption;
	
	public void Clicked()
	{
		open = !open;
		OptionsMenu.ApplyBool(open);
		if(open && OtherOption != null && OtherOption.Opened)
		{
			OtherOption.Clicked();	
		}
	}
	
	public bool Opened
	{
		get{ return open; }
	}
}
