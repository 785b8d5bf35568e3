/*
 * Times out registered objects with one shared background thread that checks them one at a time.
 * Each constructor adds the object to a static list and starts the thread on first use. About
 * every 10 ms the thread takes the next list entry in round-robin order. If the object's canExpire
 * allows it and it has been idle longer than its duration, the thread calls Expire, which runs the
 * onEnd callback and OnEnd and then disposes it. KeepAlive resets the idle clock. The generic
 * subclass holds a value: reading it refreshes the clock, setting it registers the object again,
 * and expiry disposes the value.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TeltaZo
{
	public class AutoExpiringObject : IDisposable
	{
		private static bool threadStarted = false;
		/// <summary>
		/// Registry of live objects that the thread polls; it is also the lock object for list
		/// changes and for starting the thread.
		/// </summary>
		private static List<AutoExpiringObject> lst = new List<AutoExpiringObject>();
		private static List<CancellationToken> lcancellationToken = new List<CancellationToken>();
		/// <summary>
		/// Round-robin cursor: each pass checks a single object, so with 50 objects each one is
		/// looked at only about every 500 ms.
		/// </summary>
		private static int nextIndex = 0;
		static CancellationToken _cancellationToken = default(CancellationToken);
		/// <summary>
		/// Set once expiry is decided or the object is disposed; after that, ExpireIn does nothing.
		/// </summary>
		bool internalExpire;
		Action onEnd;
		internal object syncRoot = new object();
		protected bool disposed;
		protected bool autoKeepAlive = true;

		/// <summary>
		/// Start of the idle period; the object falls due at dtLastAccess + duration.
		/// </summary>
		DateTime dtLastAccess;
		protected TimeSpan duration;
		
		public static CancellationToken cancellationToken
		{
			private get { return AutoExpiringObject._cancellationToken; }
			set { AutoExpiringObject._cancellationToken = value; }
		}

		public AutoExpiringObject(TimeSpan duration, Action onEnd = null, bool autoKeepAlive = true)
		{
			this.duration = duration;
			this.onEnd = onEnd;
			this.autoKeepAlive = autoKeepAlive;
			this.disposed = false;
			this.internalExpire = false;
			this.dtLastAccess = DateTime.UtcNow;
			// Registration comes before the thread is started, so the thread's first pass already
			// sees this object.
			Add();
			lookThread();
		}

		public AutoExpiringObject(TimeSpan duration, CancellationToken cancellationToken, Action onEnd = null, bool autoKeepAlive = true)
			: this(duration, onEnd, autoKeepAlive)
		{ }

		protected virtual bool canExpire { get { return true; } }
		public bool expired { get { return disposed; } }

		/// <summary>
		/// Sets the flags under syncRoot and then removes the object from the list under the list
		/// lock, taking the two locks one after the other. Only Expire runs onEnd and OnEnd;
		/// Dispose runs neither.
		/// </summary>
		public virtual void Dispose()
		{
			if (disposed)
				return;

			Lock l = new Lock(syncRoot);
			try 
			{
				disposed = true;
				this.internalExpire = true;
			}
			finally
			{
				l.Dispose();
			}


			l = new Lock(lst);
			try
			{
				if (lst.Contains(this))
					lst.Remove(this);
			}
			finally
			{
				l.Dispose();
			}
		}

		/// <summary>
		/// Clears both flags, so a disposed object is counted as live again when it is re-added;
		/// the generic value setter relies on this. Contains prevents duplicate entries.
		/// </summary>
		protected void Add()
		{
			using (new Lock(lst))
			{
				disposed = false;
				internalExpire = false;
				if (!lst.Contains(this))
				{
					lst.Add(this);
				}
			}
		}

		public System.DateTime expires { get { return dtLastAccess + duration; } }
		public string expiresString
		{
			get
			{
				var d = expires;
				var n = DateTime.UtcNow;
				// Time already past is clamped to zero before formatting.
				return DateTimeUti.ToHumanString(n >= d ? TimeSpan.Zero : d - n, DateTimeUti.TimeLeftPrecision.Auto);
			}
		}

		/// <summary>
		/// Removes the object from the list first, so the thread cannot pick it again. Callback
		/// exceptions are swallowed, and the second disposed check covers an OnEnd or callback that
		/// has already disposed the object.
		/// </summary>
		public void Expire()
		{
			Lock l = new Lock(lst);
			try
			{
				lst.Remove(this);
			}
			finally
			{
				l.Dispose();
			}

			this.internalExpire = true;

			if (!disposed)
			{
				try
				{
					onEnd?.Invoke();
				}
				catch
				{
				}

				try
				{
					OnEnd();
				}
				catch 
				{
				}

				if (!disposed)
					Dispose();
			}
		}

		public void ExpireIn(TimeSpan time)
		{
			if (this.internalExpire == true)
				return;

			// Moves the idle start so that expires equals now + time. For example, with a duration
			// of 10 min and time of 2 min, dtLastAccess becomes now − 8 min and expires becomes
			// now + 2 min.
			this.dtLastAccess = DateTime.UtcNow - this.duration + time;
		}

		private static void lookThread()
		{
			// Double-checked start: the unlocked test is the fast path, and the test repeated
			// under the lock ensures only one thread is created.
			if (threadStarted)
				return;

			using (new Lock(lst))
			{
				if (threadStarted)
					return;

				threadStarted = true;
			}

			System.Threading.Thread t;
			t = new System.Threading.Thread(() =>
			{
				bool cancelled = false;

				while (!cancelled)
				{
					Thread.Sleep(10);

					try
					{
						if (lst.Count == 0)
							continue;

						foreach (var token in lcancellationToken)
						{
							if (token.IsCancellationRequested)
							{
								cancelled = true;
								break;
							}
						}

						if (cancelled)
							continue;

						AutoExpiringObject e = null;

						if (lst.Count == 0)
							continue;

						using (new Lock(lst))
						{
							if (lst.Count == 0)
								continue;

							// The modulo keeps the index in range after removals have shrunk the
							// list since the last pass.
							e = lst[nextIndex % lst.Count];
							nextIndex = (nextIndex + 1) % lst.Count;
						}

						if (e != null)
						{
							using (new Lock(e.syncRoot))
							{
								if (e.canExpire)
									if (DateTime.UtcNow - e.dtLastAccess > e.duration)
										e.internalExpire = true;
							}

							// Expire runs outside e.syncRoot, and the OnEnd override takes that
							// lock itself.
							if (e.internalExpire)
								e.Expire();
						}

					}
					catch 
					{ }
				}
			});

			// A background thread does not keep the process alive on exit.
			t.IsBackground = true;
			t.Name = "AutoExpiringObject thread";
			t.Start();
		}

		protected virtual void OnEnd()
		{
		}

		public virtual void KeepAlive()
		{
			Lock l = new Lock(syncRoot);
			try
			{
				this.dtLastAccess = DateTime.UtcNow;
			}
			finally 
			{
				l.Dispose();
			}
		}
	}

	public class AutoExpiringObject<T> : AutoExpiringObject
	{
		T o_;

		public AutoExpiringObject(T o, TimeSpan duration, Action onEnd = null, bool autoKeepAlive = true)
			: base(duration, onEnd, autoKeepAlive)
		{
			this.o_ = o;
		}

		public AutoExpiringObject(T o, TimeSpan duration, CancellationToken cancellationToken, Action onEnd = null, bool autoKeepAlive = true)
			: base(duration, cancellationToken, onEnd, autoKeepAlive)
		{
			this.o_ = o;
		}

		/// <summary>
		/// A disposed object or a default-valued content returns default and does not refresh the
		/// clock; a real value refreshes it only when autoKeepAlive is set.
		/// </summary>
		public T o
		{
			get
			{
				using (new Lock(syncRoot))
				{
					if (disposed)
						return default(T);

					object v = o_;

					if (object.Equals(v, default(T)))
						return default(T);

					if (autoKeepAlive)
						KeepAlive();

					return o_;
				}
			}
			// Setting a value also calls Add, so an object that has already expired is revived
			// with the new value and a fresh clock.
			set 
			{
				Lock l = new Lock(syncRoot);
				try
				{
					this.o_ = value;
					KeepAlive();
				}
				finally 
				{
					l.Dispose();
				}

				Add();
				KeepAlive();
			}
		}

		/// <summary>
		/// When the object expires, the held value is disposed if it is IDisposable, then cleared.
		/// </summary>
		protected override void OnEnd()
		{
			using (new Lock(syncRoot))
			{
				base.OnEnd();

				IDisposable v = o_ as IDisposable;
				if (v != null)
					v.Dispose();

				o_ = default(T);
			}
		}
	}
}
