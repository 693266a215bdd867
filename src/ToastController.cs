/*
 * Any code can post a toast through the static ShowToast, which only queues the text. Each frame
 * Update drains that shared queue, keeping only the newest message, quick-hides every toast under
 * this object, and spawns a new toast from the prefab as its child.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToastController : MonoBehaviour
{
    static readonly Queue<string> _queue = new Queue<string>();

    public Toast ToastPrefab;

    private void Update()
    {
        string toastText = null;

        // Older messages queued in the same frame are discarded.
        while (_queue.Count > 0)
        {
            toastText = _queue.Dequeue();
        }

        if (toastText != null)
        {
            foreach (var toast in gameObject.GetComponentsInChildren<Toast>()) 
            {
                toast.QuickHide();
            }

            CreateAndShowToast(toastText);
        }
    }

    private void CreateAndShowToast(string message)
    {
        var toast = Instantiate(ToastPrefab);
        toast.transform.SetParent(transform, false);

        toast.ToastDestroyed += Toast_ToastDestroyed;
        toast.SetText(message);
        toast.Show();
    }

    void Toast_ToastDestroyed(object sender, System.EventArgs e)
    {
        if (sender != null)
        {
            ((Toast)sender).ToastDestroyed -= Toast_ToastDestroyed;
        }
    }

    static public void ShowToast(string text)
    {   
        _queue.Enqueue(text);
    }
}
