using System;

namespace TagTool
{
	/// <summary>
	/// Timing keeps the timing of a run. You can query the current duration, start and stop it.
	/// </summary>
	public class Timing
	{
		protected DateTime m_StartTime;
		protected DateTime m_StopTime;
		protected bool m_IsRunning;
		
		/// <summary>
		/// The ellapsed time from the start of the run as a TimeSpan
		/// If the run is not started, returns 0
		/// </summary>
		/// <returns>TimeSpan, the ellapsed time as a .NET TimeSpan (non nullable)</returns>
		public TimeSpan Duration {
			// Running: time since start. Stopped: stop minus start. Zero when never started or
			// stopped without a stop time.
			get {
				if (!HasStartTime)
				{
					return TimeSpan.Zero;
				}
				else if (m_IsRunning)
				{
					return DateTime.Now.Subtract(m_StartTime);
				}
				else
				{
					if (!HasStopTime) return TimeSpan.Zero;
					return m_StopTime.Subtract(m_StartTime);
				}
			}
		}
		
		public DateTime StartTime {
			get { return m_StartTime; }
		}

		public DateTime StopTime {
			get { return m_StopTime; }
		}
		
		public bool HasStartTime {
			// DateTime.MinValue marks an unset time, so a real MinValue timestamp cannot be told
			// apart.
			get { return m_StartTime != DateTime.MinValue; }
		}

		public bool HasStopTime {
			get { return m_StopTime != DateTime.MinValue; }
		}

		public bool IsRunning {
			get { return m_IsRunning; }
		}
		
		#region Constructor

		public Timing()
		{
			Reset();
		}

		#endregion

		#region Methods
		public void Start()
		{
			// Starting while already running does nothing and keeps the original start time.
			if (!IsRunning)
			{
				m_StartTime = DateTime.Now;
				m_StopTime = DateTime.MinValue;
				m_IsRunning = true;
			}
		}
		
		public void Stop()
		{
			if (IsRunning)
			{
				m_StopTime = DateTime.Now;
				m_IsRunning = false;
			}
		}

		public void Reset()
		{
			m_IsRunning = false;
			m_StartTime = DateTime.MinValue;
			m_StopTime = DateTime.MinValue;
		}
		
		/// <summary>
		/// Moves the start while keeping a stopped run's duration. Example: a 10-second stopped run
		/// started at 12:00:05 becomes 12:00:00 to 12:00:10.
		/// </summary>
		public void SetStartTime(DateTime time)
		{
			TimeSpan t = Duration;
			m_StartTime = time;
			if (HasStopTime) m_StopTime = m_StartTime.Add(t);
		}
		
		public TimeSpan GetTiming(DateTime time)
		{
			return HasStartTime ? time.Subtract(m_StartTime) : TimeSpan.Zero;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Formats a duration of type TimeSpan into a minimalistic syntax hh:mm:ss.sss (not plain .NET / XML syntax)
		/// </summary>
		/// <param name="t"></param>
		/// <returns>string The formatted time</returns>
		public static string Format(TimeSpan t)
		{
			bool isNegative = t.TotalMilliseconds < 0;
			if (isNegative) t = t.Negate();
			// Hours are not wrapped at 24. Example: 25h 3m 4.5s gives "25:03:04.500", and negative
			// spans get a leading minus.
			return string.Format("{0}{1:00}:{2:00}:{3:00}.{4:000}", isNegative ? "-" : "", Math.Floor(t.TotalHours), t.Minutes, t.Seconds, t.Milliseconds);
		}

		#endregion
	}
}
