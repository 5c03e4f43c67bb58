// Stand-in for 2D Toolkit's sprite animation (tk2dAnimatedSprite, tk2dSpriteAnimation, its clips and frames): frames advance with Time, no art.
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
	public float eventFloat;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, Single }

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : Object
{
	// A clip without art data: kPlaceholderFrames blank frames at kPlaceholderFps (one second), played once.
	public const int kPlaceholderFrames = 24;
	public const float kPlaceholderFps = 24f;

	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public static tk2dSpriteAnimationClip CreatePlaceholderClip(string name)
	{
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.fps = kPlaceholderFps;
		clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
		clip.frames = new tk2dSpriteAnimationFrame[kPlaceholderFrames];
		for (int i = 0; i < kPlaceholderFrames; i++)
			clip.frames[i] = new tk2dSpriteAnimationFrame();
		return clip;
	}

	// A name that the animation doesn't hold gets a blank placeholder clip, so that the code waiting for its end goes on.
	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
				return i;
		}
		System.Array.Resize(ref clips, clips.Length + 1);
		clips[clips.Length - 1] = CreatePlaceholderClip(name);
		return clips.Length - 1;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		return clips[id];
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim = new tk2dSpriteAnimation();
	public int clipId = 0;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	tk2dSpriteAnimationClip mvClip;
	float mvClipTime;		// in frames since the clip started
	int mvFrameCount;		// frames shown since the clip started
	float mvClipFps;
	bool mvPlaying;
	int mvPlayCount;

	public bool Playing { get { return mvPlaying; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return mvClip; } }
	public float ClipFps { get { return mvClipFps; } }
	public float ClipTimeSeconds { get { return mvClipFps > 0f ? mvClipTime / mvClipFps : 0f; } }

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return anim.GetClipByName(name);
	}

	public int GetClipIdByName(string name)
	{
		return anim.GetClipIdByName(name);
	}

	public bool IsPlaying(string name)
	{
		return mvPlaying && mvClip != null && mvClip.name == name;
	}

	public void Play()
	{
		Play(clipId);
	}

	public void Play(float clipStartTime)
	{
		Play(mvClip != null ? mvClip : ClipById(clipId), clipStartTime);
	}

	public void Play(int id)
	{
		Play(ClipById(id), 0f);
	}

	public void Play(string name)
	{
		Play(name, 0f);
	}

	public void Play(string name, float clipStartTime)
	{
		Play(GetClipByName(name), clipStartTime);
	}

	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime)
	{
		if (clip.frames == null || clip.frames.Length == 0)
			clip = tk2dSpriteAnimation.CreatePlaceholderClip(clip.name);
		clipId = System.Array.IndexOf(anim.clips, clip);
		mvClip = clip;
		mvClipFps = clip.fps;
		mvClipTime = clipStartTime * clip.fps;
		mvPlaying = true;
		mvPlayCount++;
		// The start frame is shown now; its event, if any, fires in the next Update.
		mvFrameCount = (int)mvClipTime - 1;
		ShowFrame(FrameIndex((int)mvClipTime));
	}

	public void Stop()
	{
		mvPlaying = false;
	}

	public void SetFrame(int frame)
	{
		if (mvClip == null)
			return;
		frame = frame % mvClip.frames.Length;
		mvClipTime = frame;
		mvFrameCount = frame;
		ShowFrame(frame);
	}

	tk2dSpriteAnimationClip ClipById(int id)
	{
		if (id >= 0 && id < anim.clips.Length)
			return anim.clips[id];
		return tk2dSpriteAnimation.CreatePlaceholderClip("");
	}

	// Which frame of the clip is shown after frameCount frames, by the clip's wrap mode.
	int FrameIndex(int frameCount)
	{
		int n = mvClip.frames.Length;
		switch (mvClip.wrapMode)
		{
		case tk2dSpriteAnimationClip.WrapMode.Loop:
			return frameCount % n;
		case tk2dSpriteAnimationClip.WrapMode.LoopSection:
			if (frameCount < mvClip.loopStart)
				return frameCount;
			return mvClip.loopStart + (frameCount - mvClip.loopStart) % (n - mvClip.loopStart);
		case tk2dSpriteAnimationClip.WrapMode.PingPong:
			int period = n > 1 ? 2 * n - 2 : 1;
			int p = frameCount % period;
			return p < n ? p : period - p;
		case tk2dSpriteAnimationClip.WrapMode.Single:
			return 0;
		default:
			return Mathf.Min(frameCount, n - 1);
		}
	}

	void ShowFrame(int frame)
	{
		tk2dSpriteAnimationFrame f = mvClip.frames[frame];
		if (f.spriteCollection != null)
			mvCollection = f.spriteCollection;
		mvSpriteId = f.spriteId;
	}

	void Update()
	{
		if (!mvPlaying)
			return;
		mvClipTime += Time.deltaTime * mvClipFps;
		int playCount = mvPlayCount;
		bool once = mvClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || mvClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
		int length = mvClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single ? 1 : mvClip.frames.Length;
		// Every frame reached since the last Update is shown in turn and fires its event; a delegate may play another clip.
		while (mvPlaying && playCount == mvPlayCount && mvFrameCount < (int)mvClipTime)
		{
			mvFrameCount++;
			if (once && mvFrameCount >= length)
			{
				mvPlaying = false;
				ShowFrame(FrameIndex(length - 1));
				if (animationCompleteDelegate != null)
					animationCompleteDelegate(this, clipId);
				return;
			}
			int frame = FrameIndex(mvFrameCount);
			ShowFrame(frame);
			if (mvClip.frames[frame].triggerEvent && animationEventDelegate != null)
				animationEventDelegate(this, mvClip, mvClip.frames[frame], frame);
		}
	}
}
