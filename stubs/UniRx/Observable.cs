// Stand-in for UniRx's UniRx.Observable operators: Where hands on to System.Reactive (Subscribe(Action) comes from System.Reactive's System.ObservableExtensions).
using System;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return System.Reactive.Linq.Observable.Where(source, predicate);
        }
    }
}
