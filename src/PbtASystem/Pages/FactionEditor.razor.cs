/*
 * Edits Data.CurrentFaction in place. Each parameter set first waits for the shared load, then
 * takes a snapshot of the faction. Submit stores the edited faction and downloads all data again.
 * Dismiss stores a copy of the snapshot instead. Both then raise Exit.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using PbtASystem.PbtASupport;
using PbtASystem.Services;

namespace PbtASystem.Pages;

[Route("/EditFaction/")]
public partial class FactionEditor : ComponentBase
{
	/// <summary>
	/// Duplicate is a memberwise copy, and Faction holds only values and strings, so later edits to
	/// CurrentFaction never reach this snapshot.
	/// </summary>
	private Faction Backup = new();

	[Parameter]
	public EventCallback Exit { get; set; }

	[Inject]
	private NavigationManager Navigation { get; set; }
	
	[Inject]
	private FirebaseAuth Auth { get; set; }
	
	[Inject]
	private FirebaseData Data { get; set; }

	protected override async Task OnParametersSetAsync()
	{
		if (await Data.CheckIfNeedToLoad()) StateHasChanged();

		Backup = Data.CurrentFaction.Duplicate();
		StateHasChanged();
	}

	private async Task Submit()
	{
		await Data.StoreFaction(Data.CurrentFaction);
		await Data.ForceDataRefresh();
		await Exit.InvokeAsync();
	}
	
	private async Task Dismiss()
	{
		// StoreFaction replaces the AllFactions entry that has the same ID, so the edited object
		// leaves the list as well.
		Data.CurrentFaction = Backup.Duplicate();
		await Data.StoreFaction(Data.CurrentFaction);
		await Exit.InvokeAsync();
	}

	private void ChangeStatus(FactionStatuses newStatus)
	{
		Data.CurrentFaction.Status = newStatus;
	}

	private void UpdateStrength(int newVal)
	{
		// Strength steps down only when it is above newVal, and up otherwise; the result is then
		// clamped to 0..3. From 2, newVal 1 gives 1, and newVal 2 or 3 gives 3.
		if (Data.CurrentFaction.StrengthTemp > newVal) Data.CurrentFaction.StrengthTemp -= 1;
		else if (Data.CurrentFaction.StrengthTemp <= newVal) Data.CurrentFaction.StrengthTemp += 1;

		if (Data.CurrentFaction.StrengthTemp >= 3) Data.CurrentFaction.StrengthTemp = 3;
		if (Data.CurrentFaction.StrengthTemp <= 0) Data.CurrentFaction.StrengthTemp = 0;
	}
	
	private void UpdateSize(int newVal)
	{
		// Size steps down when it is at or above newVal: from 2, newVal 2 gives 1 and newVal 3
		// gives 3. The result is then clamped to 0..3.
		if (Data.CurrentFaction.SizeTemp >= newVal) Data.CurrentFaction.SizeTemp -= 1;
		else if (Data.CurrentFaction.SizeTemp < newVal) Data.CurrentFaction.SizeTemp += 1;

		if (Data.CurrentFaction.SizeTemp >= 3) Data.CurrentFaction.SizeTemp = 3;
		if (Data.CurrentFaction.SizeTemp <= 0) Data.CurrentFaction.SizeTemp = 0;
	}
}
