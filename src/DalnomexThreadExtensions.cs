/*
 * Provides two distinct marker objects and extension methods that wrap a routine in a DalnomexTask and
 * start that task as a Unity coroutine, optionally giving the caller the task.
 */
using System.Collections;
using UnityEngine;

public static class DalnomexTheading {
    public static readonly object JumpToUnity;
    public static readonly object JumpBack;

    static DalnomexTheading()
    {
        // Each marker is a separate object, so code can match it only by reference.
        JumpToUnity = new object();
        JumpBack    = new object();
    }
}

public static class DalnomexThreadMonoBehaviourExtensions {
    public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out DalnomexTask task) {
        task = new DalnomexTask(routine);
        return behaviour.StartCoroutine(task);
    }
    
    public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine) {
        DalnomexTask task;
        return behaviour.StartCoroutineAsync(routine, out task);
    }
}
