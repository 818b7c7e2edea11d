using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's message box (Context.Confirm). One message shows at a time; a message added while
/// one shows waits its turn. This object stays active so it can be found; only panel shows and
/// hides.
/// </summary>
public class ConfirmBox : MonoBehaviour
{
    public GameObject panel;
    public Text textMessage;
    public Text textButton;
    public GameObject buttonClose;

    class Message { public string text, label; public Action onButton, onClose; public bool withClose; }

    readonly Queue<Message> queue = new Queue<Message>();
    Message current;

    public bool IsShowing { get { return current != null; } }

    /// <summary>A box with its own panel, texts and close button, for a scene that has none.</summary>
    public static ConfirmBox Create()
    {
        ConfirmBox box = new GameObject("ConfirmBox").AddComponent<ConfirmBox>();
        box.panel = Child("panel", box.transform);
        box.textMessage = Child("textMessage", box.panel.transform).AddComponent<Text>();
        box.textButton = Child("textButton", box.panel.transform).AddComponent<Text>();
        box.buttonClose = Child("buttonClose", box.panel.transform);
        box.panel.SetActive(false);
        return box;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    /// <summary>The button shows okLabel and runs onOk; there is no close button.</summary>
    public void AddOkMessage(string text, Action onOk, Action onClose, string okLabel)
    {
        Add(new Message { text = text, label = okLabel, onButton = onOk, onClose = onClose });
    }

    /// <summary>The button shows yesLabel and runs onYes; the close button runs onClose.</summary>
    public void AddMessageYesWithClose(string text, Action onYes, Action onClose, string yesLabel)
    {
        Add(new Message { text = text, label = yesLabel, onButton = onYes, onClose = onClose, withClose = true });
    }

    void Add(Message message)
    {
        queue.Enqueue(message);
        if (current == null) ShowNext();
    }

    public void OnClickButton() { if (current != null) Close(current.onButton); }

    public void OnClickClose() { if (current != null) Close(current.onClose); }

    // The box moves on before the callback runs, so a callback may add a message of its own.
    void Close(Action callback)
    {
        ShowNext();
        if (callback != null) callback();
    }

    void ShowNext()
    {
        current = queue.Count > 0 ? queue.Dequeue() : null;
        panel.SetActive(current != null);
        if (current == null) return;
        textMessage.text = current.text;
        textButton.text = current.label;
        buttonClose.SetActive(current.withClose);
    }
}
