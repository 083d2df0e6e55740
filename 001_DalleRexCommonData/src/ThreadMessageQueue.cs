using System;
using System.Collections.Generic;
using System.Threading;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
    /// <summary>
    /// A queue that one thread can read while others write. Adding an item equal to one already
    /// queued is skipped, and once Dispose is called it ignores Put and returns default from Get
    /// and Peek.
    /// </summary>
    public class ThreadMessageQueue<T>
    {
        private System.Collections.Generic.Queue<T> m_Queue;
        private AutoResetEvent m_AutoResetEvent = new AutoResetEvent(false);
        private bool m_bDisposed;
        private string m_Name;

        public ThreadMessageQueue()
        {
            m_Queue = new Queue<T>();
        }


        ~ThreadMessageQueue()
        {
            Dispose();
        }

        public string Name
        {
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return GetType().Name + "{ " + m_Name + " }";
        }

        /// <summary>
        /// Setting the event wakes a waiting Get or Peek so that it can see the disposed flag and
        /// leave its loop.
        /// </summary>
        public void Dispose()
        {
            m_bDisposed = true;
            m_AutoResetEvent.Set();
        }

        public int Count
        {
            get { return m_Queue.Count; }
        }

        /// <summary>
        /// Before adding, every queued item is compared with Equals, so each Put costs time in
        /// proportion to the queue length. The static Equals also compares a queued null item
        /// without throwing.
        /// </summary>
        public void Put(T message)
        {
            if (m_bDisposed)
            {
                return;
            }
            System.Threading.Monitor.Enter(m_Queue);
            foreach (T msg in m_Queue)
            {
                if (Equals(msg, message))
                {
                    // The message is already in the Queue
                    System.Threading.Monitor.Exit(m_Queue);
                    return;
                }
            }
            m_Queue.Enqueue(message);
            System.Threading.Monitor.Exit(m_Queue);
            // The event is set outside the lock, and only when an item was really added.
            m_AutoResetEvent.Set();
        }

        /// <summary>
        /// With bBlock true, this waits in steps of up to 100 ms until an item arrives or the queue
        /// is disposed. With bBlock false it checks once and returns default(T) when the queue is
        /// empty.
        /// </summary>
        public T Get(bool bBlock)
        {
            T msg = default(T);
            if (m_bDisposed)
            {
                return msg;
            }

            do
            {
                System.Threading.Monitor.Enter(m_Queue);

                if (m_Queue.Count > 0)
                {
                    msg = m_Queue.Dequeue();
                }

                System.Threading.Monitor.Exit(m_Queue);

                // The test against null means a value type whose default is a real value can never
                // be seen as missing, so blocking is built around reference types.
                if (msg == null)
                {
                    m_AutoResetEvent.WaitOne(bBlock ? 100 : 0, false);
                }
            }
            while (bBlock && msg == null && !m_bDisposed);   // Wait for a message

            return msg;
        }

        /// <summary>
        /// Waits the same way as Get, but leaves the item at the front of the queue.
        /// </summary>
        public T Peek(bool bBlock)
        {
            T msg = default(T);
            if (m_bDisposed)
            {
                return msg;
            }

            do
            {
                System.Threading.Monitor.Enter(m_Queue);

                if (m_Queue.Count > 0)
                {
                    msg = m_Queue.Peek();
                }

                System.Threading.Monitor.Exit(m_Queue);

                if (msg == null)
                {
                    m_AutoResetEvent.WaitOne(bBlock ? 100 : 0, false);
                }
            }
            while (bBlock && msg == null && !m_bDisposed);   // Wait for a message

            return msg;
        }
    }
}
