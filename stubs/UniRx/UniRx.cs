// Stand-in for UniRx: the members the project calls, handed on to System.Reactive.
// Values observed on the main thread are queued to the host and delivered in its next frame.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using UnityEngine;
using UniRx.Triggers;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Scheduler
    {
        public static IScheduler ThreadPool => ThreadPoolScheduler.Instance;
    }

    public sealed class Subject<T> : ISubject<T>
    {
        readonly System.Reactive.Subjects.Subject<T> subject = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) => subject.OnNext(value);

        public void OnError(Exception error) => subject.OnError(error);

        public void OnCompleted() => subject.OnCompleted();

        public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, IScheduler scheduler) => Rx.SubscribeOn(source, scheduler);

        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) => Rx.Publish(source);

        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) => Rx.RefCount(source);

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) =>
            Rx.Create<T>(observer => source.Subscribe(
                value => Host.Post(() => observer.OnNext(value)),
                error => Host.Post(() => observer.OnError(error)),
                () => Host.Post(observer.OnCompleted)));

        // Disposed when the component's object is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            // Each call adds a separate DisposeOnDestroy component in this stub. UniRx instead
            // reuses one destroy trigger per object and disposes at once when the component is
            // null.
            component.gameObject.AddComponent<DisposeOnDestroy>().disposable = disposable;
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    public class DisposeOnDestroy : MonoBehaviour
    {
        internal IDisposable disposable;

        void OnDestroy() => disposable.Dispose();
    }
}
