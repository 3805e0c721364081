/*
 * Turns a running Parse Task into an enumerator that can be stepped once per frame, giving up
 * after the configured request timeout. RoutineParseServerTask only watches the task and reports
 * how it ended; both RoutineParseServerTaskAsync versions step it, add the time limit and, in the
 * generic one, pull out the typed result. Every element before the last is a placeholder marked
 * failed with the Unknown exception, so callers should read only the final one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using Allemex.Minifootball.Career;
using System.Threading.Tasks;

namespace Allemex.Minifootball.ParseServices
{
    public static class ParseTasks<T>
    {
        public static IEnumerator<Result<T>> RoutineParseServerTaskAsync(Task task)
        {
            // Stays failed with Unknown until the inner routine ends, so a caller that stops
            // stepping early never sees a false success.
            var result = new Result<T> { Failed = true, Exception = new System.Exception(LocalException.Unknown.ToString()) };
            float timeStart = Time.time;
            var routine = ParseTasks.RoutineParseServerTask(task);
            while (routine.MoveNext())
            {
                // Time.time is the game clock, so the limit counts game time; on timeout the task
                // itself is not cancelled and keeps running.
                if (Time.time - timeStart > AppData.GameData.GameParams.RequestTimeout)
                {
                    result.Failed = true;
                    result.Exception = new System.Exception(LocalException.Timeout.ToString());
                    yield return result;
                    yield break;
                }
                yield return result;
            }

            if (routine.Current.Failed)
            {
                result = new Result<T> { Failed = true, Exception = routine.Current.Exception };
            }
            else
            {
                result.Failed = false;
                result.Exception = null;
                // The task has already ended here, so Result returns at once; it must be a Task<T>
                // of the same T or the cast throws.
                result.Response = ((Task<T>)routine.Current.Response).Result;
            }

            yield return result;
        }
    }

    public static class ParseTasks
    {
        public static IEnumerator<Result> RoutineParseServerTaskAsync(Task task)
        {
            var result = new Result { Failed = true, Exception = new System.Exception(LocalException.Unknown.ToString()) };
            float timeStart = Time.time;
            var routine = RoutineParseServerTask(task);
            while (routine.MoveNext())
            {
                if (Time.time - timeStart > AppData.GameData.GameParams.RequestTimeout)
                {
                    result.Failed = true;
                    result.Exception = new System.Exception(LocalException.Timeout.ToString());
                    yield return result;
                    yield break;
                }
                yield return result;
            }

            if (routine.Current.Failed)
            {
                result = new Result { Failed = true, Exception = routine.Current.Exception };
            }
            else
            {
                result.Failed = false;
                result.Exception = null;
            }

            yield return result;
        }

        public static IEnumerator<Result<Task>> RoutineParseServerTask(Task task)
        {
            var result = new Result<Task> { Failed = false, Exception = null, Response = null };
            // IsCompleted is also true for faulted and canceled tasks, so this waits exactly until
            // the task ends in any way.
            while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                yield return result;
            }

            if (task.IsFaulted || task.IsCanceled)
            {
                result.Failed = true;
                // Only the first inner exception of the AggregateException is kept; a canceled
                // task without one reports an OperationCanceledException.
                result.Exception = task.Exception != null
                    ? task.Exception.InnerExceptions[0]
                    : new System.OperationCanceledException();
            }
            else if (task.IsCompleted)
            {
                result.Failed = false;
                result.Exception = null;
                result.Response = task;
            }
            yield return result;
        }
    }
}
