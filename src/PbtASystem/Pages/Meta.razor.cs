/*
 * Code-behind for a Blazor page that logs users in or registers them through the injected Firebase
 * auth service, creates or reloads the current character's sheet, and checks whether the user is
 * the chronicle's master. On first render it subscribes to Auth.UserChanged so user changes
 * re-render the page. Sheet creation fills moves and LIO IDs for the sheet's archetype, stores the
 * sheet, links it to the current character and stores that, then refreshes data.
 */
using Blazored.LocalStorage;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace PbtASystem.Pages
{
	public partial class Meta
	{
		[Parameter]
		public EventCallback ForceUpdate { get; set; }

		private LoginModel Model = new();
		private Mode CurrentMode;

		/// <summary>
		/// Registers only when CurrentMode is createLogin; any other mode logs in with the same
		/// mail and password.
		/// </summary>
		async Task ConfirmModal()
		{
			if (CurrentMode == Mode.createLogin)
			{
				await Auth.CreateUserPass(
						Model.Mail,
						Model.Pass
						);
			}
			else
			{
				await Auth.LoginUserPass(
						Model.Mail,
						Model.Pass
						);
			}
		}

		[Inject]
		USMovesService Moves { get; set; }


		[Inject]
		FirebaseMessaging Messaging { get; set; }

		[Inject]
		FirebaseAuth Auth { get; set; }

		[Inject]
		FirebaseData Data { get; set; }

		protected async Task GoScape()
		{

		}

		bool NeedToCreateSheet = false;
		string debug = "";

		protected async Task ForgetDefaultCharacter()
		{
			await Data.ClearDefaultCharacter();
			StateHasChanged();
		}

		async Task ForceSheetReload()
		{
			try
			{
				// The sheet is fetched only when the character has a sheet ID that IsNotZero
				// reports as set; otherwise the existing CurrentPlayerSheet stays.
				if (Data.CurrentCharacter != null && Data.CurrentCharacter?.SheetID.IsNotZero() == true)
				{
					Data.CurrentPlayerSheet = await Data.GetCharacterSheetByID(Data.CurrentCharacter.SheetID.Value);
				}
				debug = $"CurrentCharacter ID: {Data.CurrentCharacter.ID.ToString()} <br/>" +
						$"arch: {Data.CurrentPlayerSheet.Archetype.ToUI()} <br/>" +
						$"Sheet ID: {Data.CurrentCharacter.SheetID} <br/>"+
						$"CurrentCharacter.ID.SheetID: {Data.CurrentCharacter.SheetID.ToString()}" +
						$"PlayerCharacter.SheetID.IsNotZero() : {Data.PlayerCharacter.SheetID.IsNotZero()}";

				await Data.GetCharacterSheetByID(Data.CurrentCharacter.ID);
				StateHasChanged();
			}
			catch (System.Exception ex)
			{
				// Exceptions from the load or from building the text land here, shown as the
				// message plus any inner message.
				debug = ex.Message + " ++ " + ex.InnerException?.Message;
			}
		}
		protected override void OnAfterRender(bool firstRender)
		{
			if (firstRender)
			{
				// Removing before adding keeps one subscription even if the handler is already
				// attached.
				Auth.UserChanged -= Update;
				Auth.UserChanged += Update;
			}
		}
		void Update(object sender, string s)
		{
			StateHasChanged();
		}
		void Update(object sender, Character s)
		{
			StateHasChanged();
		}


		bool isDefaultIDSet = false;
		async Task TestMessage()
		{
			await Messaging.SendTestMessage();
		}
		async Task AllowPlayerToChooseCharacter()
		{
			// The result decides whether the page offers sheet creation; CreateSheet resets it to
			// false.
			NeedToCreateSheet = await Auth.AllowPlayerToChooseCharacter();
			StateHasChanged();
		}
		async Task CreateSheet()
		{
			Data.CurrentPlayerSheet.SelectedArchetypeMoves = Moves.GetInitialMovesIDsByArchetype(Data.CurrentPlayerSheet.Archetype);
			Data.CurrentPlayerSheet.LIOs = Moves.AllLio.Where(lio => lio.Archetype == Data.CurrentPlayerSheet.Archetype).Select(lio => lio.ID).ToList();
			Data.CurrentPlayerSheet.ID = Guid.NewGuid();

			// The sheet is stored before the character is pointed at its new ID, and both are
			// stored before ForceDataRefresh.
			await Data.StoreCharacterSheet(Data.CurrentPlayerSheet);
			Data.CurrentCharacter.SheetID = Data.CurrentPlayerSheet.ID;
			await Data.StoreCharacter(Data.CurrentCharacter);

			await Data.ForceDataRefresh();

			NeedToCreateSheet = false;
			StateHasChanged();
		}
		string MasterQuestion = "I'm the master";
		async Task CheckIfMaster()
		{
			// Needs an exact match with the connected user name; on a match the parent is
			// notified, otherwise only the prompt text changes.
			Auth.IsMaster = Data.Chronicle.MasterPlayerID == Auth.ConnectedUserName;
			if (Auth.IsMaster)
			{
				await ForceUpdate.InvokeAsync();
			}
			else
			{
				MasterQuestion = "No, you are not";
			}
		}

		/// <summary>
		/// Both fields are required and at most 10 characters; the password also needs at least 4.
		/// </summary>
		private class LoginModel
		{
			[Required]
			[StringLength(
					10, ErrorMessage = "El nombre es demasiado largo")]
			public string Mail = "";
			[Required]
			[StringLength(
					10, MinimumLength = 4, ErrorMessage = "El nombre es demasiado largo")]
			public string Pass = "";
		}

		enum Mode
		{
			createLogin,
			DoLogin,
		}
	}
}
