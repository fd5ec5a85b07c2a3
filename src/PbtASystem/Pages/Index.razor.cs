/*
 * Runs the main page. After its first render it subscribes to user changes, connects the JS module
 * and waits for the data. It then shows the page and only after that connects messaging. The tab
 * methods set which section is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using PbtASystem.Services;

namespace PbtASystem.Pages
{
	public partial class Index
	{
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private FirebaseData Data { get; set; }
		[Inject] private FirebaseAuth Auth { get; set; }
		[Inject] private FirebaseMessaging Msgs { get; set; }

		private enum Tabs
		{
			Meta,
			Sheet,
			Moves,
			Campaign
		}

		private Tabs Tab = Tabs.Meta;
		private bool IsLoaded;

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				Auth.UserChanged += Update;
				// Runs before the load, because downloading waits on the module that this call
				// sets.
				await Connectors.SetConnectors(JS, Data, Auth);
				await Data.CheckIfNeedToLoad();
				IsLoaded = true;
				StateHasChanged();
				await Msgs.CheckIfReConnnectionNeeded();
			}
		}

		private void Update(object sender, string s) => InvokeAsync(StateHasChanged);

		public void Dispose() => Auth.UserChanged -= Update;

		// PlayingMoves reads CurrentCharacter as the player's character
		private void ShowMoves()
		{
			Data.CurrentCharacter = Data.PlayerCharacter;
			Tab = Tabs.Moves;
		}

		private void GoToCampaign()
		{
			Data.CurrentCharacter = Data.PlayerCharacter;
			// Clearing the faction also makes Data.CurrentCircle null.
			Data.CurrentFaction = null;
			Tab = Tabs.Campaign;
		}
	}
}
