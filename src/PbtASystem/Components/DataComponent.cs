using Microsoft.AspNetCore.Components;
using PbtASystem.Services;

namespace PbtASystem.Components
{
	// Base of the components that read FirebaseData themselves: Blazor redraws a child only when a parameter
	// may have changed, so these are redrawn whenever FirebaseData stores or deletes something.
	public class DataComponent : ComponentBase, IDisposable
	{
		[Inject] protected FirebaseData Data { get; set; }

		protected override void OnInitialized() => Data.Changed += Refresh;

		private void Refresh() => InvokeAsync(StateHasChanged);

		public void Dispose() => Data.Changed -= Refresh;
	}
}
