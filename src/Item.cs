/*
 * Keeps a button's persistent onClick listeners switched off until its item is unlocked. An item
 * counts as unlocked if a PlayerPrefs key named after the GameObject is already 1, if the lock
 * image is hidden, or once an ad started by a click finishes. After unlocking, the lock image is
 * hidden and the listeners run again.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using UnityEngine.Events;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class Item : MonoBehaviour
{
    public Image _lock;

    void Start()
    {
        var item = gameObject.name;
        GetComponent<Button>().OnClickAsObservable()
                              .Do(_ => AdPopup.Show())
                              .SelectMany(__ => AdPopup.Result.Take(1).Where(r => r == ShowResult.Finished).Do(_ =>
                              {
                                  PlayerPrefs.SetInt(item, 1);
                              }).Select(_ => true))
                              .StartWith(PlayerPrefs.GetInt(item, 0) == 1 || !_lock.gameObject.activeSelf)
                              .DoOnSubscribe(() => SetPersistentListenerState(UnityEventCallState.Off))
                              .Where(unlock => unlock)
                              .Take(1)
                              .Do(_ =>
                              {
                                  _lock.gameObject.SetActive(false);
                              })
                              .Subscribe(_ => SetPersistentListenerState(UnityEventCallState.RuntimeOnly));
    }

    private void SetPersistentListenerState(UnityEventCallState state)
    {
        Observable.Range(0, GetComponent<Button>().onClick.GetPersistentEventCount()).Subscribe(i => GetComponent<Button>().onClick.SetPersistentListenerState(i, state));
    }
}
