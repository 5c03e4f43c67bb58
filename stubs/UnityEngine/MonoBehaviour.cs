// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with its coroutines, and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mMethodName;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal int mWaitFrame;
		internal float mResumeTime;
		internal bool mDone;
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's AsyncOperation, which exposes isDone and progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine;
			Engine.Call(this, methodName, value, out routine);
			return Engine.StartCoroutine(this, routine as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.mOwner == this && c.mMethodName == methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.mOwner == this); }
	}
}
