/*
 * Imports the Firebase JS module once per FirebaseData. The ??= keeps the first Connect task in
 * data.Connecting, so every caller awaits the same import. Auth gets the module first, then data,
 * which releases the data calls waiting on it.
 */
using Microsoft.JSInterop;

namespace PbtASystem.Services
{
	public static class Connectors
	{
		public static Task SetConnectors(IJSRuntime js, FirebaseData data, FirebaseAuth auth) => data.Connecting ??= Connect(js, data, auth);

		private static async Task Connect(IJSRuntime js, FirebaseData data, FirebaseAuth auth)
		{
			var module = await js.InvokeAsync<IJSObjectReference>("import", "./JS/Firebase.js");
			auth.Module = module;
			await module.InvokeVoidAsync("setAuthReference", DotNetObjectReference.Create(auth));
			data.SetModule(module);
		}
	}
}
