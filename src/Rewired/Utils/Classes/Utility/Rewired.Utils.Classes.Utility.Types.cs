using System;
using System.Diagnostics;

namespace Rewired.Utils.Classes.Utility
{
	/// <summary>
	/// Counts down in wall-clock time, whatever the frame rate.
	/// </summary>
	internal class TimerRealTime
	{
		private readonly Stopwatch stopwatch = new Stopwatch();

		private double duration;

		public void Start(double seconds)
		{
			duration = seconds;
			stopwatch.Restart();
		}

		public bool Expired
		{
			get { return stopwatch.IsRunning && stopwatch.Elapsed.TotalSeconds >= duration; }
		}
	}

	/// <summary>
	/// Runs its function the first time the result is asked for, and again after Reset.
	/// </summary>
	internal class LazyTask<T>
	{
		private readonly Func<T> function;

		private bool done;

		private T result;

		public LazyTask(Func<T> function)
		{
			this.function = function;
		}

		public T Result
		{
			get
			{
				if (!done)
				{
					result = function();
					done = true;
				}
				return result;
			}
		}

		public void Reset()
		{
			done = false;
			result = default(T);
		}
	}
}
