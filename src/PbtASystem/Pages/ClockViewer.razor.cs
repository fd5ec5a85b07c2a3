/*
 * Shows and edits one clock from the current chronicle, chosen by the GUID in the route.
 * OnParametersSet looks the clock up in Data.Chronicle.Clocks and sets the flag that
 * BuildRenderTree uses to choose between a not-found message and an edit form. BuildClockForm and
 * BuildClockEntry build that form and bind the title and nine event texts straight onto the Clock
 * object. Clicking an entry's number moves Clock.Value to that entry. Close then asks whether to
 * store the chronicle before returning to the master page.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.VisualBasic;
using PbtASystem.PbtASupport;
using System.Linq.Expressions;

namespace PbtASystem.Pages
{
	[Route("/ClockViewer/{IDString}")]
	public class ClockViewer : ComponentBase
	{
		[Inject]
		private NavigationManager Navigation { get; set; }
		[Inject]
		private Services.ConfirmationModalService Confirm { get; set; }
		[Inject]
		private Services.FirebaseData Data { get; set; }
		[Parameter]
		public string IDString { get; set; } = "";
		private Clock Clock = new Clock();
		/// <summary>
		/// Set in OnParametersSet; while it is false, only the not-found message is rendered.
		/// </summary>
		private bool DoesClockExistsInChronicle = false;

		private const string EventStyle = "width: 100%; color: white; background: transparent; border:none; outline: none;";

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (!DoesClockExistsInChronicle)
			{
				builder.OpenElement(0, "div");
				builder.AddContent(1, "la cronica ");
				builder.AddContent(2, Data.Chronicle.Name);
				builder.AddContent(3, " no continene el reloj con ID ");
				builder.AddContent(4, IDString);
				builder.CloseElement();
				return;
			}

			builder.OpenComponent<EditForm>(5);
			builder.AddAttribute(6, "Model", Clock);
			// The EditContext argument is ignored; each render of the form body reads the current
			// Clock fields.
			builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildClockForm));
			builder.CloseComponent();
		}

		private void BuildClockForm(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "PbtASystemContainer d-flex flex-column");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "d-flex justify-content-between ");

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "d-flex align-items-center");
			builder.OpenComponent<InputText>(6);
			builder.AddAttribute(7, "style", "font-size: 20px; color: white; background: transparent; outline: none; border:none;");
			// Value, ValueChanged and ValueExpression together give two-way binding: typing writes
			// straight into Clock.Title, and the expression lets the EditForm identify the field.
			builder.AddAttribute(8, "Value", Clock.Title);
			builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Clock.Title = value));
			builder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => Clock.Title));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(11, "div");
			builder.OpenElement(12, "img");
			builder.AddAttribute(13, "src", "imgs/Icons/Close.svg");
			builder.AddAttribute(14, "width", "30");
			builder.AddAttribute(15, "height", "30");
			builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();

			// Nine entries with indexes 0 to 8, three per stage. Each index is both the number
			// stored in Clock.Value when clicked and the offset of that entry's region.
			BuildClockEntry(builder, 0, "early", Clock.Event1, value => Clock.Event1 = value, () => Clock.Event1);
			BuildClockEntry(builder, 1, "early", Clock.Event2, value => Clock.Event2 = value, () => Clock.Event2);
			BuildClockEntry(builder, 2, "early", Clock.Event3, value => Clock.Event3 = value, () => Clock.Event3);
			BuildClockEntry(builder, 3, "mid", Clock.Event4, value => Clock.Event4 = value, () => Clock.Event4);
			BuildClockEntry(builder, 4, "mid", Clock.Event5, value => Clock.Event5 = value, () => Clock.Event5);
			BuildClockEntry(builder, 5, "mid", Clock.Event6, value => Clock.Event6 = value, () => Clock.Event6);
			BuildClockEntry(builder, 6, "late", Clock.Event7, value => Clock.Event7 = value, () => Clock.Event7);
			BuildClockEntry(builder, 7, "late", Clock.Event8, value => Clock.Event8 = value, () => Clock.Event8);
			BuildClockEntry(builder, 8, "late", Clock.Event9, value => Clock.Event9 = value, () => Clock.Event9);

			builder.CloseElement();
		}

		private void BuildClockEntry(RenderTreeBuilder builder, int value, string stage, string text, Action<string> setText, Expression<Func<string>> textExpression)
		{
			// Each region gives a call its own sequence-number space, so the inner numbers 0 to 12
			// can repeat across all nine entries. 20 + value keeps the region numbers 20 to 28
			// apart from each other and from the 0 to 16 used earlier in BuildClockForm.
			builder.OpenRegion(20 + value);

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex flex-column ");

			builder.OpenElement(2, "div");
			// For example, with Clock.Value 4, entries 0 to 3 get Old and NotActive, entry 4 gets
			// active, and entries 5 to 8 get only NotActive.
			builder.AddAttribute(3, "class", "ClockEntry " + (value < Clock.Value ? "Old" : "") + "  " + stage + "Border " + (value == Clock.Value ? "active" : "NotActive"));

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "ClockNumber " + stage);
			builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeValue(value)));
			// Shown one-based, so index 0 reads as 1 and index 8 as 9.
			builder.AddContent(7, (value + 1).ToString());
			builder.CloseElement();

			builder.OpenComponent<InputTextArea>(8);
			builder.AddAttribute(9, "style", EventStyle);
			builder.AddAttribute(10, "Value", text);
			builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, setText));
			builder.AddAttribute(12, "ValueExpression", textExpression);
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseElement();

			builder.CloseRegion();
		}

		protected override void OnParametersSet()
		{
			// new Guid throws on a string that is not a GUID. Comparing both IDs through ToString
			// puts them in the same lowercase hyphenated form, so an uppercase route ID still
			// matches.
			Guid ID = new Guid(IDString);
			Clock = Data.Chronicle.Clocks.Find(x => x.ID.ToString() == ID.ToString());

			// An unknown ID gets a fresh placeholder, so Clock is not null when rendering.
			if (Clock == null)
			{
				Clock = new Clock();
				Clock.Title = "Nuevo reloj";
			}

			// For a found clock this is true, since it came from the list; for the placeholder the
			// result depends on how Clock defines equality.
			DoesClockExistsInChronicle = Data.Chronicle.Clocks.Contains(Clock);
		}

		private void ChangeValue(int newValue)
		{
			// The callback is bound to this component, so the component re-renders afterwards and
			// the active and Old classes move.
			Clock.Value = newValue;
		}

		private async Task Close()
		{
			// Edits already sit on the Clock object taken from the chronicle's list; the answer
			// only decides whether StoreChronicle writes them out.
			bool shouldClose = await Confirm.AskUserForConfirmation("Deseas guardar los cambios?", "Guardar cambios", "Cerrar reloj", "Cancelar");
			if(shouldClose == true)
			{
				await Data.StoreChronicle();
			}
			// Runs whatever the answer is, after any store has finished.
			Navigation.NavigateTo($"Master/");
		}
	}
}
