// Stand-in for Unity's coroutines: YieldInstruction, Coroutine, WaitForSeconds (engine replacement, see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		MonoBehaviour owner;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		int resumeFrame;
		float resumeTime = -1f;
		object waitFor;
		internal bool done;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			Host.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			done = true;
			Host.coroutines.Remove(this);
		}

		bool Ready()
		{
			if (Time.frameCount < resumeFrame)
				return false;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor).done;
			if (waitFor is WWW)
				return ((WWW)waitFor).isDone;
			if (waitFor is AsyncOperation)
				return ((AsyncOperation)waitFor).isDone;
			return resumeTime < 0f || Time.time >= resumeTime;
		}

		void Advance()
		{
			waitFor = null;
			resumeTime = -1f;
			while (!done)
			{
				if (stack.Count == 0)
				{
					Finish();
					return;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
					resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine || y is WWW || y is AsyncOperation)
					waitFor = y;
				resumeFrame = Time.frameCount + 1;
				return;
			}
		}

		void Finish()
		{
			done = true;
			owner.coroutines.Remove(this);
			Host.coroutines.Remove(this);
		}

		internal static void RunAll()
		{
			foreach (Coroutine c in Host.coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed)
				{
					c.Stop();
					continue;
				}
				if (c.Ready())
					c.Advance();
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }

		/// <summary>
		/// Progress is only ever 0 or 1, whereas Unity also reports fractional progress while a
		/// scene loads.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}
}
