/*
 * Wraps the JS sign-in functions and receives their callbacks. JS calls OnUserChanged with the
 * user's mail, or null when signed out, and OnAuthError with a message to show as a toast. Module
 * is set by Connectors; the methods that use it need that step done first.
 */
using Blazored.Toast.Services;
using Microsoft.JSInterop;

namespace PbtASystem.Services
{
	public class FirebaseAuth
	{
		private readonly FirebaseData Data;
		private readonly CharacterSelectionService Selector;
		private readonly IToastService Toaster;
		internal IJSObjectReference Module;

		public FirebaseAuth(FirebaseData data, CharacterSelectionService selector, IToastService toaster)
		{
			Data = data;
			Selector = selector;
			Toaster = toaster;
		}

		public event EventHandler<string> UserChanged;
		public string ConnectedUserName { get; private set; } = "";
		/// <summary>
		/// A null mail is stored as "", so a signed-out user reads as not connected.
		/// </summary>
		public bool IsUserConnected => ConnectedUserName != "";
		public bool IsMaster { get; set; }

		public async Task TryLogin() => await Module.InvokeVoidAsync("loginWithGoogle");

		public async Task TryLogout()
		{
			IsMaster = false;
			await Module.InvokeVoidAsync("logout");
		}

		public async Task CreateUserPass(string mail, string pass) => await Module.InvokeVoidAsync("createUser", mail, pass);

		public async Task LoginUserPass(string mail, string pass) => await Module.InvokeVoidAsync("loginUser", mail, pass);

		[JSInvokable]
		public void OnUserChanged(string mail)
		{
			ConnectedUserName = mail ?? "";
			UserChanged?.Invoke(this, ConnectedUserName);
		}

		[JSInvokable]
		public void OnAuthError(string error) => Toaster.ShowError(error);

		/// <summary>
		/// Waits on the selector, saves the pick as the default and loads its sheet. Returns true
		/// when the chosen character has no sheet yet.
		/// </summary>
		public async Task<bool> AllowPlayerToChooseCharacter()
		{
			var character = await Selector.SelectViaSelector("Elige tu personaje", false);
			await Data.SetPlayerCharacter(character);
			return !Data.IsCharacterSheetReady;
		}
	}
}
