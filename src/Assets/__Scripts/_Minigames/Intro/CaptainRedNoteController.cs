/*
 * Shows a note overlay loaded on demand from a Resources prefab. ShowNote fades the screen out
 * through SecondaryCamera, switches input, inventory, cursor and camera over to the note, then
 * fades back in. Once it is shown, Update lets a click outside a central horizontal band run
 * Close. CloseCoroutine reverses those steps behind another fade and then invokes the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

public class CaptainRedNoteController : MonoBehaviour {

	public Camera mCamera;
	
	public Vector3 mCenterOffset  = new Vector3(0f,0f,0f);
	
	public float mHalfWidth;

	public float mFadeOut = 0.4f;
	public float mFadeIn = 0.4f;

	private Callback mvCallback;

	private bool mvWasCasualCursor;

	public delegate void Callback();
	
	protected static CaptainRedNoteController sInstance = null;
	public static CaptainRedNoteController GetCaptainRedNoteController()
	{
		// The prefab is instantiated far below the scene at y = -1000; if the resource is missing,
		// null is returned.
		if(sInstance == null || sInstance.transform == null){
			Object tmpObject = Resources.Load("CaptainRedNote");
			
			if(tmpObject != null) {
				GameObject obj = GameObject.Instantiate(tmpObject, new Vector3(0f,-1000f,0f), Quaternion.identity) as GameObject;
				sInstance = obj.GetComponentInChildren<CaptainRedNoteController>();
				sInstance.Start();
			}else{
				Debug.Log("Captain red note not found!");
			}
		}
		
		return sInstance;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Borders are computed in viewport space and converted to screen pixels. For example, an x
		// offset of 0.5 with half width 0.3 puts them at 20% and 80% of the screen width.
		Vector3 rightBorder = mCamera.ViewportToScreenPoint(mCenterOffset + new Vector3(mHalfWidth,0,0)); 
		Vector3 leftBorder = mCamera.ViewportToScreenPoint(mCenterOffset + new Vector3(-mHalfWidth,0,0));
		bool normalCursor = true;
		if(InputManager.GetMousePosition3().x > rightBorder.x){
			Cursor.GetCursor().FixDoor(180f);
			Cursor.GetCursor().CustomUpdate();
			normalCursor = false;
		}else if(InputManager.GetMousePosition3().x < leftBorder.x){
			Cursor.GetCursor().FixDoor(0f);
			Cursor.GetCursor().CustomUpdate();
			normalCursor = false;
		}else{
			Cursor.GetCursor().RestoreTexture();
		}
		
		// Only a click outside the band closes the note.
		if(!normalCursor && InputManager.IsLeftButtonPressed(0)){
			Close();
		}
	}
	
	public void ShowNote(Callback callback = null){
		// Update stays off during the transition so clicks are ignored until the note is fully
		// shown.
		this.enabled = false;
		Start();
		mvCallback = callback;
		StartCoroutine("ShowCoroutine");
	}
	
	IEnumerator ShowCoroutine(){
		SecondaryCamera.sInstance.FadeOut(mFadeOut);
		yield return new WaitForSeconds(mFadeOut);
		// Pushed here and popped in CloseCoroutine, while the screen is covered.
		InputManager.Push(6);
		Inventory.SetInstanceLockedStatus(false, true);
		mCamera.enabled = true;
		// The casual cursor state is remembered so CloseCoroutine can restore it.
		if(Cursor.IsCasualCursorActive()){
			mvWasCasualCursor = true;
			Cursor.SetCasualCursorActive(false);
			ActionMenu.SetCasualCursorStatus(false);
			Cursor.StartCursors();
			Cursor.SetCasualCursorActive(true);
		}else{
			mvWasCasualCursor = false;
		}
		
		this.enabled = false;
		SecondaryCamera.sInstance.FadeIn(mFadeIn);
		yield return new WaitForSeconds(mFadeIn);
		// On the first view, a phrase is shown and Update is re-enabled only by
		// FinishPhraseCallback; on later views it is enabled at once.
		if(!GameData.IsSetVariable("PanfletoCapitanRedVisto")){
			GameData.SetVariable("PanfletoCapitanRedVisto");
			DialogAction.ShowForegroundPhrase(9325761, this.FinishPhraseCallback, false);
		}else{
			this.enabled = true;
		}
	}
	
	public void FinishPhraseCallback(){
		this.enabled = true;
	}
	
	public void Close(){
		StartCoroutine("CloseCoroutine");
	}
	
	IEnumerator CloseCoroutine(){
		SecondaryCamera.sInstance.FadeOut(mFadeOut);
		yield return new WaitForSeconds(mFadeOut);
		if(mvWasCasualCursor){
			Cursor.SetCasualCursorActive(true);
			ActionMenu.SetCasualCursorStatus(true);
			Cursor.StartCursors();
		}
		Inventory.SetInstanceLockedStatus(true, false);
		Cursor.GetCursor().RestoreTexture();
		InputManager.Pop();
		mCamera.enabled = false;
		
		// Kept off so the closed note no longer reacts to the mouse.
		this.enabled = false;
		SecondaryCamera.sInstance.FadeIn(mFadeIn);
		yield return new WaitForSeconds(mFadeIn);
		
		if(mvCallback != null) {
			// The field is cleared before the call, so a callback that shows the note again can
			// store a new callback without it being wiped.
			Callback temp = mvCallback;
			mvCallback = null;
			temp();
		}
	}
	
	void OnDrawGizmosSelected() {
		if(mCamera == null) return;
		
		Vector3 firstVector;
		Vector3 secondVector;
		
		Vector3 offset = mCamera.ViewportToWorldPoint(mCenterOffset + new Vector3(mHalfWidth,0,0)) - mCamera.transform.position;
		// The y and z components are fixed at 10, so each border line is drawn at a set depth and
		// stretched 1000 units up and down.
		offset.z = offset.y = 10;
		
		firstVector = mCamera.transform.position + offset + new Vector3(0,1000f,0);
		secondVector = mCamera.transform.position + offset + new Vector3(0,-1000f,0);
		
		Gizmos.DrawLine(firstVector, secondVector);
		
		offset = mCamera.ViewportToWorldPoint(mCenterOffset - new Vector3(mHalfWidth,0,0)) - mCamera.transform.position;
		offset.z = offset.y = 10;
		
		firstVector = mCamera.transform.position + offset + new Vector3(0,1000f,0);
		secondVector = mCamera.transform.position + offset + new Vector3(0,-1000f,0);
		
		Gizmos.DrawLine(firstVector, secondVector);
	}
}
