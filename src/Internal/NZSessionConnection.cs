/*
 * Keeps one WebSocket session to a server, matches each reply to the request that caused it by
 * transaction number, and hands push messages to registered listeners. Send stores a transaction
 * with a timeout timer whenever a callback is given. A reply carrying that txNo in its header, a
 * timeout or a reset each removes the entry and calls the callback once on the main thread. Frames
 * arrive on the socket's thread and are parsed there, but callbacks and transaction lookups are
 * posted to the main thread through NZCore. Open closes any earlier socket first, which fails its
 * pending transactions.
 */
using System;
using System.Collections.Generic;
using WebSocketSharp;
using GalraLin.Common;
using GalraLin.SDK;

namespace GalraLin.Internal
{
    public sealed class NZSessionConnection
    {
        private static readonly string keyOnlinePushMessageUri_v1 = "push://v1/online/onMessage";
        private static readonly string keyOnlinePushMessageUri_v2 = "push://v2/online/onMessage";

        /// <summary>
        /// When true, a reply whose txNo matches no pending transaction is passed to the push
        /// listeners instead of being dropped.
        /// </summary>
        public bool isGameSession { get; private set; }
        
        private List<Action<string, Dictionary<string, object>>> onlinePushListenerList;
        /// <summary>
        /// Pending requests keyed by transaction number; an entry exists only for a request sent
        /// with a callback, and it leaves on reply, timeout or reset.
        /// </summary>
        private Dictionary<int, NZTransaction> transactions;

        private WebSocket ws;

        internal NZSessionConnection(bool isGameSession = false)
        {
            transactions = new Dictionary<int, NZTransaction>();
            onlinePushListenerList = new List<Action<string, Dictionary<string, object>>>();
            this.isGameSession = isGameSession;
        }

        public bool IsOpen()
        {
            // The connection counts as open only when a socket exists and the library reports it
            // alive, so this is false before the first Open and after Close.
            if (ws == null ||
                ws.IsAlive == false) return false;
            return true;
        }

        public void Open(string serverAddress)
        {
            NZDebug.Verbose("NZSessionConnection::Open : " + serverAddress);

            // Close runs first so that the transactions of an earlier socket are failed and that
            // socket is closed before it is replaced.
            Close();
            ws = new WebSocket(serverAddress);
            ws.OnOpen += OnOpen;
            ws.OnMessage += OnMessage;
            ws.OnError += OnError;
            // The handlers are attached before connecting so that they see the open event and the
            // first frames.
            ws.Connect();
        }

        public void Close()
        {
            // Pending transactions are failed before the socket goes away, so no callback keeps
            // waiting for a reply that can no longer arrive.
            ResetTransactions();

            if (ws != null) ws.Close();
            ws = null;
        }

        public void ResetTransactions() // Timeout error all requests
        {
            // The map is swapped for a fresh one first, so requests sent after this point register
            // in the new map and are not failed along with the old ones.
            Dictionary<int, NZTransaction> oldTransactions = this.transactions;
            this.transactions = new Dictionary<int, NZTransaction>();
            foreach (var pair in oldTransactions)
            {
                NZTransaction transaction = pair.Value;
                // Timers are stopped at once on this thread so that none of them fires OnTimeout
                // for a transaction that is about to be failed here.
                transaction.StopTimeoutTimer();
            }

            NZCore.instance.RunOnMainThread(() =>
            {
                foreach (var pair in oldTransactions)
                {
                    NZTransaction transaction = pair.Value;

                    var transactionCallback = transaction.callback;
                    if (transactionCallback != null)
                        try
                        {
                            // Each waiting caller gets result code 2001 with no content, the same
                            // result OnTimeout delivers; an exception from one callback is logged
                            // and the loop goes on to the others.
                            transactionCallback(new NZResult(2001), null);
                        }
                        catch (Exception e)
                        {
                            NZDebug.Exception(e);
                        }

                    transaction.StopTimeoutTimer();
                }
            });
        }

        void OnOpen(object sender, EventArgs eventArgs)
        {
            NZDebug.Debug("NZSessionConnection::OnOpen : " + eventArgs);
        }

