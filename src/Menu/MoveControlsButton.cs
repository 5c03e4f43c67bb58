/*
 * Switches a two-page controls screen by turning groups of renderers on or off rather than
 * activating objects. Page 0 shows the first screen, the right arrow and the keyboard labels, and
 * page 1 shows the second screen, the left arrow and the controller labels. Each page hides the
 * other page's groups. Only the arrow that leads to the other page keeps its collider enabled. The
 * page to show comes from this button's mPage field, not from any tracked current page.
 */
using UnityEngine;

public class MoveControlsButton : MenuButton
{
	public Transform mControlScreen1;
	public Transform mControlScreen2;
	public Transform mLeftArrow;
	public Transform mRightArrow;
	public Transform mKeyBoardLabels;
	public Transform mXboxControllerLabels;
	public int mPage =0;//0-> first Page


	public override void  Startup ()
	{

	}	
	public override void Execute()
	{
		if (MenuController.GetInstance() == null)
			return;
		ChangePage();
	}
	
	public void ChangePage(){
		
		// Any value other than 1 falls back to page 0, so a mis-set mPage still leaves the screen
		// in one of the two states.
		switch (mPage)
		{
		case 0: 
				MovePage0();
				break;
		case 1: 
				MovePage1();
				break;
		default:
				MovePage0();
				break;
				
		}
	}

	//Show First Page
	public void MovePage0(){
		
		//Show Elements Page 0
		Renderer[] temArray = mControlScreen1.GetComponentsInChildren<Renderer>();
		// GetComponentsInChildren includes the group's own renderer, so the root object is toggled
		// along with its children.
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		
		temArray =  mRightArrow.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		
		temArray =  mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		// Colliders are toggled apart from renderers, so the hidden arrow gets its collider
		// disabled and cannot take clicks while invisible.
		mRightArrow.GetComponent<Collider>().enabled = true;
		
		//Hide Elements Page 1
		temArray =  mControlScreen2.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		
		temArray =  mLeftArrow.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		
		temArray =  mXboxControllerLabels.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		
		mLeftArrow.GetComponent<Collider>().enabled = false;
	}
	
	
	//Show Second Page
	public void MovePage1(){
		
		//Show Elements Page 1
		Renderer[] temArray = mControlScreen2.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		
		temArray =  mLeftArrow.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		
		temArray =  mXboxControllerLabels.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = true;
		}
		
		mLeftArrow.GetComponent<Collider>().enabled = true;
		
		
		//Hide Elements Page 0
		temArray = mControlScreen1.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		
		temArray =  mRightArrow.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		
		temArray =  mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for (int i = temArray.Length-1; i >= 0; i--)
		{
			temArray[i].enabled = false;
		}
		mRightArrow.GetComponent<Collider>().enabled = false;
	}
}
