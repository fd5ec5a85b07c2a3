/*
 * Lets code await a character choice. SelectViaSelector stores the request and returns its task.
 * The selector UI reads IsOpen, Title and IncludeNPCs when Changed fires. Select closes the
 * request and completes the task.
 */
using PbtASystem.PbtASupport;

namespace PbtASystem.Services
{
	public class CharacterSelectionService
	{
		private TaskCompletionSource<Character> Selection;

		public event Action Changed;
		public bool IsOpen => Selection != null;
		public string Title { get; private set; } = "";
		public bool IncludeNPCs { get; private set; }

		public Task<Character> SelectViaSelector(string title, bool includeNPCs)
		{
			(Title, IncludeNPCs) = (title, includeNPCs);
			Selection = new TaskCompletionSource<Character>();
			Changed?.Invoke();
			return Selection.Task;
		}

		public void Select(Character character)
		{
			// The request is cleared before the result is set, so IsOpen is already false by the
			// time the awaiting code resumes.
			var pending = Selection;
			Selection = null;
			Changed?.Invoke();
			pending?.TrySetResult(character);
		}
	}
}
