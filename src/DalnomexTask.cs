/*
 * The IEnumerator that StartCoroutineAsync hands to Unity. It steps the wrapped routine on the main
 * thread; after the routine yields DalnomexTheading.JumpBack its next steps run on a worker thread
 * until it yields DalnomexTheading.JumpToUnity, while Unity sees a plain yield null every frame.
 * Other values the routine yields are passed to Unity on the main thread and skipped on the worker.
 */
using System;
using System.Collections;
using System.Threading;

public class DalnomexTask : IEnumerator
{
    private readonly IEnumerator routine;
    // Set while the worker runs the routine; the worker clears it last, after its other writes.
    private volatile bool onWorker;

    public DalnomexTaskState State { get; private set; }

    public object Current { get; private set; }

    public DalnomexTask(IEnumerator routine)
    {
        this.routine = routine;
    }

    public bool MoveNext()
    {
        Current = null;

        if (onWorker)
        {
            return true;
        }

        if (State == DalnomexTaskState.Init)
        {
            State = DalnomexTaskState.Running;
        }

        while (State == DalnomexTaskState.Running)
        {
            if (!Step())
            {
                break;
            }

            if (routine.Current == DalnomexTheading.JumpBack)
            {
                onWorker = true;
                ThreadPool.QueueUserWorkItem(RunOnWorker);
                return true;
            }

            if (routine.Current != DalnomexTheading.JumpToUnity)
            {
                Current = routine.Current;
                return true;
            }
        }

        return false;
    }

    public void Reset()
    {
        throw new NotSupportedException("DalnomexTask can't be reset");
    }

    private void RunOnWorker(object state)
    {
        while (Step())
        {
            if (routine.Current == DalnomexTheading.JumpToUnity)
            {
                break;
            }
        }

        onWorker = false;
    }

    /// <summary>
    /// Moves the routine one step; false once it has ended or thrown.
    /// </summary>
    private bool Step()
    {
        try
        {
            if (routine.MoveNext())
            {
                return true;
            }
            State = DalnomexTaskState.Done;
        }
        catch (Exception e)
        {
            State = DalnomexTaskState.Error;
            Debugger.LogError(e);
        }

        return false;
    }
}
