// Replaces UniRx's Unity bridge (UnityEngineBridge): the triggers and extensions that this scene
// calls, over the engine stand-in's lifecycle and pointer events.
using System;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx.Triggers
{
    public class ObservableTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        internal readonly Subject<Unit> down = new(), up = new(), enable = new(), disable = new(), destroy = new();

        public void OnPointerDown(PointerEventData eventData) => down.OnNext(Unit.Default);
        public void OnPointerUp(PointerEventData eventData) => up.OnNext(Unit.Default);
        void OnEnable() => enable.OnNext(Unit.Default);
        void OnDisable() => disable.OnNext(Unit.Default);
        void OnDestroy() => destroy.OnNext(Unit.Default);

        internal static ObservableTrigger Of(Component c) => c.GetComponent<ObservableTrigger>() ?? c.gameObject.AddComponent<ObservableTrigger>();
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>
        /// Pointer events arrive as Unit here, whereas UniRx's OnPointerDownAsObservable and
        /// OnPointerUpAsObservable give the PointerEventData.
        /// </summary>
        public static IObservable<Unit> OnPointerDownAsObservable(this Component component) => ObservableTrigger.Of(component).down;
        public static IObservable<Unit> OnPointerUpAsObservable(this Component component) => ObservableTrigger.Of(component).up;
        public static IObservable<Unit> OnEnableAsObservable(this GameObject gameObject) => ObservableTrigger.Of(gameObject.transform).enable;
    }
}

namespace UniRx
{
    public static class UnityBridgeExtensions
    {
        /// <summary>Disposed when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            ObservableTrigger.Of(component).destroy.Subscribe(_ => disposable.Dispose());
            return disposable;
        }

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component) =>
            source.TakeUntil(ObservableTrigger.Of(component).disable);

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Observable.Create<Unit>(observer =>
        {
            UnityAction call = () => observer.OnNext(Unit.Default);
            button.onClick.AddListener(call);
            return Disposable.Create(() => button.onClick.RemoveListener(call));
        });
    }
}
