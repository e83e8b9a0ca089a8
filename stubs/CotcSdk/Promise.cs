// Stand-in for CotcSdk's Promise<T> and Done (XtraLife client library). The server stand-in
// answers at once, so a promise is settled when it is made; as with the real client, its
// callbacks run on the main thread on a later frame, when a CotcGameObject next updates.
using System;
using System.Collections.Generic;

namespace CotcSdk
{
    public class Promise<T>
    {
        readonly T value;
        readonly Exception error;

        internal Promise(T value) { this.value = value; }
        internal Promise(Exception error) { this.error = error; }

        public void Done(Action<T> onResolved, Action<Exception> onRejected = null)
        {
            Answers.queue.Add(() =>
            {
                if (error == null)
                    onResolved(value);
                else if (onRejected != null)
                    onRejected(error);
            });
        }

        /// <summary>Runs on failure only; the promise stays failed, so a later Done does not run.</summary>
        public Promise<T> Catch(Action<Exception> onRejected)
        {
            Answers.queue.Add(() =>
            {
                if (error != null)
                    onRejected(error);
            });
            return this;
        }
    }

    /// <summary>Callbacks waiting for the next CotcGameObject update, in the order they were given.</summary>
    static class Answers
    {
        internal static List<Action> queue = new List<Action>();

        internal static void RunAll()
        {
            List<Action> ready = queue;
            queue = new List<Action>();
            foreach (Action callback in ready)
                callback();
        }
    }

    /// <summary>The answer of a request that returns no value.</summary>
    public class Done
    {
        readonly Bundle serverData;

        internal Done(Bundle serverData)
        {
            this.serverData = serverData;
        }

        public override string ToString() { return serverData.ToString(); }
    }
}
