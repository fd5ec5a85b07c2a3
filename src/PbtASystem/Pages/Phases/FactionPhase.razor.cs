/*
 * Routed page that shows reference moves for the faction phase: Spanish instructions followed by
 * three packs of moves from USMovesService, each filtered by movement type. OnParametersSet awaits
 * Connectors.SetConnectors and a reconnection check, then either sets IsSheetReady or stores
 * ErrorMessage. BuildRenderTree uses those two fields to choose between the content, the error and
 * a loading line. Clicking a move toggles SelectedMovement, which each MoveViewer receives as its
 * IsSelected flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PbtASystem.Components.CharacterSheet;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using System.Linq;
using System.Net.Http.Json;

namespace PbtASystem.Pages
{
	[Route("/FactionPhase")]
	public class FactionPhase : ComponentBase
	{
		#region Services

		[Inject]
		IJSRuntime JS { get; set; }

		[Inject]
		USMovesService Moves { get; set; }

		[Inject]
		NavigationManager Navigation { get; set; }

		[Inject]
		private ConfirmationModalService Confirm { get; set; }

		[Inject]
		private HttpClient Http { get; set; }

		[Inject]
		FirebaseMessaging Msgs { get; set; }

		[Inject]
		FirebaseAuth Auth { get; set; }

		[Inject]
		FirebaseData Data { get; set; }

		[Inject]
		Blazored.Toast.Services.IToastService Toaster { get; set; }

		#endregion

		#region Parameters

		[Parameter] public string IDString { get; set; } = "";

		#endregion

		#region Fields

		/// <summary>
		/// Holds the exception message when setup fails; an exception with an empty message leaves
		/// the page showing the loading text.
		/// </summary>
		string ErrorMessage;

		/// <summary>
		/// Set only after both setup awaits succeed, and checked before ErrorMessage when
		/// rendering.
		/// </summary>
		bool IsSheetReady;

		/// <summary>
		/// Null means that no move is selected.
		/// </summary>
		USMove SelectedMovement;

		#endregion

		#region Layout

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (IsSheetReady)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "d-flex flex-column p-2");
				builder.AddMarkupContent(2, "<h3>Movimientos de ciudad para PJ's</h3>");
				builder.AddMarkupContent(3,
					"<ol><li>Los jugadores hacen tantos movimientos de ciudad como su mayor estatus. No se revelan consecuencias</li>" +
					"<li>El MC hace movimientos de facción para facciones que estén creciendo o muriendo</li>" +
					"<li>El MC revela la información inmediata, le resto aparecerá reflejado en partida</li></ol>");

				AddMovesPack(builder, 4, "Movimientos para jugadores de Estatus 1:", USMove.MovementTypes.CityMoveStatus1);
				AddMovesPack(builder, 5, "Movimientos para jugadores de Estatus 2:", USMove.MovementTypes.CityMoveStatus2);

				builder.AddMarkupContent(6, "<h3 class=\"mt-4\">Movimientos de facción para Master</h3>");
				builder.AddMarkupContent(7,
					"<div class=\"d-flex flex-column gap-2 p-2 mt-2\"><ul>" +
					"<li>Después de que los jugadores hayan hecho sus movimientos de ciudad el master hace movimientos de facción</li>" +
					"<li>Hace movimientos para aquellas facciones que estan creciendo o decreciendo</li>" +
					"<li>Organizaciónes de tamaño 1-2 hacen un movimiento.</li>" +
					"<li>Organizaciónes de tamaño 3-4 hacen dos movimiento.</li>" +
					"<li>El orden de activación es: Mortalis &gt; Noche &gt; Poder &gt; Velo</li>" +
					"<li>Dentro del círculo por orden de fuerza</li>" +
					"<li>Tras los movientos el MC provee el resultado de sus movimientos de ciudad junto a cualquier información que obtendrían inmediatamente del turno de facción. El resto de información se proveerá durante la partida por medio de PNJ</li>" +
					"</ul></div>");

				AddMovesPack(builder, 8, "Movimientos de facciones:", USMove.MovementTypes.FactionPhaseCityMove);

				builder.CloseElement();
				return;
			}

			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				builder.OpenElement(9, "div");
				builder.AddContent(10, "Something went wrong: ");
				builder.AddContent(11, ErrorMessage);
				builder.CloseElement();
				return;
			}

			builder.AddMarkupContent(12, "<div>Cargando ...</div>");
		}

		void AddMovesPack(RenderTreeBuilder builder, int sequence, string header, USMove.MovementTypes type)
		{
			builder.OpenRegion(sequence);

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "Pack Darker d-flex flex-column gap-2 p-2 mt-2");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "PackHeader");
			builder.AddContent(4, header);
			builder.CloseElement();

			// Each move of the given type becomes a MoveViewer identified by its ID, and a type
			// with no moves leaves only the header. The foreach variable is new on each iteration,
			// so each Clicked lambda selects its own move and ignores the argument the viewer
			// passes.
			foreach (USMove m in Moves.AllMovements.Where(x => x.TypeOfMovement == type))
			{
				builder.OpenComponent<MoveViewer>(5);
				builder.AddAttribute(6, "ID", m.ID);
				builder.AddAttribute(7, "IsSelected", m == SelectedMovement);
				builder.AddAttribute(8, "Clicked", EventCallback.Factory.Create<USMove>(this, _ => Select(m)));
				builder.CloseComponent();
			}

			builder.CloseElement();

			builder.CloseRegion();
		}

		#endregion

		/// <summary>
		/// Declared async void, so the framework does not wait for it. While the awaits are pending
		/// the page renders the loading text, and the explicit StateHasChanged afterwards redraws
		/// it with the content or the error. The setup runs again on every parameter change.
		/// </summary>
		protected override async void OnParametersSet()
		{
			try
			{
				await Connectors.SetConnectors(JS, Data, Auth);
				await Msgs.CheckIfReConnnectionNeeded();

				IsSheetReady = true;
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;
			}

			StateHasChanged();
		}

		/// <summary>
		/// Clicking the move that is already selected clears the selection, and any other move
		/// replaces it. No StateHasChanged is needed here, because the call comes through an
		/// EventCallback bound to this component, which re-renders afterwards.
		/// </summary>
		void Select(USMove mov)
		{
			if (mov == SelectedMovement)
			{
				SelectedMovement = null;
				return;
			}

			SelectedMovement = mov;
		}
	}
}
