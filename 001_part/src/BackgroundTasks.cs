using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Runs work on a pool thread and reports failures back on the synchronization context that was
/// current when RunLogged was called.
/// </summary>
public static class BackgroundTasks
{
    public static Task RunLogged(
      Action acnTask)
    {
        // The continuation runs only if the work faulted. FromCurrentSynchronizationContext throws
        // if the caller has no context, so call this from the UI thread.
        return Task.Factory.StartNew(acnTask).ContinueWith((Action<Task>)(a =>
        {
            AggregateException aggregateException = a.Exception;
            if (aggregateException == null)
                return;
            kt.gck(aggregateException, ki.fzw(1841));
            foreach (Exception innerException in aggregateException.InnerExceptions)
            {
                try
                {
                    // Catches per error so that one display failure still lets the remaining
                    // errors be shown.
                    AppWindow.oda?.kak(innerException.Message);
                }
                catch (Exception ex)
                {
                    kt.gck(ex, ki.fzw(1841));
                }
            }
        }), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
