/*
 * Tracks the hero's hands while auto-import runs, and exposes their count, hourly rate and
 * activity for binding. OnHandAutoImported counts each hero hand and starts a periodic timer on
 * the first one. Each timer tick marks the indicator inactive once no hand has arrived for
 * InactiveIntervalMs. Both paths share one lock.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public class PlayedHandsIndicatorViewModel : ObservableObject
	{
		#region Constants

		/// <summary>
		/// 150000 ms is two and a half minutes. Ticks come every 30000 ms, so the inactive state
		/// can appear up to 30 seconds late.
		/// </summary>
		public static int InactiveIntervalMs = 150000;
		public static int UpdateTimerIntervalMs = 30000;

		#endregion

		#region Fields

		private DispatcherTimer timer;

		private bool isVisible;
		private bool isActive;
		private string toolTip;
		private int handsPlayed;
		private double speed;

		private DateTime startTime;
		private DateTime lastPlayed;

		private Stopwatch stopWatch = new Stopwatch();

		public bool FirstHandPlayed;

		private readonly object lockObject = new object();

		private AutoImportWorker worker;

		#endregion

		#region Properties

		public bool IsVisible
		{
			get
			{
				return this.isVisible;
			}
			set
			{
				this.isVisible = value;
				RaisePropertyChanged("IsVisible");
			}
		}

		/// <summary>
		/// The stopwatch runs only while active, so Speed is measured against active time rather
		/// than time since startTime.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				if (this.isActive == false && value)
					this.stopWatch.Start();
				else if (this.isActive && !value)
					this.stopWatch.Stop();

				this.isActive = value;
				RaisePropertyChanged("IsActive");
			}
		}

		public string ToolTip
		{
			get
			{
				return this.toolTip;
			}
			set
			{
				this.toolTip = value;
				RaisePropertyChanged("ToolTip");
			}
		}

		public int HandsPlayed
		{
			get
			{
				return this.handsPlayed;
			}
			set
			{
				this.handsPlayed = value;
				RaisePropertyChanged("HandsPlayed");
			}
		}

		public double Speed
		{
			get
			{
				return this.speed;
			}
			set
			{
				this.speed = value;
				RaisePropertyChanged("Speed");
			}
		}

		#endregion

		public void OnHandAutoImported(Hand hand)
		{
			lock (this.lockObject)
			{
				if (!hand.HasHero)
					return;
				else if (!AutoImportWorker.IsStarted)
					return;

				// The Tick handler is attached only here, so this flag stops it from being added
				// twice.
				if (!FirstHandPlayed)
				{
					this.startTime = DateTime.Now;

					FirstHandPlayed = true;
					this.timer.Interval = TimeSpan.FromMilliseconds(UpdateTimerIntervalMs);
					this.timer.Tick += (s, a) => this.OnUpdateTimerTIck();
					this.timer.Start();
				}

				this.lastPlayed = DateTime.Now;

				this.HandsPlayed++;

				// IsActive is set after this line, so the very first hand gets a rate of 0 because
				// the stopwatch has not started yet. For example, 30 hands over 0.5 active hours
				// gives 60.
				this.Speed = this.stopWatch.Elapsed.TotalSeconds > 0.5 ?
					Math.Round(this.HandsPlayed / this.stopWatch.Elapsed.TotalHours) : 0;

				this.IsActive = true;
				this.IsVisible = true;
			}
		}

		public void OnUpdateTimerTIck()
		{
			lock (this.lockObject)
			{
				var timeFromLastHandPlayed = DateTime.Now - this.lastPlayed;

				if (timeFromLastHandPlayed.TotalMilliseconds >= InactiveIntervalMs)
					this.IsActive = false;
			}
		}
	}
}
