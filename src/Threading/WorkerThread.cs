/*
 * Runs WorkRequest objects on background threads through a bounded queue. The lazily created
 * singleton builds a Channel with a 16-slot ring buffer and a pool of Worker threads; with
 * MAX_WORKERS at 1 the pool has one worker. PushRequest starts a short-lived Client thread per
 * request, which enqueues it and blocks while the buffer is full, so the caller does not wait for
 * space. Exit flags the workers, wakes all waiters and clears the singleton, so the next Instance
 * access builds a fresh pool.
 */
using System.Threading;
using UnityEngine;

namespace Saga.Threading
{
	public class WorkerThread
	{
		#region インスタンス

		//------------------------------------------------------------- 
		// static member
		//------------------------------------------------------------- 
		private static WorkerThread instance;


		#region Channel class
		//------------------------------------------------------------- 
		// Channel class
		//------------------------------------------------------------- 
		private class Channel
		{
			//------------------------------------------------------------- 
			// member
			//------------------------------------------------------------- 
			private WorkRequest[] requests;

			/// <summary>
			/// tail is the next slot to write, head the next slot to read, and count the number
			/// queued; with 16 slots, tail 15 wraps to 0.
			/// </summary>
			private int tail;
			private int head;
			private int count;

			private Worker[] workers;
			/// <summary>
			/// Set under the lock by ExitWorkers, so TakeRequest returns null instead of waiting on
			/// an empty buffer.
			/// </summary>
			private bool isExiting;


			//------------------------------------------------------------- 
			// public method
			//------------------------------------------------------------- 

			//============================================================= 
			public Channel(int _workerThreads, int _maxRequest)
			{
				requests =  new WorkRequest[_maxRequest];
				head = tail = count = 0;

				workers = new Worker[_workerThreads];
				for (int i = 0; i < workers.Length; i++)
				{
					workers[i] = new Worker(this);
				}
			}


			//============================================================= 
			public void StartWorkers()
			{
				for (int i = 0; i < workers.Length; i++)
				{
					workers[i].Start();
				}
			}


			//============================================================= 
			public void ExitWorkers()
			{
				// Worker flags are set before the waiters are woken, so a worker woken by the
				// pulse sees its exit flag on its next loop and returns.
				for (int i = 0; i < workers.Length; i++)
				{
					workers[i].Exit();
				}

				lock (requests)
				{
					isExiting = true;
					Monitor.PulseAll(requests);
				}
			}


			//============================================================= 
			public void PutRequest(WorkRequest _request)
			{
				// The requests array is the single monitor for both producers waiting for space
				// and consumers waiting for work.
				Monitor.Enter(requests);

				try
				{
					// Loops rather than waiting once, because PulseAll wakes every waiter and
					// another producer may fill the free slot first.
					while (requests.Length <= count)
					{
						Monitor.Wait(requests);
					}

					requests[tail] = _request;
					tail = (tail + 1) % requests.Length;
					count++;
				}
				catch (ThreadInterruptedException) { }
				finally
				{
					// An interrupt during the wait leaves the request unqueued. PulseAll runs
					// either way, because producers and consumers share one monitor and a single
					// Pulse could wake the wrong kind.
					Monitor.PulseAll(requests);
					Monitor.Exit(requests);
				}
			}


			//============================================================= 
			public WorkRequest TakeRequest()
			{
				Monitor.Enter(requests);

				WorkRequest request = null;
				try
				{
					while (count <= 0)
					{
						// Returns null only when the buffer is empty and the channel is exiting;
						// requests still queued are handed out.
						if (isExiting) return null;
						Monitor.Wait(requests);
					}
					
					request = requests[head];
					// Clearing the slot drops the buffer's reference, so the taken request is not
					// kept alive by the queue.
					requests[head] = null;
					head = (head + 1) % requests.Length;
					count--;
				}
				catch (ThreadInterruptedException) { }
				finally
				{
					Monitor.PulseAll(requests);
					Monitor.Exit(requests);
				}
				
				return request;
			}
		}

		#endregion Channel class


