/*
 * A Blazor page, built by hand with RenderTreeBuilder, edits one Debt in place: its reason, its
 * amount and the other character in it. Each time parameters are set, it decides whether the
 * current character pays or receives and takes a JSON copy of the debt as it stands. The top line
 * shows the other party, and clicking it opens the character selector to swap in a new ID. Cancel
 * copies the saved fields back into Debt, while Submit stores Debt through FirebaseData; both then
 * invoke Exit.
 */
using System.Net.Http.Json;
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PbtASystem.Components;
using static PbtASystem.Components.DebtViewer;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using System.Text.Json;

namespace PbtASystem.Pages {
	[Route("/DebEdit/")]
	public class DebEditor : ComponentBase {

		#region Properties

		[Inject] NavigationManager Navigation { get; set; }
		[Inject] CharacterSelectionService Selector { get; set; }
		[Inject] FirebaseData Data { get; set; }
		[Inject] IToastService Toaster { get; set; }
		[Parameter] public Debt Debt { get; set; } = new();
		[Parameter] public EventCallback Exit { get; set; }
		/// <summary>
		/// Only the default; SetMode replaces it on every parameter set.
		/// </summary>
		private PayingMode Mode = PayingMode.ToBePaid;
		/// <summary>
		/// Snapshot taken by BackUp, read only by Cancel.
		/// </summary>
		private Debt Original { get; set; } = new();

		#endregion

		#region Rendering

		protected override void BuildRenderTree(RenderTreeBuilder builder) {
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "FAB");
			builder.OpenElement(2, "i");
			builder.AddAttribute(3, "class", "bi bi-x-square PanelButton red");
			// Both buttons sit outside the EditForm, so the check button calls Submit directly
			// rather than through form submission.
			builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.CloseElement();
			builder.OpenElement(5, "i");
			builder.AddAttribute(6, "class", "bi bi-check-square PanelButton green");
			builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "PbtASystemContainer fullpage");
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "floatingContainer");
			builder.OpenElement(12, "div");
			builder.AddAttribute(13, "class", "TheOther mb-4");
			builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeDude));
			builder.AddContent(15, DudeName);
			builder.CloseElement();
			builder.OpenComponent<EditForm>(16);
			builder.AddAttribute(17, "Model", Debt);
			builder.AddAttribute(18, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
			// The EditContext argument is ignored; the method group RenderDebtFields serves as the
			// fragment, and its inputs bind straight to Debt.
			builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => RenderDebtFields));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Sequence numbers restart at 0 because this fragment is a separate render scope from
		/// BuildRenderTree.
		/// </summary>
		void RenderDebtFields(RenderTreeBuilder builder) {
			builder.AddMarkupContent(0, "<div class=\"opacity-50\">Motivo:</div>");
			builder.OpenComponent<InputTextArea>(1);
			builder.AddAttribute(2, "style", "width:100%; background:black; color:white; border:none; padding:5px;");
			builder.AddAttribute(3, "rows", "5");
			builder.AddAttribute(4, "Value", Debt.Reason);
			builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Debt.Reason = value; }));
			// ValueExpression gives the EditForm a field identifier for Debt.Reason, which
			// InputTextArea needs to track edits.
			builder.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => Debt.Reason));
			builder.CloseComponent();
			builder.AddMarkupContent(7, "<div class=\"opacity-50\">cantidad:</div>");
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "d-flex align-items-center gap-2");
			builder.OpenElement(10, "i");
			builder.AddAttribute(11, "class", "bi bi-dash-square PanelButton");
			builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Minus));
			builder.CloseElement();
			builder.OpenElement(13, "div");
			builder.AddAttribute(14, "class", "flex-grow-1");
			builder.OpenComponent<InputNumber<int>>(15);
			builder.AddAttribute(16, "style", "width:100%;text-align: center; font-size: 1.5em; background:black; color:white; border:none; padding:5px;");
			builder.AddAttribute(17, "Value", Debt.Amount);
			builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Debt.Amount = value; }));
			builder.AddAttribute(19, "ValueExpression", (Expression<Func<int>>)(() => Debt.Amount));
			builder.CloseComponent();
			builder.CloseElement();
			builder.OpenElement(20, "i");
			builder.AddAttribute(21, "class", "bi bi-plus-square PanelButton");
			builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Plus));
			builder.CloseElement();
			builder.CloseElement();
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// SetMode and BackUp both read Debt, so the mode and the snapshot reflect the Debt
		/// supplied in this parameter pass.
		/// </summary>
		protected override void OnParametersSet() {
			SetMode();
			BackUp();
			base.OnParametersSet();
		}
		private void Minus() {
			// Amount never drops below zero through this button: at 1 a click gives 0, and at 0
			// nothing happens.
			if (Debt.Amount > 0) {
				Debt.Amount--;
			}
		}
		private void Plus() {
			Debt.Amount++;
		}

		#endregion
		#region Getters

		/// <summary>
		/// When the current character pays (ToPay), the receiver's name is shown; otherwise the
		/// payer's name is shown.
		/// </summary>
		private string DudeName => Mode == PayingMode.ToPay
			? Data.GetCharacterByID(Debt.ReceivingID).Name
			: Data.GetCharacterByID(Debt.PayingID).Name;

		#endregion
		#region Setting Up

		void SetMode() {
			// With no current character, the right side is null, so Mode depends on whether
			// PayingID equals null.
			if (Debt.PayingID == Data.CurrentCharacter?.ID) {
				Mode = PayingMode.ToPay;
			} else {
				Mode = PayingMode.ToBePaid;
			}
		}
		void BackUp() {
			// The serialize/deserialize round trip yields a separate Debt, so later edits to Debt
			// do not change Original.
			var s = JsonSerializer.Serialize(Debt);
			Original = JsonSerializer.Deserialize<Debt>(s);

		}

		#endregion
		#region Buttons

		async Task ChangeDude() {
			// Only the other party's ID is replaced; the current character's side stays fixed,
			// following Mode.
			if (Mode == PayingMode.ToPay) {
				Debt.ReceivingID = (await Selector.SelectViaSelector("", true)).ID;
			} else {
				Debt.PayingID = (await Selector.SelectViaSelector("", true)).ID;
			}
			// Re-renders so DudeName picks up the newly selected character.
			StateHasChanged();
		}
		async Task Cancel() {
			// Debt was edited in place, so these four fields are copied back from the snapshot
			// before leaving.
			Debt.PayingID = Original.PayingID;
			Debt.ReceivingID = Original.ReceivingID;
			Debt.Amount = Original.Amount;
			Debt.Reason = Original.Reason;
			await Exit.InvokeAsync();
		}
		async Task Submit() {
			// Exit runs only after StoreDebt completes; if StoreDebt throws, Exit is not invoked.
			await Data.StoreDebt(Debt);
			await Exit.InvokeAsync();
		}

		#endregion
	}
}
