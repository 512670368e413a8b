/*
 * Callback signatures for futures: one receives the whole future, one its value, one an Exception.
 */
using System;

namespace BestHTTP.Futures
{
    public delegate void FutureCallback<T>(IFuture<T> future);

    public delegate void FutureValueCallback<T>(T value);

    public delegate void FutureErrorCallback(Exception error);
}
