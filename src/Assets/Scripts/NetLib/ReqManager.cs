/*
 * Runs queued requests with a cap on how many are in flight at once: AddLoadQueue fills the queue,
 * Begin arms a batch, and Update on the lazily created singleton starts requests, drops finished
 * ones, and calls the end delegate once the queue and active list are both empty.
 */
using UnityEngine;
using System.Collections;
using NetLib;
using System.Collections.Generic;

namespace NetLib
{
	internal class ReqManager : MonoBehaviour
	{
		private static ReqManager _instance = null;

		// delegate.
		public delegate void DelegateQueueEnd(object userData);

		// members.
		private DelegateQueueEnd _delegateEnd;
		private object _delegateUserData;
		private int _beginCount;

		//
		private Queue<ReqBase> _jobQueue = new Queue<ReqBase>();
		private List<ReqBase> _jobActive = new List<ReqBase>();

		private int _reqCountMax;

		//
		public int JobMax { get { return _beginCount; } }
		/// <summary>
		/// JobMax - JobNow gives the finished count; requests queued after Begin raise JobNow but
		/// not JobMax.
		/// </summary>
		public int JobNow { get { return _jobQueue.Count + _jobActive.Count; } }


		public static ReqManager Instance
		{
			get
			{
				if( _instance == null )
				{
					GameObject obj = new UnityEngine.GameObject( "NetReqManager" );
					UnityEngine.Object.DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<ReqManager>();
				}
				
				return _instance;
			}
		}

		// clear.
		public void Clear()
		{
			_jobActive.Clear();
			_jobQueue.Clear();
			_beginCount = 0;
			_reqCountMax = 0;
		}

		// public methods.
		public void AddLoadQueue( ReqBase req )
		{
			_jobQueue.Enqueue( req );
		}

		public void Begin(int reqCountMax, DelegateQueueEnd delegateQueueEnd = null, object userData = null  )
		{
			if( _jobQueue.Count == 0 )
			{
				return;
			}
			// A batch already running ignores Begin and keeps its first delegate; an empty queue
			// also returns without arming anything.
			if( _beginCount != 0 )
			{
				return;
			}

			_beginCount = _jobQueue.Count;
			_delegateEnd = delegateQueueEnd;
			_delegateUserData = userData;
			
			_reqCountMax = reqCountMax;
		}
		
		private bool DequeueStart()
		{
			if( _jobQueue.Count == 0 )
			{
				return false;
			}
			ReqBase req = _jobQueue.Dequeue();
			req.RequestAsync();
			_jobActive.Add( req );
			return true;
		}
		
		void Update()
		{
			if( _beginCount == 0 )
			{
				return;
			}
			
			// reqCountMax must be at least 1, or nothing starts and the batch never ends. Example:
			// 5 queued with a cap of 2 start 2 now; slots freed in this frame are refilled next
			// frame, since removal comes after starting.
			while ( _jobActive.Count < _reqCountMax  )
			{
				if( DequeueStart() == false )
					break;
			}

			_jobActive.RemoveAll( job => job.isDone );
			
			if( _jobQueue.Count == 0 && _jobActive.Count == 0 )
			{
				// all done. 終わりの知らせの中から次の Begin ができるように、呼ぶ前に空ける
				_beginCount = 0;
				if( _delegateEnd != null )
				{
					DelegateQueueEnd delegateEnd = _delegateEnd;
					object delegateUserData = _delegateUserData;
					_delegateEnd = null;
					_delegateUserData = null;
					delegateEnd( delegateUserData );
				}
			}
		}
	}
}
