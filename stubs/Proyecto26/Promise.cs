// Stand-in for the promise types Proyecto26's RestClient returns (IPromise, IPromise<T>).
using System;
using System.Collections.Generic;

namespace Proyecto26
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    /// <summary>
    /// Handlers attached while pending run when the promise settles, on the thread that settles it;
    /// handlers attached after it settled run at once. A rejection with nothing attached is logged once.
    /// Promise&lt;object&gt; is the non-generic promise.
    /// </summary>
    internal sealed class Promise<T> : IPromise<T>, IPromise
    {
        private readonly object gate = new object();
        private List<Action> handlers = new List<Action>();
        private bool settled, rejected, handled;
        private T value;
        private Exception error;

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise<object>();
            Attach(() =>
            {
                if (rejected) next.Reject(error);
                else next.RunThenSettle(() => onResolved(value));
            });
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise<object>();
            Attach(() =>
            {
                if (rejected) next.RunThenSettle(() => onRejected(error));
                else next.Resolve(null);
            });
            return next;
        }

        public void Resolve(T result) => Settle(false, result, null);

        public void Reject(Exception exception) => Settle(true, default, exception);

        /// <summary>Runs a callback; resolves this promise if it returns, rejects it with what it throws.</summary>
        private void RunThenSettle(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Settle(true, default, e);
                return;
            }
            Settle(false, default, null);
        }

        private void Attach(Action handler)
        {
            lock (gate)
            {
                handled = true;
                if (!settled)
                {
                    handlers.Add(handler);
                    return;
                }
            }
            handler();
        }

        private void Settle(bool isRejected, T result, Exception exception)
        {
            List<Action> toRun;
            lock (gate)
            {
                if (settled) return;
                settled = true;
                rejected = isRejected;
                value = result;
                error = exception;
                toRun = handlers;
                handlers = null;
            }
            foreach (Action handler in toRun)
                handler();
            if (isRejected && toRun.Count == 0)
                ReportIfUnhandled();
        }

        private void ReportIfUnhandled()
        {
            lock (gate)
            {
                if (handled) return;
                handled = true;
            }
            UnityEngine.Debug.LogError("Unhandled rejection: " + error.Message);
        }
    }
}
