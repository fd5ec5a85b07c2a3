/*
 * Backs a character-editing component. Each parameter set wires up the connectors, snapshots the
 * current character and loads its image once. An uploaded file is resized to PNG, turned into a
 * base64 data URL and stored under the current character's ID. Submit saves the edited character,
 * while Dismiss restores the snapshot and saves that; both then raise Exit.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using PbtASystem.PbtASupport;
using PbtASystem.Services;

namespace PbtASystem.Pages
{
	[Route("/EditCharacter/")]
	public partial class CharacterEditor
	{
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private NavigationManager Navigation { get; set; }
		[Inject] private FirebaseAuth Auth { get; set; }
		[Inject] private FirebaseData Data { get; set; }

		Character Backup = new Character();

		string Data64 = "";
		string OriginalImage = "";
		[Parameter] public EventCallback Exit { get; set; }

		protected override async Task OnParametersSetAsync()
		{
			await PbtASystem.Services.Connectors.SetConnectors(JS, Data, Auth);
			// The copy lets Dismiss undo edits, and a blank Character is used when none is
			// current.
			Backup = Data.CurrentCharacter?.Duplicate() ?? new Character();

			if (Data64 == "")
			{
				await RetrieveImage();
			}
		}
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Retries the image load after the first render if the parameter pass left it empty.
			if (firstRender && Data64 == "")
			{
				await RetrieveImage();
			}
		}

		//Image
		private async void LoadFile(InputFileChangeEventArgs e)
		{
			var format = "image/png";
			var imageFile = await e.File.RequestImageFileAsync(format, 500, 500);
			var buffer = new byte[imageFile.Size];
			// Reads at most 512000 bytes, and ReadExactlyAsync fills the buffer to the size the
			// resized file reports.
			await using var stream = imageFile.OpenReadStream(512000);
			await stream.ReadExactlyAsync(buffer);
			Data64 = $"data: {format};base64," + Convert.ToBase64String(buffer);

			//update image
			await Data.StoreImageBase64(Data64, Data.CurrentCharacter.ID);

			StateHasChanged();
		}
		private async Task RetrieveImage()
		{
			if (Data.IsConnectorSet)
			{
				Data64 = await Data.getImageBase64Async();
			}
			OriginalImage = Data64;
			StateHasChanged();
		}

		private async Task Submit()
		{
			await Data.StoreCharacter(Data.CurrentCharacter);
			await Exit.InvokeAsync();
		}
		private async Task Dismiss()
		{
			// Storing the restored snapshot makes the saved character match its state when
			// parameters were last set.
			Data.CurrentCharacter = Backup;
			await Data.StoreCharacter(Data.CurrentCharacter);
			await Exit.InvokeAsync();
		}

 
	}
}