        void OnMessage(object sender, MessageEventArgs messageEventArgs)
        {
            NZDebug.Debug("NZSessionConnection::OnMessage : " + messageEventArgs.Data);

            var jsonData = messageEventArgs.Data;
            try
            {
                // A frame must be a JSON array of URI, header object and body object; any other
                // shape throws a cast or index exception, which the outer catch logs, and the
                // frame is dropped.
                var obj = NZJson.JsonToObject<List<object>>(jsonData);
                var uri = (string)obj[0];
                var header = (Dictionary<string, object>)obj[1];
                var body = (Dictionary<string, object>)obj[2];

                // Either version of the push URI counts, and the comparison ignores case.
                if (uri.Equals(keyOnlinePushMessageUri_v1, StringComparison.OrdinalIgnoreCase) || uri.Equals(keyOnlinePushMessageUri_v2, StringComparison.OrdinalIgnoreCase))
                {
                    // The listeners are read from a copy taken under the lock that Add and Remove
                    // take, since the main thread may change the list while this thread reads it.
                    Action<string, Dictionary<string, object>>[] listeners;
                    lock (onlinePushListenerList) listeners = onlinePushListenerList.ToArray();
                    foreach (var listener in listeners)
                    {
                        // Each listener gets its own main-thread post, and all of them share the
                        // same uri and body objects.
                        NZCore.instance.RunOnMainThread(() =>
                        {
                            if (listener != null)
                                try
                                {
                                    listener(uri, body);
                                }
                                catch (Exception e)
                                {
                                    NZDebug.Exception(e);
                                }
                        });
                    }
                }
                else
                {
                    NZCore.instance.RunOnMainThread(() =>
                    {
                        // On this path a frame without a txNo header is ignored.
                        if (header.ContainsKey("txNo"))
                        {
                            // The cast expects the parsed number boxed as a long; unboxing it
                            // straight to int would throw.
                            var transactionNo = (int)(long)header["txNo"];

                            if (transactions.ContainsKey(transactionNo))
                            {
                                // Transaction
                                var transaction = transactions[transactionNo];
                                if (transaction != null)
                                {
                                    var transactionCallback = transaction.callback;

                                    // The timer is stopped and the entry removed before the
                                    // callback runs, so a late timeout finds no entry and calls
                                    // nothing.
                                    transaction.StopTimeoutTimer();
                                    transactions.Remove(transactionNo);

                                    // A reply lacking status or desc still ends the transaction
                                    // but calls no callback; content is optional and stays null
                                    // when absent.
                                    if (transactionCallback != null &&
                                        body.ContainsKey("status") && body.ContainsKey("desc"))
                                    {
                                        var status = (int)(long)body["status"];
                                        var desc = (string)body["desc"];
                                        Dictionary<string, object> content = null;
                                        if (body.ContainsKey("content"))
                                            content = (Dictionary<string, object>)body["content"];
                                        try
                                        {
                                            transactionCallback(new NZResult(status, desc), content);
                                        }
                                        catch (Exception e)
                                        {
                                            NZDebug.Exception(e);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // On a game session an unmatched transaction number is treated as
                                // a server message and given to the push listeners, called here
                                // directly on the main thread; other sessions drop it.
                                if (isGameSession)
                                {
                                    NZDebug.Debug("GameServerMessage : " + uri);
                                    // A copy is walked, so a listener may unregister itself
                                    // while it runs.
                                    foreach (var listener in onlinePushListenerList.ToArray())
                                    {
                                        listener(uri, body);
                                    }
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }

        void OnError(object sender, ErrorEventArgs errorEventArgs)
        {
            NZDebug.Error("NZSessionConnection::OnError : " + errorEventArgs.Message);
        }

        public void SendPing()
        {
            try
            {
                NZDebug.Debug("NZSessionConnection::SendPing()");
                // The websocket-sharp Ping reports whether a pong came back, and the result is
                // only logged.
                var result = ws.Ping();
                NZDebug.Debug("NZSessionConnection::SendPing() result : " + (result ? "true" : "false"));
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }

        public void Send(NZSessionRequest request, Action<NZResult, Dictionary<string, object>> callback)
        {
            try
            {
                // Register transaction
                var transaction = new NZTransaction(request, callback);
                // Every request gets a transaction object, but only one with a callback is stored
                // and timed; without a callback the request is sent and any reply with its txNo
                // finds no entry.
                if (callback != null)
                {
                    // Indexer assignment replaces an entry with the same transaction number
                    // instead of throwing.
                    transactions[transaction.transactionNo] = transaction;
                    NZDebug.Verbose("transaction registered : " + transaction);
                }

                var json = transaction.request.RequestString();
                NZDebug.Debug("NZSessionConnection::Send(" + json + ")");
                // Start transaction timer
                // The entry is registered and its timer started before sending, so a fast reply can
                // already find it and a send that throws still ends in a timeout.
                if (callback != null) transaction.StartTimeoutTimer(OnTimeout);
                ws.Send(json);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown to the caller.
                NZDebug.Exception(e);
            }
        }

        void OnTimeout(NZTransaction transaction)
        {
            try
            {
                NZDebug.Error("NZSessionConnection::OnTimeout(" + transaction + ")");

                // The timer event moves to the main thread, where the map lookup decides whether
                // the transaction is still pending; if a reply or reset already removed it, no
                // callback runs.
                NZCore.instance.RunOnMainThread(() =>
                {
                    var transactionNo = transaction.transactionNo;
                    if (transactions.ContainsKey(transactionNo))
                    {
                        var transactionCallback = transaction.callback;

                        if (transactionCallback != null)
                            try
                            {
                                transactionCallback(new NZResult(2001), null);
                            }
                            catch (Exception e)
                            {
                                NZDebug.Exception(e);
                            }
                    }

                    // Removal runs whether or not the entry was found; removing a missing key does
                    // nothing.
                    transactions.Remove(transactionNo);
                });
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }

        public void AddOnlinePushListener(Action<string, Dictionary<string, object>> listener)
        {
            try
            {
                // A listener added twice is called twice for each message.
                lock (onlinePushListenerList) onlinePushListenerList.Add(listener);
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }
        
        public void RemoveOnlinePushListener(Action<string, Dictionary<string, object>> listener)
        {
            try
            {
                // Remove drops only the first matching occurrence, so a listener added twice needs
                // two removals.
                lock (onlinePushListenerList) onlinePushListenerList.Remove(listener);
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }
    }
}
