/*
 * Runs work on the thread pool and hands its result or its error back to the synchronization
 * context of the caller. Each call must come from a thread that has such a context, such as a UI
 * thread. Otherwise FromCurrentSynchronizationContext throws and no continuation is set up.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evrolor.Common
{
    public static class ThreadUtil
    {
        public static void Execute<T>(
            Func<T> function,
            Action<T> continuation,
            Action<AggregateException> errorHandler)
        {
            var task = Task<T>.Factory.StartNew(function);

            // Two continuations are attached with opposite conditions, NotOnFaulted and
            // OnlyOnFaulted, so only one of them runs for a given task.
            task.ContinueWith(ant => continuation(ant.Result),
                                  CancellationToken.None, TaskContinuationOptions.NotOnFaulted,
                                  TaskScheduler.FromCurrentSynchronizationContext());


            // ant.Exception is the AggregateException that wraps whatever the function threw.
            task.ContinueWith(ant => errorHandler(ant.Exception),
                                  CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted,
                                  TaskScheduler.FromCurrentSynchronizationContext());

        }

        public static void Execute(
            Action action,
            Action continuation,
            Action<AggregateException> errorHandler)
        {
            var task = Task.Factory.StartNew(action);

            // Same pattern as the generic overload, but for work that produces no result.
            task.ContinueWith(ant => continuation(),
                                  CancellationToken.None, TaskContinuationOptions.NotOnFaulted,
                                  TaskScheduler.FromCurrentSynchronizationContext());


            task.ContinueWith(ant => errorHandler(ant.Exception),
                                  CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted,
                                  TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
