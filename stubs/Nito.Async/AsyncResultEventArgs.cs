// Stand-in for the Nito.Async library (not served): the event arguments of an asynchronous
// operation that gives a result. Written from its callers only.
using System;
using System.ComponentModel;

namespace Nito.Async
{
    /// <summary>Either Result or Error is set.</summary>
    public class AsyncResultEventArgs<T> : AsyncCompletedEventArgs
    {
        public AsyncResultEventArgs(T result) : base(null, false, null)
        {
            Result = result;
        }

        public AsyncResultEventArgs(Exception error) : base(error, false, null)
        {
        }

        public T Result { get; }
    }
}
