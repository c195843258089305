/*
 * Gives each outgoing request a process-wide increasing number and writes that number into the
 * request. It can also run a one-shot timer that hands the transaction back if no reply has come
 * in time; the owner stops the timer once the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalraLin.SDK;

namespace GalraLin.Internal
{
    /// <summary>
    /// A request awaiting its reply, numbered in its header's txNo.
    /// </summary>
    internal sealed class NZTransaction
    {
        internal static int timeoutMilliseconds = 10000;

        private static int lastTransactionNo;

        private Timer timer;

        public int transactionNo { get; private set; }

        public NZSessionRequest request { get; private set; }

        public Action<NZResult, Dictionary<string, object>> callback { get; private set; }

        public NZTransaction(NZSessionRequest request, Action<NZResult, Dictionary<string, object>> callback)
        {
            // Interlocked keeps the numbers unique across threads. The first number is 1, and
            // after int.MaxValue it wraps to int.MinValue.
            this.transactionNo = Interlocked.Increment(ref lastTransactionNo);
            this.request = request;
            this.request.transactionNo = this.transactionNo;
            this.callback = callback;
        }

        public void StartTimeoutTimer(Action<NZTransaction> onTimeout)
        {
            // Fires once, on a thread-pool thread and not the main thread. The static timeout is
            // read here, so changing it affects only timers started later.
            this.timer = new Timer(state => onTimeout(this), null, timeoutMilliseconds, Timeout.Infinite);
        }

        public void StopTimeoutTimer()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }
    }
}
