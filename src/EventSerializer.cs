/*
 * Runs queued delegates one after another on a thread-pool worker, in the order they were added.
 * At most one worker runs at a time: AddMessage starts one only when none is active. The worker
 * clears the flag under the same lock when the queue is empty, so no item is left waiting.
 */
using System.Collections.Generic;
using System.Threading;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.GeneralFunctionLibrary
{

	public class EventSerializer
	{
		private readonly Queue<EventSerializerDelegate> _messageQueue =
			new Queue<EventSerializerDelegate>();
		private bool _processingWork;

		public void AddMessage(EventSerializerDelegate theDel)
		{
			lock(_messageQueue)
			{
			_messageQueue.Enqueue(theDel);

			if(_processingWork) return;

			_processingWork = true;
			ThreadPool.UnsafeQueueUserWorkItem(ProcessQueuedItems, null);
			}
		}

		public void Stop(){
		}

		private void ProcessQueuedItems(object ignored) {
			while(true)
			{
				EventSerializerDelegate nextItem;
				lock(_messageQueue) {
					if(_messageQueue.Count == 0) {
						_processingWork = false;
						break;
					}
					nextItem = _messageQueue.Dequeue();
				}
				// Null entries are dropped without stopping the worker.
				if(nextItem == null) {
					continue;
				}
				var invocationList = nextItem.GetInvocationList();
				// Each target is called separately, so an exception from one is logged and the
				// rest still run.
				foreach(EventSerializerDelegate handler in invocationList)
				{
					try
					{
						handler();
					}
					catch(System.Exception e) {
						Logger.Logger.LogError("Exception thrown by target of delegate.", e);
					}
				}
			}
		}
	}
}
