// Stand-in for UniRx (reactive extensions for Unity): Observable.Start on a pool thread, awaited from a coroutine.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static Task Start(Action action) => Task.Run(action);

        public static IEnumerator ToAwaitableEnumerator(this Task task)
        {
            while (!task.IsCompleted) yield return null;
            if (task.Exception != null) Debug.LogException(task.Exception.InnerException);
        }
    }
}
