using System;
using System.Collections.Generic;

namespace GalraLin.SDK
{
    /// <summary>
    /// The SDK's MonoBehaviour: queues work from any thread and runs it in Update, once a frame.
    /// </summary>
    public class NZUnityController : UnityEngine.MonoBehaviour
    {
        private readonly Queue<Action> mainThreadQueue = new Queue<Action>();

        public void RunOnMainThread(Action action)
        {
            lock (this.mainThreadQueue)
            {
                this.mainThreadQueue.Enqueue(action);
            }
        }

        public void Update()
        {
            Action[] actions;
            lock (this.mainThreadQueue)
            {
                actions = this.mainThreadQueue.ToArray();
                this.mainThreadQueue.Clear();
            }
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
