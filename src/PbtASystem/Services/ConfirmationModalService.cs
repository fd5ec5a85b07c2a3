/*
 * Lets code await a yes/no answer. AskUserForConfirmation stores the texts, opens a pending answer
 * and returns its task. Reply closes the question, raises Changed, then completes the task with
 * the choice.
 */
namespace PbtASystem.Services
{
	public class ConfirmationModalService
	{
		private TaskCompletionSource<bool> Answer;

		public event Action Changed;
		public bool IsOpen => Answer != null;
		public string Message { get; private set; } = "";
		public string Title { get; private set; } = "";
		public string YesText { get; private set; } = "";
		public string NoText { get; private set; } = "";

		/// <summary>
		/// A call made while a question is open replaces the pending source, and the earlier task
		/// then never completes.
		/// </summary>
		public Task<bool> AskUserForConfirmation(string message, string title, string yesText, string noText)
		{
			(Message, Title, YesText, NoText) = (message, title, yesText, noText);
			Answer = new TaskCompletionSource<bool>();
			Changed?.Invoke();
			return Answer.Task;
		}

		public void Reply(bool answer)
		{
			var pending = Answer;
			Answer = null;
			Changed?.Invoke();
			pending?.TrySetResult(answer);
		}
	}
}
