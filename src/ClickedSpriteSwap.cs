/*
 * Makes a button a mute toggle for music or for sound, stored in PlayerPrefs under MusicMute or
 * SoundMute as 1 or 0. The music flag chooses which setting this button controls. Awake loads both
 * settings, Start shows Clicked when the chosen one is muted, and OnClicked flips it and swaps the
 * image and the pressed sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickedSpriteSwap : MonoBehaviour 
{
	public Sprite Clicked;
	public Sprite Unclicked;
    public Sprite ClickedOver;
    public Sprite UnclickedOver;
	public Image ButtonImage;
    public Button button;
	/// <summary>
	/// True makes this button control music; false makes it control sound.
	/// </summary>
	public bool music;
	private bool musicMute ;
	private bool soundMute;
	
	void Awake () 
	{
        // If a key is missing the flag stays false, so the default is unmuted.
        if(PlayerPrefs.HasKey("MusicMute")) 
        {
            musicMute = PlayerPrefs.GetInt("MusicMute") == 1;
        }
        
        if(PlayerPrefs.HasKey("SoundMute")) 
        {
		    soundMute = PlayerPrefs.GetInt("SoundMute") == 1;
        }
	}
	void Start()
	{
	    if(ButtonImage != null)
	    {
	        // Muted shows the Clicked sprite and unmuted shows Unclicked.
	        if(music ? musicMute : soundMute )
	        {
			    ButtonImage.sprite = Clicked;
	        }
		    else
		    {
			    ButtonImage.sprite = Unclicked;
		    }
		}
		else
		{
		    Debug.Log("ERROR: missing element assignment");
		}
	}
	
	public void OnClicked()
	{
	    if(ButtonImage != null)
	    {
		    // Branches on the state before the toggle: a muted button becomes unmuted and shows
		    // Unclicked.
		    if(music ? musicMute : soundMute)
		    {
                if(music)
                {
                    MusicClick();
                }
                else
                {
                    SoundClick();
                }
			    ButtonImage.sprite = Unclicked;
                if(UnclickedOver != null && button != null)
                {
                    // SpriteState is a struct, so it is copied, changed, and assigned back to the
                    // button.
                    SpriteState spriteState = button.spriteState;
                    spriteState.pressedSprite = UnclickedOver;
                    button.spriteState = spriteState;
                }
		    }
		    else
		    {
                if(music)
                {
                    MusicClick();
                }
                else
                {
                    SoundClick();
                }
			    ButtonImage.sprite = Clicked;
                if(ClickedOver != null && button != null)
                {
                    SpriteState spriteState = button.spriteState;
                    spriteState.pressedSprite = ClickedOver;
                    button.spriteState = spriteState;
                }
		    }
		}
		else
		{
		    Debug.Log("ERROR: missing element assignment");
		}
	}
	
	/// <summary>
	/// Flips the music setting and saves it; the sprite is updated only by OnClicked.
	/// </summary>
	public void MusicClick()
	{
		musicMute = !musicMute;
		if(musicMute)
		{
			PlayerPrefs.SetInt("MusicMute",1);
		}
		else
		{
			PlayerPrefs.SetInt("MusicMute",0);
		}
	}
	
	public void SoundClick()
	{
		soundMute = !soundMute;
		if(soundMute)
		{
			PlayerPrefs.SetInt("SoundMute",1);
		}
		else
		{
			PlayerPrefs.SetInt("SoundMute",0);
		}
	}
}
