/*
 * Scene-wide video player used through static methods that forward to one instance, found lazily
 * or registered in Awake. Start builds a textured quad in front of the attached camera. Playback
 * shows the movie on that quad, plays the paired clip and enables the camera, optionally hiding
 * the cursor. A coroutine then waits for the movie, any kept last frame and optionally the audio.
 * After that, FinilizeExecution disables the camera, restores the cursor and runs the callback.
 * Starting a different video during playback runs the current callback first.
 */
using UnityEngine;
using System.Collections;

public class VideoPlayer : MonoBehaviour {

	//vars
	[System.Serializable]
	public class VideoSetup
	{
		public MovieTexture mVideo;
		public AudioClip mAudio;
		public string mName = string.Empty;
	}

	//inputs
	public VideoSetup[] mVideos;	
	public delegate void VideoCallback();
	public bool mRestartWait = false;

	/**
	 * Experimental propertie
	 * Specially created to Andebol where we want to wait to the end of music speech about
	 * the ball we chose, to start the fun. The avatar speech is not made of videos.
	 */
	public bool mWaitForAudioEndToo = false;
	
	//finals
	public float mVideoDepth = 23.0f;
	public bool mDisableAudioListener = true;
	public float mVolumeCompensation = 1.0f;
	
	//internals
	private MovieTexture mvVideo;
	private Renderer mvRenderer;
	private AudioSource mvAudio;
	private VideoCallback mvCallback = null;
	private AudioListener mvAudioListener = null;
	private bool mHideCursor = false;
	/// <summary>
	/// Together with mHideCursor, this lets RestoreCursor bring back the visibility from before
	/// this playback hid the cursor.
	/// </summary>
	private bool mWasCursorVisible;

	//NEW
	private float mvKeepLastFrame = 0;

	
	//
	// External calls - PropertyandStaticFunctions
	//
	protected static VideoPlayer sInstance = null;
	protected static VideoPlayer Instance
	{
		get
		{
			// The lazy lookup only runs through Instance; IsPlaying, IsInitialized and StopVideo
			// read sInstance directly, so they report nothing until Awake or a lookup has set it.
			if (sInstance == null)
			{ 
				sInstance = FindObjectOfType(typeof(VideoPlayer)) as VideoPlayer;
			}
			return sInstance;
		}
	}

	public static bool IsPlaying()
	{
		if (sInstance == null)
		{
			return false;
		}

		return sInstance._IsPlaying();
	}

	public static bool IsInitialized()
	{
		return (sInstance != null);
	}


	//
	// External calls - Static
	//
	
	public static void PlayVideo(MovieTexture video,  AudioClip clip, VideoCallback callback = null, float keepLastFrame = 0, bool hideCursor = true, bool restart = true)
	{
		if (Instance == null){ return; }

		sInstance._PlayVideo(video, clip, callback, keepLastFrame, hideCursor, restart);
	}

	public static void PlayVideo(string code, VideoCallback callback = null, float keepLastFrame = 0, bool hideCursor = true)
	{
		if (Instance == null){ return; }

		sInstance._PlayVideo(code, callback, keepLastFrame, hideCursor);
	}

	public static void StopVideo()
	{
		if (sInstance == null){ return; }

		sInstance._Stop();
	}

	public static float GetVideoLength(string code, float defaultValue=0){

		if (Instance == null){ return defaultValue;	}

		int index = sInstance.GetVideoIndex(code);

		//not found
		if (index < 0){
			return defaultValue;
		}

		//the length of the video,
		if (sInstance.mVideos[index].mVideo.duration > 0){
			return sInstance.mVideos[index].mVideo.duration;
		}

		//or of the sound
		if (sInstance.mVideos[index].mAudio == null){
		    return defaultValue;
		}

		return sInstance.mVideos[index].mAudio.length; 

		}
	
	//
	// Initialization
	//

	void Awake()
	{
	    // Registration comes before the camera check, so the instance is reachable even without a
	    // camera.
	    sInstance = this;
		
		if (camera == null)
		{
			Debug.Log("Camera is null at video player");
			return;
		}

		camera.enabled = false;
		mvAudioListener = GetComponent<AudioListener>();

		if (mvAudioListener != null)
		{
			if (mDisableAudioListener)
			{
				mvAudioListener.enabled = false;
			}else
			{
				mvAudioListener.enabled = true;
			}
		}
	}


