/*
 * Forwards toast and alert-dialog calls to the UnityAndroidExtras singleton and initializes it in
 * Start. While enabled, it listens to the singleton's alert button events, and its handlers only
 * log the clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AndroidExtras : MonoBehaviour
{
    public void showToast(string text)
    {
        // The duration argument is passed through as given.
        UnityAndroidExtras.instance.makeToast(text, 1);
    }

    public void showAlertDialog(string alertText, string okText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText);
    }

    public void showAlertDialog(string alertText, string okText, string cancelText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
    }

    void OnEnable()
    {
        // Handlers are removed again in OnDisable, so a disabled or destroyed component does not
        // stay subscribed to the static events.
        UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
    }

    void OnDisable()
    {
        UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after OnEnable, so the handlers are already attached when Init is called.
        UnityAndroidExtras.instance.Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onAlertButtonClicked()
    {
        Debug.Log("positive clicked");
    }

    public void onAlertNegativeButtonClicked()
    {
        Debug.Log("negative clicked");
    }
}
