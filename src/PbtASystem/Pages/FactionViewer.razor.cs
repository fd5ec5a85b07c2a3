/*
 * Renders a view of the faction held in Data.CurrentFaction: a header, two stats whose temporary
 * values can be adjusted through Track components, and text entries. BuildRenderTree builds the
 * outer wrappers and hands each block to AddHeader, AddStat or AddEntry. Each helper wraps its
 * output in a region, so its own sequence numbers can restart at zero without clashing. The back
 * and edit icons only raise the UnSelected and EditRequested callbacks to the parent, while moving
 * a Track writes straight into the shared faction object.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PbtASystem.Components;
using PbtASystem.Services;
using System.Net.Http.Json;

namespace PbtASystem.Pages
{
	public class FactionViewer : ComponentBase
	{
		#region Services

		[Inject]
		private ConfirmationModalService Confirm { get; set; }

		[Inject]
		FirebaseAuth Auth { get; set; }

		[Inject]
		FirebaseData Data { get; set; }

		[Inject]
		Blazored.Toast.Services.IToastService Toaster { get; set; }

		#endregion

		#region Parameters

		[Parameter] public EventCallback UnSelected { get; set; }
		[Parameter] public EventCallback EditRequested { get; set; }

		#endregion

		#region Layout

		/// <summary>
		/// The five nested wrapper divs are rendered even when no faction is selected, and the five
		/// CloseElement calls at the end must stay matched with them.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "flex-grow-1 col");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "d-flex flex-column");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "container-fluid");
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "row");
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "col-12 p-0");

			// With no current faction only the empty wrappers render; the helpers read
			// CurrentFaction without checking it, so they must stay inside this branch.
			if (Data.CurrentFaction != null)
			{
				AddHeader(builder, 10);

				AddStat(builder, 11, "d-flex flex-column mt-4", "Fuerza:", Data.CurrentFaction.Strength,
					Data.CurrentFaction.StrengthTemp, value => Data.CurrentFaction.StrengthTemp = value,
					Data.CurrentFaction.StrengthExplanation);

				AddStat(builder, 12, "d-flex flex-column mt-3", "Tamaño:", Data.CurrentFaction.Size,
					Data.CurrentFaction.SizeTemp, value => Data.CurrentFaction.SizeTemp = value,
					Data.CurrentFaction.SizeExplanation);

				AddEntry(builder, 13, "Trabajando en ...", Data.CurrentFaction.CurrentlyWorkingOn);
				AddEntry(builder, 14, "Descripción", Data.CurrentFaction.Description);
				AddEntry(builder, 15, "Assets", Data.CurrentFaction.Assets);

				// Master seeds are rendered only for a master; everyone else gets a fixed notice
				// at its own sequence number instead.
				if (Auth.IsMaster)
				{
					AddEntry(builder, 16, "Master seeds", Data.CurrentFaction.MasterSeeds);
				}
				else
				{
					builder.AddMarkupContent(17, "<div>Las notas para el master han sido deshabilitadas</div>");
				}
			}

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		void AddHeader(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-between");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "d-block d-md-none");
			builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UnSelect));
			builder.OpenElement(5, "img");
			builder.AddAttribute(6, "src", "imgs/Icons/Back.svg");
			builder.AddAttribute(7, "class", "EditButton");
			builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UnSelect));
			// Stops the icon's click from bubbling to the enclosing div, which has the same
			// UnSelect handler; without this one tap would raise UnSelected twice.
			builder.AddEventStopPropagationAttribute(8, "onclick", true);
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "Title");
			builder.AddContent(11, Data.CurrentFaction.Name);
			builder.CloseElement();

			builder.OpenElement(12, "img");
			builder.AddAttribute(13, "src", "imgs/Icons/Edit.svg");
			builder.AddAttribute(14, "class", "EditButton");
			builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RequestEdit));
			builder.CloseElement();

			builder.CloseElement();

			builder.OpenElement(16, "div");
			builder.AddAttribute(17, "class", "d-flex gap-2");

			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "SubTitle");
			builder.AddContent(20, Data.CurrentFaction.Kind);
			builder.AddContent(21, " (");
			builder.AddContent(22, Data.CurrentCircle.ToString());
			builder.AddContent(23, ")");
			builder.CloseElement();

			builder.OpenElement(24, "div");
			// Menguando shows the down icon, Creciendo the up icon, and any other status the equal
			// icon; each branch has its own sequence number.
			if (Data.CurrentFaction.Status == PbtASupport.FactionStatuses.Menguando)
			{
				builder.AddMarkupContent(25, "<img src=\"imgs/Icons/DownCircle.svg\" width=\"40\">");
			}
			else if (Data.CurrentFaction.Status == PbtASupport.FactionStatuses.Creciendo)
			{
				builder.AddMarkupContent(26, "<img src=\"imgs/Icons/UpCircle.svg\" width=\"40\">");
			}
			else
			{
				builder.AddMarkupContent(27, "<img src=\"imgs/Icons/EqualCircle.svg\" width=\"40\">");
			}
			builder.CloseElement();

			builder.CloseElement();

			builder.CloseRegion();
		}

		/// <summary>
		/// total and explanation are typed object and go through AddContent, so any value is shown
		/// in its string form. temp seeds the Track; when the Track raises ValueChanged, setTemp
		/// stores the new value, and because the EventCallback has this as receiver the viewer
		/// re-renders afterwards. For example, the Fuerza call passes a lambda that assigns
		/// StrengthTemp, so moving that Track updates Data.CurrentFaction.StrengthTemp.
		/// </summary>
		void AddStat(RenderTreeBuilder builder, int sequence, string cssClass, string label, object total,
			int temp, Action<int> setTemp, object explanation)
		{
			builder.OpenRegion(sequence);

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", cssClass);

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "d-flex gap-2");
			builder.AddContent(4, label);
			builder.AddContent(5, total);
			builder.OpenComponent<Track>(6);
			builder.AddAttribute(7, "Value", temp);
			builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, setTemp));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "Explanation");
			builder.AddContent(11, explanation);
			builder.CloseElement();

			builder.CloseElement();

			builder.CloseRegion();
		}

		/// <summary>
		/// The body text is not written directly; value is passed as the Value parameter of a
		/// DecodedString component, which renders it.
		/// </summary>
		void AddEntry(RenderTreeBuilder builder, int sequence, string title, string value)
		{
			builder.OpenRegion(sequence);

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "Entry");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "EntryTitlte");
			builder.AddContent(4, title);
			builder.CloseElement();

			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "EntryBody");
			builder.OpenComponent<DecodedString>(7);
			builder.AddAttribute(8, "Value", value);
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();

			builder.CloseRegion();
		}

		#endregion

		/// <summary>
		/// Both handlers only forward to the parent; if the parent bound no callback, InvokeAsync
		/// on the default EventCallback completes without doing anything.
		/// </summary>
		private async Task UnSelect()
		{
			await UnSelected.InvokeAsync();
		}

		private async Task RequestEdit()
		{
			await EditRequested.InvokeAsync();
		}
	}
}