		#region Client class
		//------------------------------------------------------------- 
		// Client class
		//------------------------------------------------------------- 
		private class Client
		{
			//------------------------------------------------------------- 
			// member
			//------------------------------------------------------------- 
			private Thread thread;
			private Channel channnel;
			private WorkRequest request;


			//------------------------------------------------------------- 
			// public method
			//------------------------------------------------------------- 

			//============================================================= 
			public Client(Channel _channel, WorkRequest _request)
			{
				// Each Client owns one thread whose only job is the possibly blocking PutRequest.
				thread  = new Thread(new ThreadStart(this.Run));
				channnel = _channel;
				request = _request;
			}


			//============================================================= 
			public void Run()
			{
				channnel.PutRequest(request);
			}


			//============================================================= 
			public void Start()
			{
				thread.Start();
			}
		}

		#endregion Client class


		#region Worker class
		//------------------------------------------------------------- 
		// Worker class
		//------------------------------------------------------------- 
		private class Worker
		{
			//------------------------------------------------------------- 
			// member
			//------------------------------------------------------------- 
			private Thread thread;
			private Channel channel;
			private bool isExit;


			//------------------------------------------------------------- 
			// public method
			//------------------------------------------------------------- 

			//============================================================= 
			public Worker(Channel _channel)
			{
				thread  = new Thread(new ThreadStart(this.Run));
				channel = _channel;
			}


			//============================================================= 
			public void Run()
			{
				while (true)
				{
					// The exit flag is checked only between requests. A worker waiting in
					// TakeRequest is woken when the channel exits.
					if (isExit)
					{
						return;
					}

					WorkRequest request = channel.TakeRequest();
					if (request == null)
					{
						continue;
					}

					// Execute runs outside the channel lock, so a slow request does not hold up
					// producers.
					request.Execute();
				}
			}


			//============================================================= 
			public void Start()
			{
				thread.Start();
			}


			//============================================================= 
			public void Exit()
			{
				isExit = true;
			}
		}

		#endregion Worker class


		//------------------------------------------------------------- 
		// private method
		//------------------------------------------------------------- 

		//============================================================= 
		private WorkerThread()
		{
			// The worker count is the processor count clamped to 1..MAX_WORKERS; with 8 cores and
			// MAX_WORKERS at 1 this gives 1.
			int cnt = SystemInfo.processorCount;
			if (cnt < 1) cnt = 1;
			else if (MAX_WORKERS < cnt) cnt = MAX_WORKERS;

			workerThreads = cnt;
		}


		//============================================================= 
		~WorkerThread()
		{
			// The finalizer sets the exit flags and wakes waiting workers.
			Exit();
		}


		//============================================================= 
		private void Initialize()
		{
			// Workers start as soon as the channel exists; Instance calls this right after
			// construction.
			channel = new Channel(workerThreads, MAX_REQUEST);
			channel.StartWorkers();
		}

		#endregion インスタンス


		//------------------------------------------------------------- 
		// public
		//------------------------------------------------------------- 
		public static WorkerThread Instance
		{
			get
			{
				// Creates and initializes the pool on first use, and again after Exit has cleared
				// it.
				if (instance == null)
				{
					instance = new WorkerThread();
					instance.Initialize();
				}
				
				return instance;
			}
		}


		//============================================================= 
		public void  PushRequest(WorkRequest _request)
		{
			// Returns immediately; separately pushed requests are not ordered, since each Client
			// thread races for the lock.
			new WorkerThread.Client(channel, _request).Start();
		}


		//============================================================= 
		public void Exit()
		{
			if (channel != null)
			{
				channel.ExitWorkers();
				// Clearing channel makes a second Exit, such as the one from the finalizer, do
				// nothing.
				channel = null;
			}
			
			if (instance == this) instance = null;
		}


		//------------------------------------------------------------- 
		// buffer
		//------------------------------------------------------------- 
		private Channel channel;                              
		private int workerThreads;
		private const int MAX_WORKERS = 1;
		private const int MAX_REQUEST = 16;
		//------------------------------------------------------------- 
		//------------------------------------------------------------- 
	}
}
