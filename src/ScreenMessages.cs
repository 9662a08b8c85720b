using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows queued messages one after another in Panel_Messages, each for its time.
/// </summary>
public class ScreenMessages : MonoBehaviour
{
    public static ScreenMessages SM;
    GameObject panel;
    Text text;
    Queue<string> messages = new Queue<string>();
    Queue<float> times = new Queue<float>();

    void Awake()
    {
        SM = this;
        // Panel_Messages must be a direct child of this object.
        panel = transform.Find("Panel_Messages").gameObject;
        text = panel.GetComponentInChildren<Text>(true);
    }

    public void AddScreenMessage(string message, int type, float time)
    {
        messages.Enqueue(message);
        times.Enqueue(time);
        // Starts the loop only for the first queued message. The message on show stays queued
        // until its time ends, so one loop serves the rest.
        if (messages.Count == 1)
        {
            StartCoroutine(show_messages());
        }
    }

    IEnumerator show_messages()
    {
        while (messages.Count > 0)
        {
            text.text = messages.Peek();
            panel.SetActive(true);
            yield return new WaitForSeconds(times.Peek());
            // The message is removed only after its time has passed.
            messages.Dequeue();
            times.Dequeue();
        }
        // Hidden once the queue is empty.
        panel.SetActive(false);
    }
}
