/*
 * Queue whose Dequeue blocks until an item arrives or Stop is called. Once stopped, Dequeue
 * returns default(T). readerLock lets only one consumer wait at a time. The queue's own lock
 * guards the items and the resetting of the manual-reset event that signals arrivals.
 */
using System.Collections.Generic;
using System.Threading;
using System;

namespace Selsatia.BaseSystem.Collection
{
    public class BlockingQueue<T>
    {
        bool stopped;
        readonly Queue<T> queue = new Queue<T>();
        readonly ManualResetEvent enqueueEvent = new ManualResetEvent(false);
        readonly object readerLock = new object();

        public BlockingQueue()
        {
            stopped = false;
        }

        public T Dequeue()
        {
            lock (readerLock)
            {
                if (stopped)
                    return default(T);

                int count;

                lock (queue)
                {
                    count = queue.Count;

                    // The event is reset under the queue lock, so any Enqueue that follows sets it
                    // again.
                    if (count == 0)
                        enqueueEvent.Reset();
                }

                if (count == 0)
                {
                    enqueueEvent.WaitOne();

                    if (stopped)
                        return default(T);
                }

                lock (queue)
                {
                    if (stopped)
                        return default(T);

                    return queue.Dequeue();
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (queue)
            {
                // Enqueue after Stop throws, while Dequeue after Stop returns default(T) even if
                // items remain.
                if (stopped)
                    throw new Exception("Already Stop called.");

                queue.Enqueue(item);
                enqueueEvent.Set();
            }
        }

        public void Stop()
        {
            stopped = true;
            enqueueEvent.Set();
        }
    }
}
