/*
 * Renders the current player's character sheet and handles its clicks. The sheet shows stat
 * viewers, a five-skull corruption track, armor, five wound boxes, scars, three advance lists and
 * two archetype-specific texts, plus a 2d6 roller. Every value shown comes from
 * Data.CurrentPlayerSheet. Click handlers that change the sheet edit that object in place and then
 * await Data.StoreCharacterSheet. The IsShowing and IsEditing flags only choose which
 * always-rendered dialogs carry the HideModal class and which view the unique texts use. Dice
 * rolls are never stored on the sheet; they leave as a RollMessage through Msgs.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MQTTnet;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using PbtASystem.Components;
using PbtASystem.PbtASupport;
using Blazored.Toast.Services;
using Blazored.Toast.Configuration;
using System.Net.Http.Headers;
using System.Linq;

namespace PbtASystem.Pages;

public partial class Playing : ComponentBase
{
	[Inject] private USMovesService Moves { get; set; } = null!;
	private string NoSheetButtonText = "";
	[Inject] private IJSRuntime JS { get; set; } = null!;
	[Inject] private NavigationManager Navigation { get; set; } = null!;
	[Inject] private ConfirmationModalService Confirm { get; set; } = null!;
	/// <summary>
	/// Read only when the sheet is not ready. An empty value selects the loading message; any other
	/// value selects the loading-problem message.
	/// </summary>
	string ErrorMessage = "";
	[Inject] private HttpClient Http { get; set; } = null!;
	/// <summary>
	/// Carries dice results away from this page. Roll2d6 hands its RollMessage to SendMessage
	/// instead of showing the numbers here.
	/// </summary>
	[Inject] private FirebaseMessaging Msgs { get; set; } = null!;
	[Inject] private FirebaseAuth Auth { get; set; } = null!;
	/// <summary>
	/// Source of CurrentPlayerSheet, the single object the render reads throughout. The click
	/// handlers below edit it in place before awaiting StoreCharacterSheet.
	/// </summary>
	[Inject] private FirebaseData Data { get; set; } = null!;
	/// <summary>
	/// Shows the info toast after a scar toggle, and the error toast when an extra advance is
	/// refused.
	/// </summary>
	[Inject] private IToastService Toaster { get; set; } = null!;

	/// <summary>
	/// Kept for the life of the component, so each roll draws the next values from one generator
	/// rather than creating a new one per click.
	/// </summary>
	Random rnd = new Random();

	/// <summary>
	/// Builds the page in one pass. When the sheet is ready it emits the header (stats, corruption,
	/// damage), then the action buttons, then every dialog. The dialogs are always in the tree and
	/// are hidden only by the HideModal class. Otherwise it emits a single status line. The integer
	/// given to each builder call is a sequence number the renderer uses to match frames between
	/// renders, so a position should keep its number when the layout is edited. The page is rebuilt
	/// after each click handler, because callbacks created with this as receiver make ComponentBase
	/// re-render once they finish.
	/// </summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// Every read below dereferences Data.CurrentPlayerSheet, so the whole layout sits behind
		// this check. See IsSheetReady for what counts as ready.
		if (IsSheetReady)
		{
			__builder.OpenElement(0, "div");
			__builder.AddAttribute(1, "class", "PbtASystemContainer");
			__builder.AddAttribute(2, "b-yd8fvryjit");
			// Dark header band holding, in order, the stat grid, the corruption track and the
			// damage row.
			__builder.OpenElement(3, "div");
			__builder.AddAttribute(4, "class", "Darker mb-2");
			__builder.AddAttribute(5, "style", "background: black;");
			__builder.AddAttribute(6, "b-yd8fvryjit");
			__builder.OpenElement(7, "div");
			__builder.AddAttribute(8, "class", "d-flex StatsArea");
			__builder.AddAttribute(9, "b-yd8fvryjit");
			__builder.OpenElement(10, "div");
			__builder.AddAttribute(11, "class", "d-flex flex-column flex-grow-1");
			__builder.AddAttribute(12, "b-yd8fvryjit");
			// Stat grid of four columns, each holding two StatViewer components: Blood and
			// Mortality, Heart and Night, Mind and Power, Soul and Veil. Each viewer receives only
			// the attribute it shows, through its Attr parameter.
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(13);
			__builder.AddAttribute(14, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Blood));
			__builder.CloseComponent();
			__builder.AddMarkupContent(15, "\r\n\t\t\t\t\t");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(16);
			__builder.AddAttribute(17, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Mortality));
			__builder.CloseComponent();
			__builder.CloseElement();
			__builder.AddMarkupContent(18, "\r\n\t\t\t\t");
			__builder.OpenElement(19, "div");
			__builder.AddAttribute(20, "class", "d-flex flex-column flex-grow-1");
			__builder.AddAttribute(21, "b-yd8fvryjit");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(22);
			__builder.AddAttribute(23, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Heart));
			__builder.CloseComponent();
			__builder.AddMarkupContent(24, "\r\n\t\t\t\t\t");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(25);
			__builder.AddAttribute(26, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Night));
			__builder.CloseComponent();
			__builder.CloseElement();
			__builder.AddMarkupContent(27, "\r\n\t\t\t\t");
			__builder.OpenElement(28, "div");
			__builder.AddAttribute(29, "class", "d-flex flex-column flex-grow-1");
			__builder.AddAttribute(30, "b-yd8fvryjit");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(31);
			__builder.AddAttribute(32, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Mind));
			__builder.CloseComponent();
			__builder.AddMarkupContent(33, "\r\n\t\t\t\t\t");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(34);
			__builder.AddAttribute(35, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Power));
			__builder.CloseComponent();
			__builder.CloseElement();
			__builder.AddMarkupContent(36, "\r\n\t\t\t\t");
			__builder.OpenElement(37, "div");
			__builder.AddAttribute(38, "class", "d-flex flex-column flex-grow-1");
			__builder.AddAttribute(39, "b-yd8fvryjit");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(40);
			__builder.AddAttribute(41, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Soul));
			__builder.CloseComponent();
			__builder.AddMarkupContent(42, "\t\t\t\t\r\n\t\t\t\t\t");
			__builder.OpenComponent<PbtASystem.Components.CharacterSheet.StatViewer>(43);
			__builder.AddAttribute(44, "Attr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.Services.Moves.USAttributes>(PbtASystem.Services.Moves.USAttributes.Veil));
			__builder.CloseComponent();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(45, "\r\n\t\t\t");
			__builder.OpenElement(46, "div");
			__builder.AddAttribute(47, "class", "d-flex CorruptionArea Darker");
			__builder.AddAttribute(48, "b-yd8fvryjit");
			// Corruption track of five skulls. Skull i shows the YES image when Corruption is at
			// least i, and passes i to CorruptionClicked. With Corruption 2 the first two skulls
			// are lit, and clicking the fourth raises the value to 3, not 4.
			__builder.AddMarkupContent(49, "<div style=\"opacity: 0.25;\" b-yd8fvryjit>CORRUPCIÓN</div>\r\n\t\t\t\t");
			__builder.OpenElement(50, "div");
			__builder.AddAttribute(51, "b-yd8fvryjit");
			__builder.OpenElement(52, "img");
			__builder.AddAttribute(53, "src", "imgs/Icons/Skull_" + (Data.CurrentPlayerSheet.Corruption >= 1 ? "YES" : "NO") + ".png");
			__builder.AddAttribute(54, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => CorruptionClicked(1)));
			__builder.AddAttribute(55, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(56, "\r\n\t\t\t\t");
			__builder.OpenElement(57, "div");
			__builder.AddAttribute(58, "b-yd8fvryjit");
			__builder.OpenElement(59, "img");
			__builder.AddAttribute(60, "src", "imgs/Icons/Skull_" + (Data.CurrentPlayerSheet.Corruption >= 2 ? "YES" : "NO") + ".png");
			__builder.AddAttribute(61, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => CorruptionClicked(2)));
			__builder.AddAttribute(62, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(63, "\r\n\t\t\t\t");
			__builder.OpenElement(64, "div");
			__builder.AddAttribute(65, "b-yd8fvryjit");
			__builder.OpenElement(66, "img");
			__builder.AddAttribute(67, "src", "imgs/Icons/Skull_" + (Data.CurrentPlayerSheet.Corruption >= 3 ? "YES" : "NO") + ".png");
			__builder.AddAttribute(68, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => CorruptionClicked(3)));
			__builder.AddAttribute(69, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(70, "\r\n\t\t\t\t");
			__builder.OpenElement(71, "div");
			__builder.AddAttribute(72, "b-yd8fvryjit");
			__builder.OpenElement(73, "img");
			__builder.AddAttribute(74, "src", "imgs/Icons/Skull_" + (Data.CurrentPlayerSheet.Corruption >= 4 ? "YES" : "NO") + ".png");
			__builder.AddAttribute(75, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => CorruptionClicked(4)));
			__builder.AddAttribute(76, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(77, "\r\n\t\t\t\t");
			__builder.OpenElement(78, "div");
			__builder.AddAttribute(79, "b-yd8fvryjit");
			__builder.OpenElement(80, "img");
			__builder.AddAttribute(81, "src", "imgs/Icons/Skull_" + (Data.CurrentPlayerSheet.Corruption >= 5 ? "YES" : "NO") + ".png");
			__builder.AddAttribute(82, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => CorruptionClicked(5)));
			__builder.AddAttribute(83, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(84, "\r\n\t\t\t");
			__builder.OpenElement(85, "div");
			__builder.AddAttribute(86, "class", "d-flex align-items-center justify-content-center DamageArea Darker");
			__builder.AddAttribute(87, "b-yd8fvryjit");
			// The armor badge shows the current Armor value. Clicking it opens the armor dialog,
			// which is the only place the value changes.
			__builder.OpenElement(88, "div");
			__builder.AddAttribute(89, "class", "ArmorContainer");
			__builder.AddAttribute(90, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowArmorEditor));
			__builder.AddAttribute(91, "b-yd8fvryjit");
			__builder.OpenElement(92, "div");
			__builder.AddAttribute(93, "b-yd8fvryjit");
			__builder.AddContent(94, Data.CurrentPlayerSheet.Armor);
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(95, "\r\n\t\t\t\t");
			__builder.AddMarkupContent(96, "<div style=\"opacity: 0.25;\" b-yd8fvryjit> DAÑO</div>\r\n\t\t\t\t");
			__builder.OpenElement(97, "div");
			__builder.AddAttribute(98, "class", "WoundsContainer Soft");
			__builder.AddAttribute(99, "b-yd8fvryjit");
			__builder.OpenElement(100, "div");
			// Damage row of five wound boxes: one Soft, two Mid, two Hard. Box i gets the
			// WoundMark class when Damage is greater than i - 1, so Damage 3 marks the Soft box
			// and both Mid boxes. Each box passes its position, 1 to 5, to WoundClicked.
			__builder.AddAttribute(101, "class", "Wound SoftInner " + (Data.CurrentPlayerSheet.Damage > 0 ? "WoundMark" : ""));
			__builder.AddAttribute(102, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => WoundClicked(1)));
			__builder.AddAttribute(103, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(104, "\r\n\t\t\t\t");
			__builder.OpenElement(105, "div");
			__builder.AddAttribute(106, "class", "WoundsContainer Mid");
			__builder.AddAttribute(107, "b-yd8fvryjit");
			__builder.OpenElement(108, "div");
			__builder.AddAttribute(109, "class", "Wound MidInner " + (Data.CurrentPlayerSheet.Damage > 1 ? "WoundMark" : ""));
			__builder.AddAttribute(110, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => WoundClicked(2)));
			__builder.AddAttribute(111, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.AddMarkupContent(112, "\r\n\t\t\t\t\t");
			__builder.OpenElement(113, "div");
			__builder.AddAttribute(114, "class", "Wound MidInner " + (Data.CurrentPlayerSheet.Damage > 2 ? "WoundMark" : ""));
			__builder.AddAttribute(115, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => WoundClicked(3)));
			__builder.AddAttribute(116, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(117, "\r\n\t\t\t\t");
			__builder.OpenElement(118, "div");
			__builder.AddAttribute(119, "class", "WoundsContainer Hard");
			__builder.AddAttribute(120, "b-yd8fvryjit");
			__builder.OpenElement(121, "div");
			__builder.AddAttribute(122, "class", "Wound HardInner " + (Data.CurrentPlayerSheet.Damage > 3 ? "WoundMark" : ""));
			__builder.AddAttribute(123, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => WoundClicked(4)));
			__builder.AddAttribute(124, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.AddMarkupContent(125, "\r\n\t\t\t\t\t");
			__builder.OpenElement(126, "div");
			__builder.AddAttribute(127, "class", "Wound HardInner " + (Data.CurrentPlayerSheet.Damage > 4 ? "WoundMark" : ""));
			__builder.AddAttribute(128, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => WoundClicked(5)));
			__builder.AddAttribute(129, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(130, "\r\n\t\t\t\t");
			// The knife icon is the only way into the scar dialog.
			__builder.OpenElement(131, "div");
			__builder.AddAttribute(132, "class", "KnifeButton");
			__builder.AddAttribute(133, "b-yd8fvryjit");
			__builder.OpenElement(134, "img");
			__builder.AddAttribute(135, "src", "imgs/Icons/Knife.png");
			__builder.AddAttribute(136, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowScarEditor));
			__builder.AddAttribute(137, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(138, "\r\n\t\t");
			// Column of action buttons under the header: the roller, up to two unique-text
			// buttons, the two advance dialogs, and the initial questions entry.
			__builder.OpenElement(139, "div");
			__builder.AddAttribute(140, "class", "ExtraActions d-flex flex-column align-items-center");
			__builder.AddAttribute(141, "b-yd8fvryjit");
			__builder.OpenElement(142, "button");
			__builder.AddAttribute(143, "class", "btn btn-outline-light align-items-center");
			// Runs Roll2d6. The total is sent as a message and is not written into this layout.
			__builder.AddAttribute(144, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Roll2d6));
			__builder.AddAttribute(145, "b-yd8fvryjit");
			__builder.AddContent(146, "2d6");
			__builder.CloseElement();

			// The first unique button appears only when its title differs from the empty string,
			// and it uses the title as its label. A null title is not equal to "" in C#, so a null
			// title would still produce the button.
			if (Data.CurrentPlayerSheet.ArchetypeUniqueTittle1 != "")
			{
				__builder.OpenElement(147, "button");
				__builder.AddAttribute(148, "class", "btn btn-outline-light align-items-center");
				__builder.AddAttribute(149, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowUnique1));
				__builder.AddAttribute(150, "b-yd8fvryjit");
				__builder.AddContent(151, Data.CurrentPlayerSheet.ArchetypeUniqueTittle1);
				__builder.CloseElement();
			}

			// Same rule for the second unique text; this button opens its own dialog through
			// ShowUnique2.
			if (Data.CurrentPlayerSheet.ArchetypeUniqueTittle2 != "")
			{
				__builder.OpenElement(152, "button");
				__builder.AddAttribute(153, "class", "btn btn-outline-light align-items-center");
				__builder.AddAttribute(154, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowUnique2));
				__builder.AddAttribute(155, "b-yd8fvryjit");
				__builder.AddContent(156, Data.CurrentPlayerSheet.ArchetypeUniqueTittle2);
				__builder.CloseElement();
            }

            // Opens the dialog with the normal and extra advances. The next button opens the
            // corruption advances dialog.
            __builder.OpenElement(157, "button");
			__builder.AddAttribute(158, "class", "btn btn-outline-light align-items-center");
			__builder.AddAttribute(159, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowCircleAdvances));
			__builder.AddAttribute(160, "b-yd8fvryjit");
			__builder.AddMarkupContent(161, "Mejoras por Círculos");
			__builder.CloseElement();
			__builder.AddMarkupContent(162, "\r\n\t\t\t");
			__builder.OpenElement(163, "button");
			__builder.AddAttribute(164, "class", "btn btn-outline-light align-items-center");
			__builder.AddAttribute(165, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowCorruptionAdvances));
			__builder.AddAttribute(166, "b-yd8fvryjit");
			__builder.AddMarkupContent(167, "Mejoras por Corrupción");
			__builder.CloseElement();
			__builder.AddMarkupContent(168, "\r\n\t\t\t");
			__builder.OpenElement(169, "button");
			__builder.AddAttribute(170, "class", "btn btn-outline-light align-items-center");
			__builder.AddAttribute(171, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowInitialQuestions));
			__builder.AddAttribute(172, "b-yd8fvryjit");
			__builder.AddContent(173, "Cuestiones iniciales");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();

			// Armor dialog. Like every dialog below, it is rendered on each pass and hidden with
			// the HideModal class while its flag is false, so it keeps its place in the tree. A
			// click anywhere on the backdrop runs HideArmorEditor.
			__builder.OpenElement(174, "div");
			__builder.AddAttribute(175, "class", "FullScreenModal d-flex flex-column justify-content-center " + (IsShowingArmor ? "" : "HideModal"));
			__builder.AddAttribute(176, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideArmorEditor));
			__builder.AddAttribute(177, "b-yd8fvryjit");
			__builder.AddMarkupContent(178, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(179, "div");
			__builder.AddAttribute(180, "class", "ModalBody Darker");
			__builder.AddAttribute(181, "style", "height: 300px; width:260px; background:#1C1E20;");
			// Stops clicks inside the body from bubbling to the backdrop, so pressing the arrows
			// does not close the dialog. Each dialog body below repeats this for the same reason.
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 182, "onclick", true);
			__builder.AddAttribute(183, "b-yd8fvryjit");
			__builder.OpenElement(184, "div");
			__builder.AddAttribute(185, "class", "d-flex flex-column align-items-center justify-content-start h-100");
			__builder.AddAttribute(186, "b-yd8fvryjit");
			__builder.AddMarkupContent(187, "<div class=\"pt-3\" style=\"font-size:16px; font-weight:bold;\" b-yd8fvryjit>Armadura</div>\r\n\t\t\t\t");
			__builder.OpenElement(188, "div");
			__builder.AddAttribute(189, "class", "flex-grow-1 d-flex flex-column justify-content-center");
			__builder.AddAttribute(190, "b-yd8fvryjit");
			__builder.OpenElement(191, "div");
			__builder.AddAttribute(192, "class", "d-flex justify-content-center align-items-center gap-2");
			__builder.AddAttribute(193, "b-yd8fvryjit");
			__builder.OpenElement(194, "img");
			__builder.AddAttribute(195, "src", "imgs/Icons/Down.svg");
			// The down arrow runs ArmorMinus, which never takes armor below zero. The up arrow
			// runs ArmorPlus. Both save immediately.
			__builder.AddAttribute(196, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ArmorMinus));
			__builder.AddAttribute(197, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.AddMarkupContent(198, "\r\n\t\t\t\t\t\t");
			__builder.OpenElement(199, "div");
			__builder.AddAttribute(200, "style", "font-size: 30px; font-weight:bold;");
			__builder.AddAttribute(201, "b-yd8fvryjit");
			// Same Armor value as the header badge; both update on the re-render after an arrow
			// click.
			__builder.AddContent(202, Data.CurrentPlayerSheet.Armor);
			__builder.CloseElement();
			__builder.AddMarkupContent(203, "\r\n\t\t\t\t\t\t");
			__builder.OpenElement(204, "img");
			__builder.AddAttribute(205, "src", "imgs/Icons/Up.svg");
			__builder.AddAttribute(206, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ArmorPlus));
			__builder.AddAttribute(207, "b-yd8fvryjit");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();

			// Scar dialog. It closes through its backdrop, and also after any of its buttons,
			// because ToggleScar calls HideScarEditor itself.
			__builder.OpenElement(208, "div");
			__builder.AddAttribute(209, "class", "FullScreenModal d-flex flex-column justify-content-center " + (IsShowingScars ? "" : "HideModal"));
			__builder.AddAttribute(210, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideScarEditor));
			__builder.AddAttribute(211, "b-yd8fvryjit");
			__builder.AddMarkupContent(212, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(213, "div");
			__builder.AddAttribute(214, "class", "ModalBody Darker");
			__builder.AddAttribute(215, "style", "width:260px; background:#1C1E20;");
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 216, "onclick", true);
			__builder.AddAttribute(217, "b-yd8fvryjit");
			__builder.OpenElement(218, "div");
			__builder.AddAttribute(219, "class", "d-flex flex-column align-items-center justify-content-start w-100 h-100");
			__builder.AddAttribute(220, "b-yd8fvryjit");
			__builder.AddMarkupContent(221, "<div class=\"pt-3\" style=\"font-size:16px; font-weight:bold;\" b-yd8fvryjit>Cicatrices</div>\r\n\t\t\t\t");
			__builder.OpenElement(222, "div");
			__builder.AddAttribute(223, "class", "flex-grow-1 d-flex flex-column w-100");
			__builder.AddAttribute(224, "b-yd8fvryjit");
			// One scar button per attribute that has a scar flag: Blood, Heart, Mind and Soul.
			// While a scar is unused, the button is solid, shows a plus prefix and a minus-one
			// change for its attribute. Once used, it switches to outline, the prefix becomes the
			// removal word and the sign becomes plus one. The class and both texts are read from
			// the same Is*ScarUsed flag, so they always agree.
			__builder.OpenElement(225, "button");
			__builder.AddAttribute(226, "class", "btn " + (Data.CurrentPlayerSheet.IsBloodScarUsed ? "btn-outline-light" : "btn-light") + " align-items-center");
			__builder.AddAttribute(227, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () => await ToggleScar(USAttributes.Blood)));
			__builder.AddAttribute(228, "b-yd8fvryjit");
			__builder.AddContent(229, Data.CurrentPlayerSheet.IsBloodScarUsed ? "Quitar " : "+ ");
			__builder.AddMarkupContent(230, "Rebentado<br b-yd8fvryjit>(");
			__builder.AddContent(231, Data.CurrentPlayerSheet.IsBloodScarUsed ? "+" : "-");
			__builder.AddMarkupContent(232, "1 sangre)\r\n\t\t\t\t\t");
			__builder.CloseElement();
			__builder.AddMarkupContent(233, "\r\n\t\t\t\t\t");
			__builder.OpenElement(234, "button");
			__builder.AddAttribute(235, "class", "btn " + (Data.CurrentPlayerSheet.IsHeartScarUsed ? "btn-outline-light" : "btn-light") + " align-items-center");
			__builder.AddAttribute(236, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleScar(USAttributes.Heart)));
			__builder.AddAttribute(237, "b-yd8fvryjit");
			__builder.AddContent(238, Data.CurrentPlayerSheet.IsHeartScarUsed ? "Quitar " : "+ ");
			__builder.AddMarkupContent(239, "Compungido<br b-yd8fvryjit>(");
			__builder.AddContent(240, Data.CurrentPlayerSheet.IsHeartScarUsed ? "+" : "-");
			__builder.AddMarkupContent(241, "1 corazón)\r\n\t\t\t\t\t");
			__builder.CloseElement();
			__builder.AddMarkupContent(242, "\r\n\t\t\t\t\t");
			__builder.OpenElement(243, "button");
			__builder.AddAttribute(244, "class", "btn " + (Data.CurrentPlayerSheet.IsMindScarUsed ? "btn-outline-light" : "btn-light") + " align-items-center");
			__builder.AddAttribute(245, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleScar(USAttributes.Mind)));
			__builder.AddAttribute(246, "b-yd8fvryjit");
			__builder.AddContent(247, Data.CurrentPlayerSheet.IsMindScarUsed ? "Quitar " : "+ ");
			__builder.AddMarkupContent(248, "Quebrado<br b-yd8fvryjit>(");
			__builder.AddContent(249, Data.CurrentPlayerSheet.IsMindScarUsed ? "+" : "-");
			__builder.AddMarkupContent(250, "1 mente)\r\n\t\t\t\t\t");
			__builder.CloseElement();
			__builder.AddMarkupContent(251, "\r\n\t\t\t\t\t");
			__builder.OpenElement(252, "button");
			__builder.AddAttribute(253, "class", "btn " + (Data.CurrentPlayerSheet.IsSoulScarUsed ? "btn-outline-light" : "btn-light") + " align-items-center");
			__builder.AddAttribute(254, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleScar(USAttributes.Soul)));
			__builder.AddAttribute(255, "b-yd8fvryjit");
			__builder.AddContent(256, Data.CurrentPlayerSheet.IsSoulScarUsed ? "Quitar " : "+ ");
			__builder.AddMarkupContent(257, "Roto<br b-yd8fvryjit>(");
			__builder.AddContent(258, Data.CurrentPlayerSheet.IsSoulScarUsed ? "+" : "-");
			__builder.AddMarkupContent(259, "1 espíritu)\r\n\t\t\t\t\t");
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();

			// Advances dialog with two lists. The per-item click handling, and the rule gating the
			// extra list, live in ToggleAdvance.
			__builder.OpenElement(260, "div");
			__builder.AddAttribute(261, "class", "FullScreenModal d-flex flex-column justify-content-center " + (IsShowingAdvances ? "" : "HideModal"));
			__builder.AddAttribute(262, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideCircleAdvances));
			__builder.AddAttribute(263, "b-yd8fvryjit");
			__builder.AddMarkupContent(264, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(265, "div");
			__builder.AddAttribute(266, "class", "ModalBody Darker");
			__builder.AddAttribute(267, "style", "width:90%; background:#1C1E20;");
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 268, "onclick", true);
			__builder.AddAttribute(269, "b-yd8fvryjit");
			__builder.OpenElement(270, "div");
			__builder.AddAttribute(271, "class", "d-flex flex-column align-items-center justify-content-start w-100 h-100");
			__builder.AddAttribute(272, "b-yd8fvryjit");
			__builder.OpenElement(273, "div");
			__builder.AddAttribute(274, "class", "flex-grow-1 d-flex flex-column w-100 gap-2");
			__builder.AddAttribute(275, "b-yd8fvryjit");
			__builder.AddMarkupContent(276, "<div class=\"pt-3\" style=\"font-size:16px; font-weight:bold; margin-left:-10px;\" b-yd8fvryjit>\r\n\t\t\t\t\t\tAvances normales\r\n\t\t\t\t\t</div>");


			// Each normal advance gets a wrapping div whose click toggles it as
			// KindsOfAdvance.Normal. A foreach variable is a fresh variable on every iteration, so
			// each lambda keeps its own advance. AdvanceViewer is only given the item to display.
			foreach (Advance advance in Data.CurrentPlayerSheet.AdvancesNormal)
			{
				__builder.OpenElement(277, "div");
				__builder.AddAttribute(278, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleAdvance(advance, PbtASystem.Services.Moves.KindsOfAdvance.Normal)));
				__builder.AddAttribute(279, "b-yd8fvryjit");
				__builder.OpenComponent<PbtASystem.Components.CharacterSheet.AdvanceViewer>(280);
				__builder.AddAttribute(281, "Advance", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.PbtASupport.Advance>(advance));
				__builder.CloseComponent();
				__builder.CloseElement();
			}

			__builder.CloseElement();
			__builder.AddMarkupContent(282, "\r\n\t\t\t\t");
			__builder.OpenElement(283, "div");
			__builder.AddAttribute(284, "class", "flex-grow-1 d-flex flex-column w-100 gap-2");
			__builder.AddAttribute(285, "b-yd8fvryjit");
			__builder.AddMarkupContent(286, "<div class=\"pt-3 d-flex flex-column\" style=\"font-size:16px; font-weight:bold; margin-left:-10px;\" b-yd8fvryjit><div b-yd8fvryjit>Avances extra</div>\r\n\t\t\t\t\t\t<div style=\"font-weight: normal; font-size: 14px; margin-top: -7px; margin-bottom: 3px;\" b-yd8fvryjit>\r\n\t\t\t\t\t\t\t(después de 5 normales)\r\n\t\t\t\t\t\t</div></div>");

			// Extra advances are always listed. Whether a click takes effect depends on
			// ToggleAdvance finding at least five used normal advances.
			foreach (Advance advance in Data.CurrentPlayerSheet.AdvancesExtra)
			{
				__builder.OpenElement(287, "div");
				__builder.AddAttribute(288, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleAdvance(advance, PbtASystem.Services.Moves.KindsOfAdvance.Extra)));
				__builder.AddAttribute(289, "b-yd8fvryjit");
				__builder.OpenComponent<PbtASystem.Components.CharacterSheet.AdvanceViewer>(290);
				__builder.AddAttribute(291, "Advance", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.PbtASupport.Advance>(advance));
				__builder.CloseComponent();
				__builder.CloseElement();
			}

			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();


			// Corruption advances dialog. There is one entry per item in AdvancesCorruptions, and
			// each click toggles it as KindsOfAdvance.Corruption with no further condition.
			__builder.OpenElement(292, "div");
			__builder.AddAttribute(293, "class", "FullScreenModal d-flex flex-column justify-content-center " + (IsShowingCorruptionAdvances ? "" : "HideModal"));
			__builder.AddAttribute(294, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideCorruptionAdvances));
			__builder.AddAttribute(295, "b-yd8fvryjit");
			__builder.AddMarkupContent(296, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(297, "div");
			__builder.AddAttribute(298, "class", "ModalBody Darker");
			__builder.AddAttribute(299, "style", "width: 80%; background: #1C1E20; padding: 15px;");
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 300, "onclick", true);
			__builder.AddAttribute(301, "b-yd8fvryjit");
			__builder.OpenElement(302, "div");
			__builder.AddAttribute(303, "class", "d-flex flex-column align-items-center justify-content-start mb-3 w-100 h-100");
			__builder.AddAttribute(304, "b-yd8fvryjit");
			__builder.AddMarkupContent(305, "<div class=\"py-3 pb-4\" style=\"font-size:16px; font-weight:bold;\" b-yd8fvryjit>Avances de corrupción</div>\r\n\t\t\t\t");
			__builder.OpenElement(306, "div");
			__builder.AddAttribute(307, "class", "flex-grow-1 d-flex flex-column w-100 gap-4");
			__builder.AddAttribute(308, "b-yd8fvryjit");

			// Uses the same per-iteration capture as the normal list, so each entry's handler
			// toggles the advance it was drawn for.
			foreach (Advance adv in Data.CurrentPlayerSheet.AdvancesCorruptions)
			{
				__builder.OpenElement(309, "div");
				__builder.AddAttribute(310, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async _ => await ToggleAdvance(adv, PbtASystem.Services.Moves.KindsOfAdvance.Corruption)));
				__builder.AddAttribute(311, "b-yd8fvryjit");
				__builder.OpenComponent<PbtASystem.Components.CharacterSheet.AdvanceViewer>(309);
				__builder.AddAttribute(310, "Advance", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PbtASystem.PbtASupport.Advance>(adv));
				__builder.CloseComponent();
				__builder.CloseElement();
			}

			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();


			// First unique-text dialog. It is anchored to the top at full height, and its body may
			// grow to full height because the text can be long.
			__builder.OpenElement(311, "div");
			__builder.AddAttribute(312, "class", "FullScreenModal d-flex flex-column justify-content-start h-100 " + (IsShowingUnique1 ? "" : "HideModal"));
			__builder.AddAttribute(313, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideUnique1));
			__builder.AddAttribute(314, "b-yd8fvryjit");
			__builder.AddMarkupContent(315, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(316, "div");
			__builder.AddAttribute(317, "class", "ModalBody Darker");
			__builder.AddAttribute(318, "style", "width:90%; background:#1C1E20; padding:0; max-height:100%; margin: auto;");
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 319, "onclick", true);
			__builder.AddAttribute(320, "b-yd8fvryjit");
			__builder.OpenElement(321, "div");
			__builder.AddAttribute(322, "class", "d-flex flex-column align-items-center justify-content-start w-100 h-100");
			__builder.AddAttribute(323, "b-yd8fvryjit");
			__builder.OpenElement(324, "div");
			__builder.AddAttribute(325, "class", "flex-grow-1 d-flex flex-column w-100");
			__builder.AddAttribute(326, "b-yd8fvryjit");


			// Read view while not editing: the title, an edit icon that sets IsEditingUnique1, and
			// the stored body rendered through DecodedString. The editing view below keeps the
			// title but swaps the icon for a save icon and the text for a text area.
			if (!IsEditingUnique1)
			{
				__builder.OpenElement(327, "div");
				__builder.AddAttribute(328, "class", "ps-4 pb-4");
				__builder.AddAttribute(329, "b-yd8fvryjit");
				__builder.OpenElement(330, "div");
				__builder.AddAttribute(331, "class", "d-flex justify-content-between align-items-center p-2 ps-3");
				__builder.AddAttribute(332, "style", "font-size:16px; font-weight:bold; margin-left:-10px;");
				__builder.AddAttribute(333, "b-yd8fvryjit");
				__builder.AddContent(334, Data.CurrentPlayerSheet.ArchetypeUniqueTittle1);
				__builder.AddMarkupContent(335, "\r\n\t\t\t\t\t\t\t\t");
				__builder.OpenElement(336, "img");
				__builder.AddAttribute(337, "src", "imgs/Icons/Edit.svg");
				__builder.AddAttribute(338, "style", "cursor: pointer;");
				__builder.AddAttribute(339, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, EditUnique1));
				__builder.AddAttribute(340, "b-yd8fvryjit");
				__builder.CloseElement();
				__builder.CloseElement();
				__builder.AddMarkupContent(341, "\r\n\t\t\t\t\t\t\t");
				__builder.OpenElement(342, "div");
				__builder.AddAttribute(343, "b-yd8fvryjit");
				__builder.OpenComponent<PbtASystem.Components.DecodedString>(344);
				__builder.AddAttribute(345, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Data.CurrentPlayerSheet.ArchetypeUniqueBody1));
				__builder.CloseComponent();
				__builder.CloseElement();
				__builder.CloseElement();
			}
			else
			{
				__builder.OpenElement(346, "div");
				__builder.AddAttribute(347, "class", "d-flex justify-content-between align-items-center p-2 ps-3");
				__builder.AddAttribute(348, "style", "font-size:16px; font-weight:bold; margin-left:-10px;");
				__builder.AddAttribute(349, "b-yd8fvryjit");
				__builder.AddContent(350, Data.CurrentPlayerSheet.ArchetypeUniqueTittle1);
				__builder.AddMarkupContent(351, "\r\n\t\t\t\t\t\t\t");
				__builder.OpenElement(352, "img");
				__builder.AddAttribute(353, "src", "imgs/Icons/Save.svg");
				__builder.AddAttribute(354, "style", "cursor: pointer;");
				__builder.AddAttribute(355, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConfirmEditUnique1));
				__builder.AddAttribute(356, "b-yd8fvryjit");
				__builder.CloseElement();
				__builder.CloseElement();
				__builder.AddMarkupContent(357, "\r\n\t\t\t\t\t\t");
				__builder.OpenElement(358, "div");
				__builder.AddAttribute(359, "b-yd8fvryjit");
				// The EditForm uses the sheet as its model, and the text area is bound both ways
				// to ArchetypeUniqueBody1, so each change is assigned straight into the in-memory
				// sheet. Nothing is persisted until the save icon runs ConfirmEditUnique1. Leaving
				// through the backdrop runs HideUnique1, which neither saves nor undoes the typed
				// text.
				__builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(360);
				__builder.AddAttribute(361, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(Data.CurrentPlayerSheet));
				__builder.AddAttribute(362, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) =>
				{
					__builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputTextArea>(363);
					__builder2.AddAttribute(364, "style", "width:100%; min-height:400px;");
					__builder2.AddAttribute(365, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Data.CurrentPlayerSheet.ArchetypeUniqueBody1));
					__builder2.AddAttribute(366, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Data.CurrentPlayerSheet.ArchetypeUniqueBody1 = __value, Data.CurrentPlayerSheet.ArchetypeUniqueBody1))));
					__builder2.AddAttribute(367, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => Data.CurrentPlayerSheet.ArchetypeUniqueBody1));
					__builder2.CloseComponent();
				}
				));
				__builder.CloseComponent();
				__builder.CloseElement();
			}	

			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			
			__builder.AddMarkupContent(368, "\r\n\t\r\n\t");
			// Second unique dialog, built like the first but using ArchetypeUniqueTittle2,
			// ArchetypeUniqueBody2 and the Unique2 flags. Its read-view header is start-aligned
			// with extra top spacing rather than spread across the row.
			__builder.OpenElement(369, "div");
			__builder.AddAttribute(370, "class", "FullScreenModal d-flex flex-column justify-content-start h-100 " + (IsShowingUnique2 ? "" : "HideModal"));
			__builder.AddAttribute(371, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HideUnique2));
			__builder.AddAttribute(372, "b-yd8fvryjit");
			__builder.AddMarkupContent(373, "<div class=\"CloseButton\" b-yd8fvryjit></div>\r\n\t\t");
			__builder.OpenElement(374, "div");
			__builder.AddAttribute(375, "class", "ModalBody Darker");
			__builder.AddAttribute(376, "style", "width:90%; background:#1C1E20; padding:0; max-height:100%; margin: auto;");
			Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 377, "onclick", true);
			__builder.AddAttribute(378, "b-yd8fvryjit");
			__builder.OpenElement(379, "div");
			__builder.AddAttribute(380, "class", "d-flex flex-column align-items-center justify-content-start w-100 h-100");
			__builder.AddAttribute(381, "b-yd8fvryjit");
			__builder.OpenElement(382, "div");
			__builder.AddAttribute(383, "class", "flex-grow-1 d-flex flex-column w-100");
			__builder.AddAttribute(384, "b-yd8fvryjit");


			if (!IsEditingUnique2)
			{
				__builder.OpenElement(385, "div");
				__builder.AddAttribute(386, "class", "ps-4 pb-4");
				__builder.AddAttribute(387, "b-yd8fvryjit");
				__builder.OpenElement(388, "div");
				__builder.AddAttribute(389, "class", "pt-3 mt-2 d-flex justify-content-start mb-2");
				__builder.AddAttribute(390, "style", "font-size:16px; font-weight:bold; margin-left:-10px;");
				__builder.AddAttribute(391, "b-yd8fvryjit");
				__builder.AddContent(392, Data.CurrentPlayerSheet.ArchetypeUniqueTittle2);
				__builder.AddMarkupContent(393, "\r\n\t\t\t\t\t\t\t\t");
				__builder.OpenElement(394, "img");
				__builder.AddAttribute(395, "src", "imgs/Icons/Edit.svg");
				__builder.AddAttribute(396, "style", "cursor: pointer;");
				__builder.AddAttribute(397, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, EditUnique2));
				__builder.AddAttribute(398, "b-yd8fvryjit");
				__builder.CloseElement();
				__builder.CloseElement();
				__builder.AddMarkupContent(399, "\r\n\t\t\t\t\t\t\t");
				__builder.OpenElement(400, "div");
				__builder.AddAttribute(401, "b-yd8fvryjit");
				__builder.OpenComponent<PbtASystem.Components.DecodedString>(402);
				__builder.AddAttribute(403, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Data.CurrentPlayerSheet.ArchetypeUniqueBody2));
				__builder.CloseComponent();
				__builder.CloseElement();
				__builder.CloseElement();
			}
			else
			{
				__builder.OpenElement(404, "div");
				__builder.AddAttribute(405, "class", "d-flex justify-content-between align-items-center p-2 ps-3");
				__builder.AddAttribute(406, "style", "font-size:16px; font-weight:bold; margin-left:-10px;");
				__builder.AddAttribute(407, "b-yd8fvryjit");
				__builder.AddContent(408, Data.CurrentPlayerSheet.ArchetypeUniqueTittle2);
				__builder.AddMarkupContent(409, "\r\n\t\t\t\t\t\t\t");
				__builder.OpenElement(410, "img");
				__builder.AddAttribute(411, "src", "imgs/Icons/Save.svg");
				__builder.AddAttribute(412, "style", "cursor: pointer;");
				__builder.AddAttribute(413, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConfirmEditUnique2));
				__builder.AddAttribute(414, "b-yd8fvryjit");
				__builder.CloseElement();
				__builder.CloseElement();
				__builder.AddMarkupContent(415, "\r\n\t\t\t\t\t\t");
				__builder.OpenElement(416, "div");
				__builder.AddAttribute(417, "b-yd8fvryjit");
				// Same binding as the first text area: edits land directly in ArchetypeUniqueBody2
				// and are stored only through ConfirmEditUnique2.
				__builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(418);
				__builder.AddAttribute(419, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(Data.CurrentPlayerSheet));
				__builder.AddAttribute(420, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) =>
				{
					__builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputTextArea>(421);
					__builder2.AddAttribute(422, "style", "width:100%; min-height:400px;");
					__builder2.AddAttribute(423, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Data.CurrentPlayerSheet.ArchetypeUniqueBody2));
					__builder2.AddAttribute(424, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Data.CurrentPlayerSheet.ArchetypeUniqueBody2 = __value, Data.CurrentPlayerSheet.ArchetypeUniqueBody2))));
					__builder2.AddAttribute(425, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => Data.CurrentPlayerSheet.ArchetypeUniqueBody2));
					__builder2.CloseComponent();
				}
				));
				__builder.CloseComponent();
				__builder.CloseElement();
			}

			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();


		}
		else
		{
			// The sheet is not ready. An empty ErrorMessage is taken to mean still loading; any
			// other value shows the loading-problem text.
			if(ErrorMessage=="")
            {
				__builder.AddMarkupContent(426, "<div b-yd8fvryjit>Cargando ficha de jugador ...</div>");
			}
            else
            {
				__builder.AddMarkupContent(427, "<div b-yd8fvryjit>Problemas cargando la ficha de jugador ..</div>");
			}
				

		}
	}




	/// <summary>
	/// Ready means a sheet object exists and its ID, compared as text, differs from the text of
	/// Guid.Empty. A sheet that exists but carries the empty ID still counts as not loaded, and
	/// only the status line is shown.
	/// </summary>
	private bool IsSheetReady
	{
		get
		{
			return Data.CurrentPlayerSheet != null && Data.CurrentPlayerSheet.ID.ToString() != Guid.Empty.ToString();
		}
	}

	private void ShowInitialQuestions()
	{


	}

	/// <summary>
	/// Steps Corruption by one toward the clicked skull instead of jumping to it. A skull above the
	/// current value adds one; any other skull removes one. With Corruption 2, skull 5 gives 3 and
	/// skull 2 gives 1. The rendered skulls pass 1 to 5, so a decrement only happens when
	/// Corruption is at least 1, and an increment only when it is at most 4. Values that start
	/// within 0 to 5 therefore stay there through clicks. The sheet is saved after every click.
	/// </summary>
	private async Task CorruptionClicked(int n)
	{
		if (n > Data.CurrentPlayerSheet.Corruption)
		{
			Data.CurrentPlayerSheet.Corruption += 1;
		}
		else
		{
			Data.CurrentPlayerSheet.Corruption -= 1;
		}

		await Data.StoreCharacterSheet();
	}

	/// <summary>
	/// Same stepping as CorruptionClicked, applied to Damage over the five wound boxes. With Damage
	/// 3, a click on box 5 gives 4 and a click on box 3 gives 2. The same 0 to 5 range argument
	/// holds for values reached by clicks.
	/// </summary>
	private async Task WoundClicked(int n)
	{
		
		if (n > Data.CurrentPlayerSheet.Damage)
		{
			Data.CurrentPlayerSheet.Damage += 1;
		}
		else
		{
			Data.CurrentPlayerSheet.Damage -= 1;
		}

		await Data.StoreCharacterSheet();
	}

	/// <summary>
	/// The show and hide handlers only flip flags. The re-render after the click then adds or
	/// removes HideModal on the matching dialog.
	/// </summary>
	private void ShowArmorEditor()
	{
		IsShowingArmor = true;
	}

	private void HideArmorEditor()
	{
		IsShowingArmor = false;
	}

	private void ShowScarEditor()
	{

		IsShowingScars = true;
	}

	private void HideScarEditor()
	{
		IsShowingScars = false;
	}

	private void ShowCircleAdvances()
	{
		IsShowingAdvances = true;
	}

	private void HideCircleAdvances()
	{
		IsShowingAdvances = false;
	}

	private void ShowCorruptionAdvances()
	{
		IsShowingCorruptionAdvances = true;
	}

	private void HideCorruptionAdvances()
	{
		IsShowingCorruptionAdvances = false;
	}

	private void ShowUnique1()
	{
		IsShowingUnique1 = true;
	}

	/// <summary>
	/// Also leaves editing mode, so reopening the dialog starts in the read view. Text typed in the
	/// area is neither saved nor reverted here.
	/// </summary>
	private void HideUnique1()
	{
		IsShowingUnique1 = false;
		IsEditingUnique1 = false;
	}

	private void ShowUnique2()
	{
		IsShowingUnique2 = true;
	}

	private void HideUnique2()
	{
		IsShowingUnique2 = false;
		IsEditingUnique2 = false;
	}

	private void EditUnique1()
	{
		IsEditingUnique1 = true;
	}

	/// <summary>
	/// Leaves editing mode, awaits the save, then closes the dialog. IsShowingUnique1 is cleared
	/// only after the store call has completed.
	/// </summary>
	private async Task ConfirmEditUnique1()
	{
		IsEditingUnique1 = false;
		await Data.StoreCharacterSheet();
		IsShowingUnique1 = false;
	}

	private void EditUnique2()
	{
		IsEditingUnique2 = true;
	}

	/// <summary>
	/// Same sequence as ConfirmEditUnique1, applied to the second unique text and its flags.
	/// </summary>
	private async Task ConfirmEditUnique2()
	{
		IsEditingUnique2 = false;
		await Data.StoreCharacterSheet();
		IsShowingUnique2 = false;
	}


	/// <summary>
	/// Reads the scar flag for the attribute with GetScar and writes its inverse with SetScar, so
	/// each click reverses the previous state. The save is awaited first; closing the dialog and
	/// showing the info toast follow only once it has finished.
	/// </summary>
	private async Task ToggleScar(USAttributes attribute)
	{
		var scar = Data.CurrentPlayerSheet.GetScar(attribute);
		Data.CurrentPlayerSheet.SetScar(attribute,!scar);
		await Data.StoreCharacterSheet();
		HideScarEditor();
		Toaster.ShowInfo("Se ha marcado la cicatriz, se ha bajado el atributo y se han limpiado las heridas");
	}

	/// <summary>
	/// Raises armor by one and saves straight away.
	/// </summary>
	private async Task ArmorPlus()
	{
		Data.CurrentPlayerSheet.Armor += 1;
		await Data.StoreCharacterSheet();
	}

	/// <summary>
	/// Lowers armor only when it is above zero, so zero stays zero, but saves either way.
	/// </summary>
	private async Task ArmorMinus()
	{
		if (Data.CurrentPlayerSheet.Armor > 0)
		{
			Data.CurrentPlayerSheet.Armor -= 1;
		}
		await Data.StoreCharacterSheet();
	}

	/// <summary>
	/// Flips an advance's IsUsed and mirrors the new value into the bool collection for its kind,
	/// using adv.ID as the index, so ID must be a valid position in that collection. Both the
	/// viewer's Advance object and the sheet's flags change together.
	/// </summary>
	private async Task ToggleAdvance(Advance adv, KindsOfAdvance kind)
	{
		if (kind == KindsOfAdvance.Normal)
		{
			adv.IsUsed = !adv.IsUsed;
			Data.CurrentPlayerSheet.AdvancesNormalBools[adv.ID] = adv.IsUsed;
		}
		else if (kind == KindsOfAdvance.Extra)
		{
			// Counts the true entries among the normal-advance flags at click time. With 4 used
			// normals the extra click is refused with an error toast and the advance stays as it
			// was; with 5 or more it toggles. Unmarking normals later leaves extras that are
			// already marked unchanged.
			var totalUsedNormals = Data.CurrentPlayerSheet.AdvancesNormalBools.Count(x => x == true);
			if (totalUsedNormals < 5) 
			{
				Toaster.ShowError("No puedes marcar un avance extra hasta que hayas hecho al menos 5 avances norales");
			}
			else
			{
				adv.IsUsed = !adv.IsUsed;
				Data.CurrentPlayerSheet.AdvancesExtraBools[adv.ID] = adv.IsUsed;
			}
		}
		else if (kind == KindsOfAdvance.Corruption)
		{
			adv.IsUsed = !adv.IsUsed;
			Data.CurrentPlayerSheet.AdvancesCorruptionBools[adv.ID] = adv.IsUsed;
		}
		

		// Runs for every kind, including a refused extra advance where nothing changed.
		await Data.StoreCharacterSheet();
	}

	/// <summary>
	/// Rolls two six-sided dice. Next(6) returns 0 to 5, so each die is 1 to 6 and the total is 2
	/// to 12. For example, rolls of 3 and 5 give RollValue 8 and Message "3 + 5", tagged with
	/// USMoveIDs.raw2d6.
	/// </summary>
	async Task Roll2d6()
	{
		int a = 1 + rnd.Next(6);
		int b = 1 + rnd.Next(6);
		int total = a + b;


		var msg = new RollMessage
		{
			RollValue = total,
			MoveID = USMoveIDs.raw2d6, 
			Message = $"{a} + {b}"
		};

		// The result is only sent; this handler neither shows it nor stores it on the sheet.
		await Msgs.SendMessage(msg);


	}
}
