/*
 * Holds the flags that decide which of the play page's full-screen dialogs are visible and whether
 * either unique text is open for editing. All start false.
 */
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using Microsoft.AspNetCore.Components.Forms;

namespace PbtASystem.Pages;

public partial class Playing
{
	private bool IsShowingArmor;
	private bool IsShowingScars;
	private bool IsShowingAdvances;
	private bool IsShowingUnique1;
	private bool IsShowingUnique2;
	private bool IsShowingCorruptionAdvances;
	private bool IsEditingUnique1;
	private bool IsEditingUnique2;
}
