using UnityEngine;

public class TrituradoraScript : MonoBehaviour {
	
	public tk2dAnimatedSprite mSprite;
	
	public void ArrancaTrituradora(MessageInfo.MessageParameters parameters)
	{
		mSprite.Play();
	}
	
	public void ParaTrituradora(MessageInfo.MessageParameters parameters)
	{
		mSprite.Stop();
	}
}
