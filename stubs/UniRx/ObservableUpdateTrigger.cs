// Stand-in for UniRx's UniRx.Triggers (UpdateAsObservable, ObservableUpdateTrigger): a stream that fires on each Update the engine stand-in runs on the object and completes when the object is destroyed; built on System.Reactive's Subject.
using System;
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        /// <summary>
        /// One trigger per GameObject, added on first use; every stream asked for shares it.
        /// </summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            ObservableUpdateTrigger trigger = component.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
            }
            return trigger.UpdateAsObservable();
        }
    }

    public class ObservableUpdateTrigger : MonoBehaviour
    {
        private Subject<Unit> update;

        public IObservable<Unit> UpdateAsObservable()
        {
            if (update == null)
            {
                update = new Subject<Unit>();
            }
            return update;
        }

        void Update()
        {
            if (update != null)
            {
                update.OnNext(Unit.Default);
            }
        }

        // Completing the stream ends every subscription made on it, so nothing outlives the object.
        void OnDestroy()
        {
            if (update != null)
            {
                update.OnCompleted();
            }
        }
    }
}