	void Start () {

		//Video plane creation
		float videoDepth = transform.position.z + mVideoDepth;

		mvRenderer = gameObject.GetComponent<Renderer>();

		if (mvRenderer == null)
		{
			mvRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		float videoPlaneHalfWidth = 384;
		// The quad spans ±videoPlaneHalfHeight on x and ±videoPlaneHalfWidth on y; with 384, the x
		// half-extent is about 915.39.
		float videoPlaneHalfHeight = videoPlaneHalfWidth*2.383838f;
		
		float widthHeightRatio = (float)Screen.width/(float)Screen.height;

		if (Mathf.Abs(widthHeightRatio-2.383838f)>0.01f)
		{
			// orthographicSize is half the visible height, so this makes the visible width equal
			// the quad's width. At 16:9 it is 915.39 / 1.778 ≈ 514.9. A matching ratio keeps the
			// camera's own size.
			camera.orthographicSize = videoPlaneHalfHeight*(1.0f/widthHeightRatio);
		}
		

		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(videoPlaneHalfHeight, -videoPlaneHalfWidth, videoDepth);
		vertices[1] = new Vector3(videoPlaneHalfHeight, videoPlaneHalfWidth, videoDepth);
		vertices[2] = new Vector3(-videoPlaneHalfHeight, videoPlaneHalfWidth, videoDepth);
		vertices[3] = new Vector3(-videoPlaneHalfHeight, -videoPlaneHalfWidth, videoDepth);
		
		Vector2[] uvs = new Vector2[4];
		// Corner 0 (positive x, negative y) maps to uv (1,0), so the texture appears upright and
		// unmirrored across the two triangles.
		uvs[0] = new Vector2(1, 0);
		uvs[1] = new Vector2(1, 1);
		uvs[2] = new Vector2(0, 1);
		uvs[3] = new Vector2(0, 0);
		
		int[] triangles = new int[6];
		triangles[0] = 2;
		triangles[1] = 1;
		triangles[2] = 0;
		triangles[3] = 0;
		triangles[4] = 3;
		triangles[5] = 2;
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		
		MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh;

		mesh.RecalculateBounds();

		//audio player
		mvAudio = audio;
		if (mvAudio == null)
		{
			mvAudio = gameObject.AddComponent<AudioSource>();
		}
	}

	//
	//Internal functions
	//

	protected bool _IsPlaying()
	{
		if (mvVideo == null)
		{
			return false;
		}

		return mvVideo.isPlaying;
	}

	protected void _PlayVideo(MovieTexture video,  AudioClip clip, VideoCallback callback, float keepLastFrame,bool hideCursor, bool restart)
	{

		//NEW
		mvKeepLastFrame = keepLastFrame;

		// A different playing video is ended first, with its callback run and the cursor restored.
		// The same video restarts only when restart is true; otherwise the call is ignored and the
		// old callback kept. With nothing playing, playback starts directly.
		if ((mvVideo != null)&& mvVideo.isPlaying)
		{
			//different video, show new
			if (mvVideo != video){
			
				if (mvCallback != null)
				{
					mvCallback();
				}
				RestoreCursor();
				
				mvCallback = callback;
			
				mvVideo.Stop();
				mvAudio.Stop();

		    	mHideCursor = hideCursor;
				Play(video, clip);
				return;
			}

			//same video, but really want to restart
			if (mvVideo == video)
			{
			    if (restart)
				{

					if (mvCallback != null)
					{
						mvCallback();
					}
					RestoreCursor();
					mvCallback = callback;

					mvAudio.Stop();
					mvVideo.Stop();
					mHideCursor = hideCursor; //restart cursor choice
					Play(video, clip);
				}

				return;
			}
		}

		mvCallback = callback;
        mHideCursor = hideCursor;
		Play(video, clip);
	}

	public void _PlayVideo(string code, VideoCallback callback, float keepLastFrame, bool hideCursor)
	{
		int index = GetVideoIndex(code);
		if (index < 0)
		{
			// An unknown code invokes the callback at once, as if the video had ended.
			if (callback != null)
			{
				callback();
			}

			return;
		}

		_PlayVideo(mVideos[index].mVideo, mVideos[index].mAudio, callback, keepLastFrame, hideCursor, true);
	}

	protected void _Stop()
	{
		// Stopping coroutines first cancels a pending WaitForVideoEnd, so the callback runs only
		// once here.
		StopAllCoroutines();

		RestoreCursor();
		mvVideo.Stop();
		mvAudio.Stop();
		if (mDisableAudioListener)
		{
			if (mvAudioListener != null)
			{
				mvAudioListener.enabled = false;
			}
		}
		//end
		if (mvCallback != null)
		{
			mvCallback();
		}
		mvCallback = null;

		camera.enabled = false;
		renderer.enabled = false;
	}

	protected int GetVideoIndex(string code)
	{
		if ((mVideos == null) || (mVideos.Length == 0)){
			return -1;
		}

		int index = -1;
		for (int i = 0; i < mVideos.Length; ++i)
		{
			if (mVideos[i].mName == code)
			{
				index = i;
				break;
			}
		}

		return index;
	}

	private void Play(MovieTexture video, AudioClip clip)
	{
		// A null video counts as finished: the callback already stored runs immediately.
		if (video == null)
		{
			//end
			if (mvCallback != null)
			{
				mvCallback();
			}
			return;
		}

		// a new video ends the wait for the end of the one before
		StopAllCoroutines();
		CheckListeners();

		if (mvRenderer == null)
		{
			mvRenderer = renderer;
			mvAudio = audio;
		}

		mvRenderer.material.mainTexture = video;
		mvVideo = video;
		mvAudio.clip = clip;
		mvAudio.volume = SoundReference.GetVolume(SoundReference.SourceType.FX)*mVolumeCompensation;

	    if (mRestartWait)
		{
			//could suffer from deleyed starts
			StartCoroutine("WaitForVideoStop");
		}else
		{
			//start the show
			mvVideo.Stop();
			mvVideo.Play();
			mvAudio.Play();
			
			camera.enabled = true;

		
			if (renderer != null)
			{
				renderer.enabled = true;
			}


			//hide cursor
			if (mHideCursor)
			{
				mWasCursorVisible = Screen.showCursor;
				Screen.showCursor = false;
			}

			StartCoroutine("WaitForVideoEnd", mvVideo.duration);
		}
	}

	IEnumerator WaitForVideoStop()
	{

		mvVideo.Stop();
		
		yield return new WaitForSeconds(0.1f);
		
		yield return null;
		
		//start the show
		mvVideo.Play();
		mvAudio.Play();

		yield return new WaitForSeconds(0.1f);

		camera.enabled = true;
		
		if (renderer != null)
		{
			renderer.enabled = true;
		}

		//hide cursor
		if (mHideCursor)
		{
			mWasCursorVisible = Screen.showCursor;
			Screen.showCursor = false;
		}

		StartCoroutine("WaitForVideoEnd", mvVideo.duration);
	}

	IEnumerator WaitForVideoEnd(float seconds)
	{
		//we are using the video length, as we don't know the duration of the audio
		if (seconds > 0){
			yield return new WaitForSeconds(seconds);

		}else{
			//we don't know, so we wait for ended video
			while (mvVideo.isPlaying)
			{
				yield return null;
			}

		}

		//NEW - check delay to remove last frame
		if (mvKeepLastFrame > 0){
			// Example: duration 10 and mvKeepLastFrame 2 keep the camera showing the final frame
			// until 12 s.
			yield return new WaitForSeconds(mvKeepLastFrame);
		}

		/**
		 * Waits for audio to end
		 */
		if (mWaitForAudioEndToo)
		{
			while (mvAudio.isPlaying)
			{
				yield return null;
			}
		}

		FinilizeExecution();

	}

	public void FinilizeExecution()
	{
		camera.enabled = false;
		if (mDisableAudioListener)
		{
			if (mvAudioListener != null)
			{
				mvAudioListener.enabled = false;
			}
		}
		RestoreCursor();

		mvVideo.Stop();
		if (mvCallback != null)
		{
			mvCallback();
		}
	}

	public void CheckListeners()
	{
		if ((mvAudioListener == null) || (!mDisableAudioListener))
		{
			return;
		}

		AudioListener[] list =  FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

		mvAudioListener.enabled = false;
		//can be enabled when we are the only one
		bool enable = (list.Length == 1);
		for (int i = 0; i < list.Length; ++i)
		{
			if (list[i].enabled)
			{
				enable = false;
				break;
			}
		}

		mvAudioListener.enabled = enable;
	}

	public void RestoreCursor()
	{
		// Clearing mHideCursor makes further calls do nothing until Play hides the cursor again.
		if (mHideCursor)
		{
			Screen.showCursor = mWasCursorVisible;
			mHideCursor = false;
		}
	}
}
