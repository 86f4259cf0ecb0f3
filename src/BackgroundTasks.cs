using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The task utils.
/// </summary>
internal static class BackgroundTasks
{
	/// <summary>
	/// Starts the action in the background and reports any failure.
	/// </summary>
	/// <param name="action">
	/// The action.
	/// </param>
	/// <returns>
	/// The <see cref="Task"/>.
	/// </returns>
	public static Task RunLogged(Action action)
	{
		// Only a faulted task reaches the continuation, which runs on the caller's synchronization
		// context, so this must be called on the UI thread; without a context
		// FromCurrentSynchronizationContext throws.
		return Task.Factory.StartNew(action).ContinueWith(delegate (Task task)
		{
			AggregateException exception = task.Exception;
			if (exception != null)
			{
				AppLog.LogError(exception, ResourceLookup.GetString(1125));
				foreach (Exception inner in exception.InnerExceptions)
				{
					// If showing one message fails, the failure is logged and the remaining
					// messages are still shown.
					try
					{
						FormStyler.Instance?.ShowMessage(inner.Message);
					}
					catch (Exception showError)
					{
						AppLog.LogError(showError, ResourceLookup.GetString(1125));
					}
				}
			}
		}, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
	}
}
