/*
 * Shows a question box whose yes and no buttons can each be hidden; Setup stores a callback that
 * only the yes button runs, while no just hides the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-match question box with optional yes and no buttons.
/// </summary>
public class OL_Popup : MonoBehaviour
{
    public Text textMessage;
    public GameObject buttonYes;
    public GameObject buttonNo;
    Action onYes;

    public void Setup(string text, bool showYes, bool showNo, Action onYes)
    {
        textMessage.text = text;
        buttonYes.SetActive(showYes);
        buttonNo.SetActive(showNo);
        this.onYes = onYes;
        gameObject.SetActive(true);
    }

    public void OnClickYes()
    {
        gameObject.SetActive(false);
        // The box is hidden before the callback runs, so the callback can call Setup to open
        // another question without it being hidden again.
        if (onYes != null) onYes();
    }

    public void OnClickNo()
    {
        gameObject.SetActive(false);
    }
}
