/*
 * Renders a page that shows either a character sheet or a faction next to a selector list, reading
 * and writing the selection held by the injected FirebaseData service. The selection lives in
 * Data.CurrentCharacter and Data.CurrentFaction. CharacterSelected, FactionSelected and UnSelect
 * each clear the other field, and the render tree checks the character first. When a character is
 * chosen, its faction name and portrait string are cached in fields before the markup reads them.
 * This happens either in OnParametersSetAsync or in the selection handler. Debt lists are queried
 * from Data.AllDebts on every render, and on first render the component asks Data to load, checks
 * the messaging connection and flags the master user.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PbtASystem.Components;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace PbtASystem.Pages
{
    /// <summary>
    /// Builds all of its markup in code in BuildRenderTree, so every element, attribute and child
    /// component is placed through RenderTreeBuilder calls rather than a markup template.
    /// </summary>
    public class CharacterViewer : ComponentBase
    {
        #region Injection
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private ConfirmationModalService Confirm { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private FirebaseMessaging Msgs { get; set; }
        [Inject] private FirebaseAuth Auth { get; set; }
    	/// <summary>
    	/// Holds the selection, the chronicle and the debt list that every method here except Edit
    	/// reads or changes.
    	/// </summary>
    	[Inject] private FirebaseData Data { get; set; }
        [Inject] IToastService Toaster { get; set; }
        #endregion

        #region Vars
        /// <summary>
        /// Holds the string returned by Data.getImageBase64Async and is written unchanged into the
        /// portrait's img src. It starts empty and keeps its last value when the selection is
        /// cleared, because no handler resets it.
        /// </summary>
        private string Image64 = "";
        /// <summary>
        /// Faction name shown under the portrait and in the small-screen details. It is computed
        /// from the current character's FactionID, or set to "autonomo" when no faction name is
        /// found.
        /// </summary>
        private string CharFactionString = "";

        /// <summary>
        /// These two flags swap a viewer for its editor. Only the editors' Exit callbacks set them
        /// back to false, so a flag left on stays on across selection changes.
        /// </summary>
        private bool IsEditingFaction = false;
        private bool IsEditingCharacter = false;
        #endregion

        /// <summary>
        /// Attribute added to every element. The markup strings below repeat the same text
        /// literally, so changing this constant alone would leave those fragments carrying the old
        /// attribute.
        /// </summary>
        private const string Scope = "b-wk3vcocfr2";

        /// <summary>
        /// Inline CSS filter chain applied to the portrait frame of a dead character. It
        /// desaturates the image and then tints it through sepia, a hue rotation and saturation.
        /// </summary>
        private const string DeadFilter = "filter: contrast(0.5) brightness(1.5) grayscale(1) sepia(1) hue-rotate(311deg) brightness(0.5) saturate(2.5);";

        /// <summary>
        /// Each sequence number marks one fixed call site, and the diffing of renders relies on
        /// that. A number must stay attached to its call and not be reused by another call, or
        /// updates may patch the wrong element.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // These three outer wrappers are opened in every render and closed by the last three
            // CloseElement calls of the method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column w-100");
            builder.AddAttribute(2, Scope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "PbtASystemContainer container-fluid");
            builder.AddAttribute(5, Scope);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.AddAttribute(8, Scope);

            // With nothing selected, the selector fills the row on its own. Once a character or
            // faction is chosen, the selector moves into the sidebar of the else branch.
            if (Data.CurrentCharacter == null && Data.CurrentFaction == null)
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "p-0");
                builder.AddAttribute(11, Scope);
                builder.OpenComponent<CharacterFactionSelector>(12);
                // The selector uses different sequence numbers in the two branches. Moving between
                // them therefore creates a new selector component instead of updating the existing
                // one.
                builder.AddAttribute(13, "CharacterSelected", EventCallback.Factory.Create<Character>(this, CharacterSelected));
                builder.AddAttribute(14, "FactionSelected", EventCallback.Factory.Create<Faction>(this, FactionSelected));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(15, "div");
                // The sidebar is hidden below the md breakpoint. On narrow screens only the detail
                // view shows, and the back buttons return to the full-width selector.
                builder.AddAttribute(16, "class", "d-none d-md-block col-4 col-xl-3 p-0");
                builder.AddAttribute(17, Scope);
                builder.OpenComponent<CharacterFactionSelector>(18);
                builder.AddAttribute(19, "CharacterSelected", EventCallback.Factory.Create<Character>(this, CharacterSelected));
                builder.AddAttribute(20, "FactionSelected", EventCallback.Factory.Create<Faction>(this, FactionSelected));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The character is checked before the faction, so if both were set the character sheet
            // would win and the faction view would not render.
            if (Data.CurrentCharacter != null)
            {
                // While editing, CharacterEditor replaces the whole sheet, debts included.
                if (IsEditingCharacter)
                {
                    builder.OpenComponent<CharacterEditor>(21);
                    // Exit only clears the flag. The EventCallback made with this as receiver
                    // re-renders the component afterwards, which brings the sheet back.
                    builder.AddAttribute(22, "Exit", EventCallback.Factory.Create(this, (object _) => IsEditingCharacter = false));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(23, "div");
                    builder.AddAttribute(24, "class", "flex-grow-1 col");
                    builder.AddAttribute(25, Scope);
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "d-flex flex-column");
                    builder.AddAttribute(28, Scope);
                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", "container-fluid");
                    builder.AddAttribute(31, Scope);
                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "row");
                    builder.AddAttribute(34, Scope);

                    // Portrait and main details
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "class", "col-12 col-sm-6 col-xl-4  col-xxl-3 d-flex flex-column");
                    builder.AddAttribute(37, "style", "padding:0");
                    builder.AddAttribute(38, Scope);
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "ImageCanvas mt-4");
                    // An empty style string is used for living characters, so the filter is
                    // removed again if IsDead changes back.
                    builder.AddAttribute(41, "style", Data.CurrentCharacter.IsDead ? DeadFilter : "");
                    builder.AddAttribute(42, Scope);
                    builder.OpenElement(43, "img");
                    // Image64 is filled only by OnParametersSetAsync and CharacterSelected, so it
                    // is empty until one of them has run for a character.
                    builder.AddAttribute(44, "src", Image64);
                    builder.AddAttribute(45, Scope);
                    builder.CloseElement();
                    builder.AddMarkupContent(46, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(47, "div");
                    builder.AddAttribute(48, "class", "UpperButtons d-flex w-100 justify-content-between flex-row-reverse");
                    builder.AddAttribute(49, Scope);
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "d-flex gap-2");
                    builder.AddAttribute(52, Scope);
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "ImageButton");
                    // Edit only sets a flag. The component re-renders after the callback
                    // completes, and that render switches to CharacterEditor.
                    builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
                    builder.AddAttribute(56, Scope);
                    builder.AddMarkupContent(57, "<i class=\"bi bi-pencil Edit\" b-wk3vcocfr2></i>");
                    builder.CloseElement();
                    // The delete button uses sequence numbers 256–260, above every other number in
                    // this method, so they collide with no other call site.
                    builder.OpenElement(256, "div");
                    builder.AddAttribute(257, "class", "ImageButton");
                    // Delete asks for confirmation before removing the character.
                    builder.AddAttribute(258, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                    builder.AddAttribute(259, Scope);
                    builder.AddMarkupContent(260, "<i class=\"bi bi-trash\" b-wk3vcocfr2></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(58, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(59, "div");
                    builder.AddAttribute(60, "class", "d-block d-md-none");
                    builder.AddAttribute(61, Scope);
                    builder.OpenElement(62, "div");
                    builder.AddAttribute(63, "class", "ImageButton");
                    // This back button is visible only below md, where the sidebar selector is
                    // hidden. UnSelect clears both selections, so the next render shows the
                    // full-width selector.
                    builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UnSelect));
                    builder.AddAttribute(65, Scope);
                    builder.AddMarkupContent(66, "<i class=\"bi bi-arrow-left BackButton\" b-wk3vcocfr2></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(67, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(68, "div");
                    builder.AddAttribute(69, "class", "NameDiv");
                    builder.AddAttribute(70, Scope);
                    builder.AddContent(71, Data.CurrentCharacter.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(72, "\r\n\r\n\t\t\t\t\t\t\t\t\t");
                    // The details column beside the portrait is hidden below sm. The same fields
                    // are rendered again at the end of the debts column for small screens.
                    builder.OpenElement(73, "div");
                    builder.AddAttribute(74, "class", "d-flex flex-column gap-2 d-none d-sm-block");
                    builder.AddAttribute(75, Scope);
                    builder.OpenElement(76, "div");
                    builder.AddAttribute(77, "class", "CharacterEntryLine");
                    builder.AddAttribute(78, Scope);
                    // CharFactionString is the cached faction name, so it reflects the last
                    // refresh, not a lookup during this render.
                    builder.AddContent(79, CharFactionString);
                    builder.CloseElement();
                    builder.AddMarkupContent(80, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(81, "div");
                    builder.AddAttribute(82, "class", "CharacterEntryLine");
                    builder.AddAttribute(83, Scope);
                    builder.AddContent(84, Data.CurrentCharacter.Tick);
                    builder.CloseElement();
                    builder.AddMarkupContent(85, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(86, "div");
                    builder.AddAttribute(87, "class", "d-flex flex-column gap-4 mt-4");
                    builder.AddAttribute(88, Scope);
                    builder.OpenElement(89, "div");
                    builder.AddAttribute(90, "class", "CharacterEntryBox");
                    builder.AddAttribute(91, Scope);
                    builder.AddMarkupContent(92, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Detalles</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(93, "div");
                    builder.AddAttribute(94, "class", "CharacterEntryBody");
                    builder.AddAttribute(95, Scope);
                    builder.AddContent(96, Data.CurrentCharacter.Details);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(97, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(98, "div");
                    builder.AddAttribute(99, "class", "CharacterEntryBox");
                    builder.AddAttribute(100, Scope);
                    builder.AddMarkupContent(101, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Objetivo final</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(102, "div");
                    builder.AddAttribute(103, "class", "CharacterEntryBody");
                    builder.AddAttribute(104, Scope);
                    builder.AddContent(105, Data.CurrentCharacter.FinalGoal);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(106, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(107, "div");
                    builder.AddAttribute(108, "class", "CharacterEntryBox");
                    builder.AddAttribute(109, Scope);
                    builder.AddMarkupContent(110, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Actualmente...</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", "CharacterEntryBody");
                    builder.AddAttribute(113, Scope);
                    builder.AddContent(114, Data.CurrentCharacter.CurrentGoal);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(115, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(116, "div");
                    builder.AddAttribute(117, "class", "MasterSeeds");
                    builder.AddAttribute(118, Scope);
                    builder.AddMarkupContent(119, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Master seeds</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(120, "div");
                    builder.AddAttribute(121, "class", "CharacterEntryBody");
                    builder.AddAttribute(122, Scope);
                    builder.AddContent(123, Data.CurrentCharacter.MasterSeeds);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(124, "\r\n\t\t\t\t\t\t\t\t");

                    // Debts
                    builder.OpenElement(125, "div");
                    builder.AddAttribute(126, "class", "col col-sm-6 col-xl-8 col-xxl-9 mt-4");
                    builder.AddAttribute(127, Scope);
                    builder.OpenElement(128, "div");
                    builder.AddAttribute(129, "class", "d-flex gap-2");
                    builder.AddAttribute(130, Scope);
                    builder.AddMarkupContent(131, "<div b-wk3vcocfr2>Deudas a pagar</div>\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(132, "i");
                    builder.AddAttribute(133, "class", "bi bi-plus-square AddDebtButton");
                    // The lambda fixes the mode, so this button creates a debt with the current
                    // character as payer.
                    builder.AddAttribute(134, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddNewDeb(DebtViewer.PayingMode.ToPay)));
                    builder.AddAttribute(135, Scope);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(136, "\r\n\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(137, "div");
                    // Only one of this pair of containers is visible at a time. d-sm-none shows it
                    // below sm and the next container's d-none d-sm-flex shows that one from sm
                    // up, and both hold DebtViewer components for the same debts.
                    builder.AddAttribute(138, "class", "DebtsColmnsPhone d-flex d-sm-none p-2 d-flex flex-column gap-1");
                    builder.AddAttribute(139, Scope);
                    // The query runs again on every render. For example, with CurrentCharacter.ID
                    // 7, a debt with PayingID 7 appears here, and one with ReceivingID 7 appears
                    // in the lists below. A debt with both IDs equal to 7 would appear in both.
                    foreach (Debt debt in Data.AllDebts.Where(x => x.PayingID == Data.CurrentCharacter.ID))
                    {
                        builder.OpenComponent<DebtViewer>(140);
                        builder.AddAttribute(141, "Debt", debt);
                        // ForceUpdateUI lets a DebtViewer ask this page to re-render, which
                        // re-runs these queries after a debt changes.
                        builder.AddAttribute(142, "ForceUpdateUI", EventCallback.Factory.Create(this, StateHasChanged));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(143, "\r\n\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(144, "div");
                    builder.AddAttribute(145, "class", "DebtsColmns d-none d-sm-flex p-2 d-flex flex-column gap-1");
                    builder.AddAttribute(146, Scope);
                    // This second copy must use the same filter as the phone list, or the two
                    // screen sizes would show different debts.
                    foreach (Debt debt in Data.AllDebts.Where(x => x.PayingID == Data.CurrentCharacter.ID))
                    {
                        builder.OpenComponent<DebtViewer>(147);
                        builder.AddAttribute(148, "Debt", debt);
                        builder.AddAttribute(149, "ForceUpdateUI", EventCallback.Factory.Create(this, StateHasChanged));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(150, "\r\n\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(151, "div");
                    builder.AddAttribute(152, "class", "d-flex gap-2 pt-3");
                    builder.AddAttribute(153, Scope);
                    builder.AddMarkupContent(154, "<div b-wk3vcocfr2>Deudas a cobrar</div>\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(155, "i");
                    builder.AddAttribute(156, "class", "bi bi-plus-square AddDebtButton");
                    // ToBePaid makes the new debt name the current character as receiver.
                    builder.AddAttribute(157, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddNewDeb(DebtViewer.PayingMode.ToBePaid)));
                    builder.AddAttribute(158, Scope);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(159, "\r\n\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(160, "div");
                    builder.AddAttribute(161, "class", "DebtsColmnsPhone d-block d-sm-none p-2 d-flex flex-column gap-1");
                    builder.AddAttribute(162, Scope);
                    // Receiving lists select debts by ReceivingID and pass Mode explicitly. The
                    // paying lists above omit Mode, so those viewers keep DebtViewer's own
                    // default.
                    foreach (Debt debt in Data.AllDebts.Where(x => x.ReceivingID == Data.CurrentCharacter.ID))
                    {
                        builder.OpenComponent<DebtViewer>(163);
                        builder.AddAttribute(164, "Debt", debt);
                        builder.AddAttribute(165, "Mode", DebtViewer.PayingMode.ToBePaid);
                        builder.AddAttribute(166, "ForceUpdateUI", EventCallback.Factory.Create(this, StateHasChanged));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(167, "\r\n\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(168, "div");
                    builder.AddAttribute(169, "class", "DebtsColmns d-none d-sm-block  p-2 d-flex flex-column gap-1");
                    builder.AddAttribute(170, Scope);
                    foreach (Debt debt in Data.AllDebts.Where(x => x.ReceivingID == Data.CurrentCharacter.ID))
                    {
                        builder.OpenComponent<DebtViewer>(171);
                        builder.AddAttribute(172, "Debt", debt);
                        builder.AddAttribute(173, "Mode", DebtViewer.PayingMode.ToBePaid);
                        builder.AddAttribute(174, "ForceUpdateUI", EventCallback.Factory.Create(this, StateHasChanged));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(175, "\r\n\t\t\t\t\t\t\t\t\t");

                    // Details for small screens
                    builder.OpenElement(176, "div");
                    builder.AddAttribute(177, "class", "d-flex flex-column gap-2 d-block d-sm-none");
                    builder.AddAttribute(178, Scope);
                    builder.OpenElement(179, "div");
                    builder.AddAttribute(180, "class", "CharacterEntryLine");
                    builder.AddAttribute(181, Scope);
                    builder.AddContent(182, Data.CurrentCharacter.Name);
                    builder.AddContent(183, " (");
                    builder.AddContent(184, Data.CurrentCharacter.Kind);
                    builder.AddContent(185, ")");
                    builder.CloseElement();
                    builder.AddMarkupContent(186, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(187, "div");
                    builder.AddAttribute(188, "class", "CharacterEntryLine");
                    builder.AddAttribute(189, Scope);
                    builder.AddContent(190, CharFactionString);
                    builder.CloseElement();
                    builder.AddMarkupContent(191, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(192, "div");
                    builder.AddAttribute(193, "class", "CharacterEntryLine");
                    builder.AddAttribute(194, Scope);
                    builder.AddContent(195, Data.CurrentCharacter.Tick);
                    builder.CloseElement();
                    builder.AddMarkupContent(196, "\r\n\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(197, "div");
                    builder.AddAttribute(198, "class", "d-flex flex-column gap-4 mt-4");
                    builder.AddAttribute(199, Scope);
                    builder.OpenElement(200, "div");
                    builder.AddAttribute(201, "class", "CharacterEntryBox");
                    builder.AddAttribute(202, Scope);
                    builder.AddMarkupContent(203, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Detalles</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(204, "div");
                    builder.AddAttribute(205, "class", "CharacterEntryBody");
                    builder.AddAttribute(206, Scope);
                    builder.AddContent(207, Data.CurrentCharacter.Details);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(208, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(209, "div");
                    builder.AddAttribute(210, "class", "CharacterEntryBox");
                    builder.AddAttribute(211, Scope);
                    builder.AddMarkupContent(212, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Objetivo final</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(213, "div");
                    builder.AddAttribute(214, "class", "CharacterEntryBody");
                    builder.AddAttribute(215, Scope);
                    builder.AddContent(216, Data.CurrentCharacter.FinalGoal);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(217, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(218, "div");
                    builder.AddAttribute(219, "class", "CharacterEntryBox");
                    builder.AddAttribute(220, Scope);
                    builder.AddMarkupContent(221, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Actualmente...</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(222, "div");
                    builder.AddAttribute(223, "class", "CharacterEntryBody");
                    builder.AddAttribute(224, Scope);
                    builder.AddContent(225, Data.CurrentCharacter.CurrentGoal);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(226, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(227, "div");
                    builder.AddAttribute(228, "class", "MasterSeeds");
                    builder.AddAttribute(229, Scope);
                    builder.AddMarkupContent(230, "<div class=\"CharacterEntryHeader\" b-wk3vcocfr2>Master seeds</div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                    builder.OpenElement(231, "div");
                    builder.AddAttribute(232, "class", "CharacterEntryBody");
                    builder.AddAttribute(233, Scope);
                    builder.AddContent(234, Data.CurrentCharacter.MasterSeeds);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    // These six calls close, in order, the small-screen details, the debts column,
                    // the row, the container, the flex column and the outer col opened when this
                    // branch began.
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else if (Data.CurrentFaction != null)
            {
                // The faction view uses the same five nested wrappers as the character sheet, and
                // all five are closed together after the viewer or editor.
                builder.OpenElement(235, "div");
                builder.AddAttribute(236, "class", "flex-grow-1 col");
                builder.AddAttribute(237, Scope);
                builder.OpenElement(238, "div");
                builder.AddAttribute(239, "class", "d-flex flex-column");
                builder.AddAttribute(240, Scope);
                builder.OpenElement(241, "div");
                builder.AddAttribute(242, "class", "container-fluid");
                builder.AddAttribute(243, Scope);
                builder.OpenElement(244, "div");
                builder.AddAttribute(245, "class", "row");
                builder.AddAttribute(246, Scope);
                builder.OpenElement(247, "div");
                builder.AddAttribute(248, "class", "col-12 col-sm-6 col-xl-4  col-xxl-3 d-flex flex-column");
                builder.AddAttribute(249, "style", "padding:0");
                builder.AddAttribute(250, Scope);
                // IsEditingFaction picks FactionEditor over FactionViewer in the same column; the
                // editor's Exit clears the flag again.
                if (IsEditingFaction)
                {
                    builder.OpenComponent<FactionEditor>(251);
                    builder.AddAttribute(252, "Exit", EventCallback.Factory.Create(this, (object _) => IsEditingFaction = false));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<FactionViewer>(253);
                    // Keying the viewer by the faction object makes a different faction produce a
                    // fresh FactionViewer instance, so state from the previous faction is not
                    // carried over.
                    builder.SetKey(Data.CurrentFaction);
                    // The viewer's UnSelected event reuses UnSelect, and EditRequested only raises
                    // the flag so the next render shows the editor.
                    builder.AddAttribute(254, "UnSelected", EventCallback.Factory.Create(this, UnSelect));
                    builder.AddAttribute(255, "EditRequested", EventCallback.Factory.Create(this, (object _) => IsEditingFaction = true));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // These close the row, container and outer flex column opened at the start of the
            // method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Edit only flips the flag, and the render triggered after the click shows
        /// CharacterEditor.
        /// </summary>
        private void Edit()
        {
            IsEditingCharacter = true;
        }

        /// <summary>
        /// UnSelect clears both selections and then passes null to CharacterSelected. With a null
        /// character, CharacterSelected skips the faction and image lookup and only re-renders.
        /// </summary>
        private async Task UnSelect()
        {
            Data.CurrentCharacter = null;
            Data.CurrentFaction = null;
            await CharacterSelected(null);
        }

        private async Task Delete()
        {

            // The character's name is put into the question and both the title and the confirm
            // button text. A declined dialog leaves everything unchanged.
            if (await Confirm.AskUserForConfirmation($"Deseas borrar a {Data.CurrentCharacter.Name} de la base de datos", $"Borrar a {Data.CurrentCharacter.Name}", $"Borrar a {Data.CurrentCharacter.Name}", "Cancelar"))
            {
                // The selection becomes whatever DeleteCharacter returns. The component re-renders
                // after this click handler completes, showing that value.
                Data.CurrentCharacter = await Data.DeleteCharacter(Data.CurrentCharacter);
            }
        }

        /// <summary>
        /// The load, reconnection and master checks run only after the first render, so the first
        /// paint happens with whatever Data already holds.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // A re-render is requested only when CheckIfNeedToLoad reports true. A false
                // result leaves the current output as it is.
                if(await Data.CheckIfNeedToLoad())
                {
                    StateHasChanged();
                }

                // Checks the messaging connection once per component instance, after the data
                // check.
                await Msgs.CheckIfReConnnectionNeeded();

                // Compares the connected user's name with the chronicle's master ID. Only a match
                // changes Auth.IsMaster, which is set to true here and never to false.
                if (Auth.ConnectedUserName == Data.Chronicle.MasterPlayerID)
                {
                    Auth.IsMaster = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the cached faction name and portrait whenever parameters are set, and this
        /// depends only on the current character in Data.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (Data.CurrentCharacter != null)
            {
                // The null-conditional and coalescing operators give the fallback. A missing
                // faction or a faction with a null name both produce "autonomo", while a faction
                // named "Guild" produces "Guild".
                CharFactionString = Data.GetFaction(Data.CurrentCharacter.FactionID)?.Name ?? "autonomo";
                // The image call takes no character argument and runs only when
                // Data.CurrentCharacter is set.
                Image64 = await Data.getImageBase64Async();
            }

            // Requests a render even when no character is selected.
            StateHasChanged();
        }

        /// <summary>
        /// Creates a placeholder debt tied to the current character on one side only. The other
        /// side's ID keeps the Debt default.
        /// </summary>
        private async Task AddNewDeb(DebtViewer.PayingMode mode)
        {
            Debt deb = new Debt();
            // ToPay makes the character the payer, and any other mode makes them the receiver.
            if (mode == DebtViewer.PayingMode.ToPay)
                deb.PayingID = Data.CurrentCharacter.ID;
            else
                deb.ReceivingID = Data.CurrentCharacter.ID;
            // The debt starts with an amount of 1 and a prompt text as its reason, both meant to
            // be edited in the DebtViewer afterwards.
            deb.Amount = 1;
            deb.Reason = "Escriba aquí el motivo";

            // The debt is handed to Data to store. The re-render after the click re-runs the
            // AllDebts queries.
            await Data.StoreDebt(deb);
        }

        /// <summary>
        /// Selection handler used by the selector components and by UnSelect. It makes the
        /// character the only selection and clears the faction.
        /// </summary>
        async Task CharacterSelected(Character ch)
        {
            Data.CurrentCharacter = ch;
            Data.CurrentFaction = null;

            // For a character, the faction name and portrait are refreshed after CurrentCharacter
            // is assigned. For null, the previous Image64 and CharFactionString are kept but not
            // shown, since the sheet branch no longer renders.
            if (ch != null)
            {
                CharFactionString = Data.GetFaction(Data.CurrentCharacter.FactionID)?.Name ?? "autonomo";
                // The image call takes no character argument and runs only after
                // Data.CurrentCharacter has been assigned.
                Image64 = await Data.getImageBase64Async();
            }
            StateHasChanged();
        }

        /// <summary>
        /// Makes the faction the only selection. The character is cleared so the faction branch of
        /// the render tree is reached.
        /// </summary>
        void FactionSelected(Faction fac)
        {
            Data.CurrentFaction = fac;
            Data.CurrentCharacter = null;

            StateHasChanged();
        }
    }
}
