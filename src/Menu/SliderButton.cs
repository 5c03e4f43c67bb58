/*
 * Lets the player drag a volume handle along the line from mStartPoint to mEndPoint. The handle's
 * position is the stored 0 to 1 value. On click, a coroutine follows the mouse until release, then
 * saves the value and applies it to the matching audio sources.
 */
using UnityEngine;
using System.Collections;

public class SliderButton : MenuButton 
{
	public enum ButtonMode
	{
		Music = 0,
		Voice,
		FX
	};
	
	public ButtonMode mMode = ButtonMode.FX;
	
	/// <summary>
	/// The array is indexed by ButtonMode, so its order must follow the enum: Music, Voice, FX.
	/// </summary>
	public static string[] kConfigStrings = new string[]{"VolMusic","VolVoice","VolFX"};
	
	public static string GetConfigString(ButtonMode mode)
	{
		return kConfigStrings[(int)mode];
	}
	
	private float mValue = 0.5f;
	
	public Vector3 mStartPoint = Vector3.zero;
	
	public Vector3 mEndPoint = Vector3.zero;
	
	// Use this for initialization
	public override void  Startup ()
	{
		// Get the default position from the configuration...
		mValue = GameConfiguration.GetFloat(kConfigStrings[(int)mMode], 1.0f);
		
		// Set the position with the data from both points
		Vector3 directionVector = mEndPoint - mStartPoint;
		
		// A missing setting defaults to 1.0, which places the handle at mEndPoint.
		transform.position = mStartPoint + directionVector * mValue;
	}	
	
	public override void Execute()
	{
		StartCoroutine("UpdatePosition");
	}
	
	IEnumerator UpdatePosition()
	{
		//Calculate Mouse Limits once...
		float xScreenStart = MenuController.GetInstance().camera.WorldToScreenPoint(mStartPoint).x;
		float xScreenEnd   = MenuController.GetInstance().camera.WorldToScreenPoint(mEndPoint).x;
		
		Vector3 directionVector = mEndPoint - mStartPoint;

		// Only the mouse's screen x is used. With the start point at screen x 100 and the end at
		// 300, a mouse at 250 gives (250-100)/200 = 0.75, clamped to the range 0 to 1.
		float xDistanceInv = 1.0f/(xScreenEnd - xScreenStart);
		
		while(!InputManager.IsLeftButtonReleased(0))
		{
			mValue = Mathf.Clamp01((InputManager.GetMousePosition3().x - xScreenStart) * xDistanceInv);
		
			transform.position = mStartPoint + directionVector * mValue;
			
			yield return null;
		}
		
		// Save the Value in the configuration File
		GameConfiguration.SetFloat(kConfigStrings[(int)mMode],mValue);
		
		// Change the value of the musicAudioSources on the SoundReference
		if (SoundReference.GetInstance() != null)
		{
			switch (mMode)
			{
			case ButtonMode.FX:
				SoundReference.GetInstance().UpdateVolumes(mValue,SoundReference.SourceType.FX);
				break;
				
			case ButtonMode.Voice:
				SoundReference.GetInstance().UpdateVolumes(mValue,SoundReference.SourceType.VOICE);
				break;
				
			case ButtonMode.Music:
				SoundReference.GetInstance().UpdateVolumes(mValue,SoundReference.SourceType.MUSIC);
				// The music slider also sets the ambient sources.
				SoundReference.GetInstance().UpdateVolumes(mValue,SoundReference.SourceType.AMBIENT);
				break;
			}
		}
	}	
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
        Gizmos.DrawLine(mStartPoint, mEndPoint);
    }
}
