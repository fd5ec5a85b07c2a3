/*
 * Game-master page at /Master with four collapsible panels: master move and principle lists,
 * chronicle clocks, and a log of player rolls. Clicking a move or principle steps its usage
 * counter, which sets its CSS class and its place in the list. Rolls come from the messaging
 * service's NewRoll event. OnParametersSetAsync subscribes to that event and Dispose unsubscribes.
 * Each incoming roll becomes the highlighted last roll and is appended to the log, and rendering
 * reads that state back.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PbtASystem.Components;
using PbtASystem.Components.CharacterSheet;
using PbtASystem.Services;
using PbtASystem.Services.Moves;

namespace PbtASystem.Pages
{
	[Microsoft.AspNetCore.Components.Route("/Master")]
	public class Master : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
	{
		/// <summary>
		/// A list entry whose Usage counter cycles through 0, 1 and 2 on each click.
		/// </summary>
		private class MasterMovement
		{
			public int Usage = 0;
			/// <summary>
			/// Keeps Usage within 0..2 when it starts at 0: for example, 2 becomes 3 and is reset
			/// straight to 0, so a third click returns the entry to unused.
			/// </summary>
			public void Use()
			{
				Usage++;

				if (Usage == 3)
					Usage = 0;
			}
			public string Tittle = "";
		}

		#region Attributes
		/// <summary>
		/// The lists are instance fields, so usage counts belong to this component instance and
		/// start again at 0 when a new instance is created.
		/// </summary>
		private List<MasterMovement> Movimientos = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Saca a relucir un conflicto, ya sea antiguo o nuevo" },
		new MasterMovement { Tittle = "Pon en peligro a alguien" },
		new MasterMovement { Tittle = "Haz daño (o intercámbialo)" },
		new MasterMovement { Tittle = "Ofrece una oportunidad con un coste" },
		new MasterMovement { Tittle = "Revela un trato hecho en ausencia de los personajes" },
		new MasterMovement { Tittle = "Vuelve un movimiento suyo en su contra" },
		new MasterMovement { Tittle = "Ofréceles o reclámales una Deuda" },
		new MasterMovement { Tittle = "Moviliza recursos para cambiar las proba‐bilidades" },
		new MasterMovement { Tittle = "Avisa a alguien del peligro que se cierne" },
		new MasterMovement { Tittle = "Bloquea, explota o reclama un lugar poderoso" },
		new MasterMovement { Tittle = "Di las consecuencias y pregunta" },
		new MasterMovement { Tittle = "Activa las desventajas de sus cosas" },
		new MasterMovement { Tittle = "Haz un movimiento de Peligro o Facción" }
		};

		/// <summary>
		/// Rendered with reversed colors, so a principle at Usage 0 gets the class a move at Usage
		/// 2 would get.
		/// </summary>
		private List<MasterMovement> Princípios = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Muestra ampliamente la ciudad, desde los rascacielos hasta las chabolas" },
		new MasterMovement { Tittle = "Dirígete a los personajes, no a los jugadores" },
		new MasterMovement { Tittle = "Reúne a los personajes, aunque tengan que cruzar límites" },
		new MasterMovement { Tittle = "Coloca a los personajes en el centro de conflictos políticos y personales" },
		new MasterMovement { Tittle = "Oculta tus movimientos en la oscuridad" },
		new MasterMovement { Tittle = "Ponle nombre a todo el mundo, dales motivaciones" },
		new MasterMovement { Tittle = "Trata a todo el mundo según su posición" },
		new MasterMovement { Tittle = "Haz muchas preguntas y construye basándote en las respuestas" },
		new MasterMovement { Tittle = "Hazte admirador de los personajes jugadores" },
		new MasterMovement { Tittle = "Dales a los jugadores la oportunidad de sopesar las cosas (tiempo para pensar)" },
		new MasterMovement { Tittle = "Mancha las manos de todos los implicados" },
		new MasterMovement { Tittle = "Ponle precio a todo, incluso a la amistad" },
		};

		private List<MasterMovement> Mortalis = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Adaptarse a circunstancias cambiantes" },
		new MasterMovement { Tittle = "Reunirse en gran número para hacer frentea una amenaza" },
		new MasterMovement { Tittle = "Descubrir información que ponga a alguien en peligro" },
		new MasterMovement { Tittle = "Recordarle a alguien sus obligaciones del día a día" },
		};

		private List<MasterMovement> Noche = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Exhibir un agresivo despliegue de fuerza." },
		new MasterMovement { Tittle = "Amenazar las posesiones o intereses de alguien." },
		new MasterMovement { Tittle = "Reclamar el territorio de necios o débiles." },
		new MasterMovement { Tittle = "Sacar el mayor partido posible de una situación difícil." },
		};

		private List<MasterMovement> Poder = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Dar prioridad a las consecuencias a largo plazo." },
		new MasterMovement { Tittle = "Augurar místicamente una Tormenta que\tse avecina." },
		new MasterMovement { Tittle = "Actuar en contra del caos o el cambio." },
		new MasterMovement { Tittle = "Arrebatar recursos vulnerables o expuestos." },
		};

		private List<MasterMovement> Velo = new List<MasterMovement>()
		{
			new MasterMovement { Tittle = "Revelar una diversidad de culturas foráneas e insólitas." },
		new MasterMovement { Tittle = "Ofrecer poder a cambio de una promesa o prenda." },
		new MasterMovement { Tittle = "Llevar algo de un reino a otro." },
		new MasterMovement { Tittle = "Agravar un conflicto por razones misteriosas u oscuras." }
		};

		/// <summary>
		/// Every received roll is appended and nothing removes entries, so the log keeps the whole
		/// session in arrival order.
		/// </summary>
		private List<RollMessage> Log = new List<RollMessage>();
		#endregion

		#region Injected
		[Microsoft.AspNetCore.Components.Inject]
		private Microsoft.JSInterop.IJSRuntime JS { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private USMovesService Moves { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private Microsoft.AspNetCore.Components.NavigationManager Navigation { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private ConfirmationModalService Confirm { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private System.Net.Http.HttpClient Http { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private FirebaseMessaging Msgs { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private FirebaseAuth Auth { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private FirebaseData Data { get; set; }
		[Microsoft.AspNetCore.Components.Inject]
		private Blazored.Toast.Services.IToastService Toaster { get; set; }

		#endregion
		#region Interface
		/// <summary>
		/// Set together in NewRoll; rendering reads LastMove.ID only while LastMoveMsg is non-null,
		/// and the close button clears only LastMoveMsg.
		/// </summary>
		private RollMessage LastMoveMsg = null;
		private USMove LastMove = null;

		/// <summary>
		/// Fallback text shown when no roll has arrived yet.
		/// </summary>
		string LastRollName => LastMoveMsg?.SenderName ?? "No hay ningúna tirada";
		string LastRollTxt => LastMoveMsg?.Message ?? "";
		int RolledValue => LastMoveMsg?.RollValue ?? 0;
		/// <summary>
		/// Builds "sender : move title (roll)" by looking the move up from the message's MoveID.
		/// </summary>
		string getLogHeader(RollMessage msg) => $"{msg.SenderName} : {Moves.GetMovement<USMoveIDs>(msg.MoveID).Tittle} ({Moves.GetMovement<USMoveIDs>(msg.MoveID).Roll.ToUI()})";
		#endregion

		#region Render
		/// <summary>
		/// Emits the four panels in order. Each OpenPack leaves two elements open, so it must be
		/// matched by exactly one ClosePack before the outer container closes.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "MasterContainer");

			OpenPack(builder, "Pack1", "Movimientos", "Pack collapse");
			builder.AddMarkupContent(2, "<h4>Movimientos del MC</h4>");
			RenderMovements(builder, Movimientos, false);
			builder.AddMarkupContent(3, "<h4>Movimientos de la mortandad</h4>");
			RenderMovements(builder, Mortalis, false);
			builder.AddMarkupContent(4, "<h4>Movimientos de la Noche</h4>");
			RenderMovements(builder, Noche, false);
			builder.AddMarkupContent(5, "<h4>Movimientos del Poder</h4>");
			RenderMovements(builder, Poder, false);
			builder.AddMarkupContent(6, "<h4>Movimientos del Velo</h4>");
			RenderMovements(builder, Velo, false);
			ClosePack(builder);

			OpenPack(builder, "Pack2", "Princípios", "Pack collapse");
			RenderMovements(builder, Princípios, true);
			ClosePack(builder);

			OpenPack(builder, "Pack3", "Relojes", "Pack collapse");
			// Requires Data.Chronicle to be loaded; one clock widget is rendered per clock, in
			// list order.
			foreach (var clock in Data.Chronicle.Clocks)
			{
				builder.OpenComponent<ClockWidgetr>(10);
				builder.AddAttribute(11, "Clock", clock);
				builder.CloseComponent();
			}
			builder.OpenElement(12, "button");
			builder.AddAttribute(13, "class", "btn btn-outline-light");
			// The handler adds a clock and navigates away from this page.
			builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddClock));
			builder.AddContent(15, "Añadir reloj");
			builder.CloseElement();
			ClosePack(builder);

			OpenPack(builder, "Log", "Log", "Pack collapse LogCollection");
			// The highlighted last-roll block exists only after a roll has arrived and until it is
			// closed.
			if (LastMoveMsg != null)
			{
				builder.OpenElement(20, "div");
				builder.AddAttribute(21, "class", " LastMove p-2");

				builder.OpenElement(22, "div");
				builder.AddAttribute(23, "class", "d-flex w-100 pb-2 px-4 justify-content-between align-items-center\t");

				builder.OpenElement(24, "div");
				builder.AddAttribute(25, "class", "d-flex flex-column");
				builder.OpenElement(26, "div");
				builder.AddContent(27, LastRollName);
				builder.CloseElement();
				builder.OpenElement(28, "div");
				builder.AddContent(29, LastRollTxt);
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(30, "div");
				builder.AddAttribute(31, "class", "RolledValue d-flex align-items-center");
				builder.AddContent(32, LastMoveMsg.RollValue);
				builder.CloseElement();

				builder.OpenElement(33, "div");
				builder.AddAttribute(34, "class", "CloseButton");
				// Clearing LastMoveMsg is enough to hide the block, because an EventCallback bound
				// to this component re-renders it after the handler runs.
				builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { LastMoveMsg = null; }));
				builder.CloseElement();

				builder.CloseElement();

				// Shows the rolled move in master view, passing the rolled value so the viewer can
				// present the result for that roll.
				builder.OpenComponent<MoveViewer>(36);
				builder.AddAttribute(37, "IsSelected", true);
				builder.AddAttribute(38, "MasterView", true);
				builder.AddAttribute(39, "MasterRolledValue", LastMoveMsg.RollValue);
				builder.AddAttribute(40, "ID", LastMove.ID);
				builder.CloseComponent();

				builder.CloseElement();
			}
			// Oldest first; the current last roll also appears here because NewRoll both
			// highlights and logs it.
			foreach (var entry in Log)
			{
				builder.OpenElement(41, "div");
				builder.AddAttribute(42, "class", "LogItem");
				builder.OpenElement(43, "div");
				builder.AddContent(44, getLogHeader(entry));
				builder.CloseElement();
				builder.OpenElement(45, "div");
				builder.AddContent(46, entry.Message);
				// Produces lines such as "message = 9".
				builder.AddContent(47, " = ");
				builder.AddContent(48, entry.RollValue);
				builder.CloseElement();
				builder.AddMarkupContent(49, "<div></div>");
				builder.CloseElement();
			}
			ClosePack(builder);

			builder.CloseElement();
		}

		/// <summary>
		/// Writes a header that toggles, via Bootstrap collapse attributes, the div whose id is
		/// target. Target must therefore be unique on the page, as Pack1, Pack2, Pack3 and Log are.
		/// The header div and the collapsible div are left open for the caller's content.
		/// </summary>
		private void OpenPack(RenderTreeBuilder builder, string target, string title, string packClass)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "MasterItem");
			builder.AddMarkupContent(2, $"<h1 class=\"headerbutton\" data-bs-toggle=\"collapse\" data-bs-target=\"#{target}\">{title}</h1>");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", packClass);
			builder.AddAttribute(5, "id", target);
			builder.AddAttribute(6, "data-bs-parent");
		}

		/// <summary>
		/// Closes the collapsible div and then the MasterItem div opened by OpenPack.
		/// </summary>
		private void ClosePack(RenderTreeBuilder builder)
		{
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Orders entries by Usage ascending, so unused ones come first; OrderBy is stable, so ties
		/// keep their declared order. Each entry gets exactly one of Used0, Used1 or Used2 plus
		/// blank slots. For example, Usage 0 gives "Used0  " normally and "Used2  " when
		/// reversedColors is true.
		/// </summary>
		private void RenderMovements(RenderTreeBuilder builder, IEnumerable<MasterMovement> movements, bool reversedColors)
		{
			string first = reversedColors ? "Used2" : "Used0";
			string last = reversedColors ? "Used0" : "Used2";
			foreach (var mov in movements.OrderBy(x => x.Usage))
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", $"{(mov.Usage == 0 ? first : "")} {(mov.Usage == 1 ? "Used1" : "")} {(mov.Usage == 2 ? last : "")}");
				// Each iteration's lambda captures its own mov. The re-render after the click
				// re-sorts the list, so a clicked entry moves down.
				builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => mov.Use()));
				builder.AddContent(3, mov.Tittle);
				builder.CloseElement();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Runs on every parameter set. Removing the handler before adding it keeps repeated calls
		/// from attaching NewRoll more than once.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			await Services.Connectors.SetConnectors(JS, Data, Auth);
			await Msgs.CheckIfReConnnectionNeeded();
			Msgs.NewRoll -= NewRoll;
			Msgs.NewRoll += NewRoll;

			StateHasChanged();
		}
		/// <summary>
		/// Looks up the move by the message's MoveID, highlights it, appends it to the log and
		/// requests a re-render.
		/// </summary>
		private void NewRoll(object sender, RollMessage msg)
		{
			LastMoveMsg = msg;
			LastMove = Moves.GetMovement<USMoveIDs>(msg.MoveID);
			Log.Add(LastMoveMsg);
			StateHasChanged();
		}

		/// <summary>
		/// Detaches from the messaging service so it stops calling back into this page.
		/// </summary>
		public void Dispose() => Msgs.NewRoll -= NewRoll;

		/// <summary>
		/// Creates a clock, adds it to the chronicle and opens its viewer at ClockViewer/{ID}
		/// without a full reload and with a new history entry.
		/// </summary>
		private void AddClock()
		{
			var newclock = new PbtASupport.Clock();
			Data.Chronicle.Clocks.Add(newclock);
			Navigation.NavigateTo("ClockViewer/"+ newclock.ID,false,false);
		}

		#endregion

	}
}
