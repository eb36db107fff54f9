/*
 * Named task with a state and a message, controlled through Start, Stop and Abort, each taking an
 * untyped argument.
 */
using System;

namespace ALRINOR.Zeno.Framework
{
    public interface ITaskTracker
    {
        string Name { get; }

        TaskState State { get; }

        string Message { get; }

        void Start(Object obj);

        void Stop(Object obj);

        void Abort(Object obj);
    }
}
