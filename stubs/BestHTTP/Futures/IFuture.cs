// Stand-in for BestHTTP's BestHTTP.Futures.IFuture<T>: a value that arrives later, with callbacks for success, error and completion.
using System;

namespace BestHTTP.Futures
{
    public interface IFuture<T>
    {
        FutureState state { get; }

        T value { get; }

        Exception error { get; }

        IFuture<T> OnSuccess(FutureValueCallback<T> callback);

        IFuture<T> OnError(FutureErrorCallback callback);

        IFuture<T> OnComplete(FutureCallback<T> callback);
    }
}
