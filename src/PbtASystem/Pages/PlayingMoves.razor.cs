/*
 * Code-behind for a Blazor page that lists a character's moves by section and lets the player add
 * or remove archetype and corruption moves on their sheet. SectionSelected is the central step: it
 * rebuilds MovesOnScreen, and for Book also UniqueMovesOnScreen, from the moves service and the
 * current player sheet held in Data. OnParametersSetAsync, Update and ToggleMove all end by
 * calling it. ToggleMove edits the sheet's selected lists, stores the sheet, then refreshes
 * whichever section is showing. The two selector openers fill MovesToChooseFrom with packs and set
 * IsShowingMoveSelector, which CloseMovesSelector clears.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using PbtASystem.Components.CharacterSheet;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static PbtASystem.Services.Moves.USMove;

namespace PbtASystem.Pages
{
    public partial class PlayingMoves
    {

        [Inject]
        private IToastService Toaster { get; set; }
        [Inject]
        private USMovesService? Moves { get; set; }
        [Inject]
        private FirebaseMessaging Messaging { get; set; }
        [Inject]
        private FirebaseAuth Auth { get; set; }
        [Inject]
        private FirebaseData Data { get; set; }
        [Parameter] public EventCallback GoToCampaign { get; set; }
        /// <summary>
        /// Compared by reference in Select and IsThisMoveSelected; the Drama section overwrites it
        /// with its first move.
        /// </summary>
        private USMove? SelectedMovement;
        private List<USMove> MovesOnScreen = new List<USMove>();
        private List<USMove> UniqueMovesOnScreen = new List<USMove>();
        private List<Debt> DebtsToPay = new List<Debt>();
        private List<Debt> DebtsToBePaid = new List<Debt>();
        private USMove? LIO;
        /// <summary>
        /// Remembered so ToggleMove can rebuild the same section after a change.
        /// </summary>
        private Sections CurrentlyShowing = Sections.Basic;
        /// <summary>
        /// Always returns the page to the Basic section, whatever was showing before.
        /// </summary>
        private async Task Update()
        {
            await SectionSelected(Sections.Basic);
        }

        private MovesPack FaeMagic = new MovesPack();
        private MovesPack MageMagic = new MovesPack();

        /// <summary>
        /// Pairs a display title with a list of moves; both fields stay null until assigned.
        /// </summary>
        public class MovesPack
        {
            public string Tittle;
            public List<USMove> Moves;
        }
        /// <summary>
        /// Rebuilt on every selector open; SelectedPack points at its first element, the player's
        /// own archetype.
        /// </summary>
        private List<MovesPack> MovesToChooseFrom = new List<MovesPack>();
        private MovesPack SelectedPack = new MovesPack();
        bool IsSheetReady = false;
        /// <summary>
        /// Runs on every parameter set, so the magic packs are re-filtered from AllMovements each
        /// time and the page resets to Basic.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            MageMagic.Moves = Moves.AllMovements.Where(mov => mov.TypeOfMovement == USMove.MovementTypes.MageMagic).ToList();
            MageMagic.Tittle = "Magia de magos";

            FaeMagic.Moves = Moves.AllMovements.Where(mov => mov.TypeOfMovement == USMove.MovementTypes.FaeMagic).ToList();
            FaeMagic.Tittle = "Magia de Hadas";


            await SectionSelected(Sections.Basic);
            StateHasChanged();
        }
        private enum Sections
        {
            Basic,
            Cricle,
            Book,
            Corruption,
            Debt,
            Drama
        }
        /// <summary>
        /// Both lists are cleared first. Basic, Circle, Debt and Drama then replace MovesOnScreen
        /// with a new filtered list, while Book and Corruption refill it from IDs stored on the
        /// sheet.
        /// </summary>
        private async Task SectionSelected(Sections section)
        {
            CurrentlyShowing = section;
            MovesOnScreen.Clear();
            UniqueMovesOnScreen.Clear();
            if (section == Sections.Basic)
            {
                MovesOnScreen = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.BasicMovements).ToList();
                
                // This move is fetched by ID and the sheet's archetype, and its options list is
                // replaced on every visit, so repeated visits don't pile up duplicate entries.
                USMove lio = Moves.GetMovement<USMoveIDs, AvailableArchetypes>(USMoveIDs.B_LiberarPoder, Data.CurrentPlayerSheet.Archetype);
                lio.PreCondition.Options = new List<string>();
                // A sheet with no LIOs is seeded with the ID of every entry in AllLio for its
                // archetype and stored before the options are built.
                if (Data.CurrentPlayerSheet.LIOs == null || Data.CurrentPlayerSheet.LIOs.Count == 0)
                {
                    Data.CurrentPlayerSheet.LIOs = Moves.AllLio.Where(l => l.Archetype == Data.CurrentPlayerSheet.Archetype).Select(l => l.ID).ToList();
                    await Data.StoreCharacterSheet();
                }
                // Each stored ID is looked up in AllLio; an ID with no match adds an empty string,
                // so the option count always equals the ID count.
                foreach (var hab in Data.CurrentPlayerSheet.LIOs)
                    lio.PreCondition.Options.Add(Moves.AllLio.Find(x => x.ID == hab)?.Text ?? "");

                MovesOnScreen.Add(lio);

                // Flags are cleared first so a move no longer in UpgradedMoves loses a flag set on
                // an earlier pass; IDs in UpgradedMoves that aren't on screen are ignored.
                MovesOnScreen.ForEach(m => m.IsImproved = false);
                foreach (var upgraded in Data.CurrentPlayerSheet.UpgradedMoves)
                {
                    USMove? m = MovesOnScreen.Find(x => x.ID == upgraded);
                    if (m != null)
                    {
                        m.IsImproved = true;
                    }
                }
            }
            else if (section == Sections.Cricle)
            {
                MovesOnScreen = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.FactionMovement).ToList();
            }
            else if (section == Sections.Debt)
            {
                MovesOnScreen = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.DebtMovements).ToList();
                DebtsToPay.Clear();
                // Only debts whose PayingID equals the current character's ID are kept.
                DebtsToPay = Data.AllDebts.Where(x => x.PayingID == Data.CurrentCharacter.ID).ToList();
            }
            else if (section == Sections.Drama)
            {
                MovesOnScreen = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.DramaticMovement && x.Archetipe == Data.CurrentPlayerSheet.Archetype).ToList();
                // Needs at least one dramatic move for the sheet's archetype; the first one starts
                // out selected.
                SelectedMovement = MovesOnScreen[0];
            }
            else if (section == Sections.Book)
            {
                MovesOnScreen.Clear();
                // Moves appear in the order their IDs are stored on the sheet.
                foreach (USMoveIDs ID in Data.CurrentPlayerSheet.SelectedArchetypeMoves)
                {
                    MovesOnScreen.Add(Moves.GetMovement(ID));
                }

                // Unique moves for the archetype are listed separately and don't depend on the
                // sheet's selections.
                var uniquesMoves = Moves.AllMovements.Where(mov => mov.TypeOfMovement == USMove.MovementTypes.UniqueMove && mov.Archetipe == Data.CurrentPlayerSheet.Archetype).Select(x => x.ID);
                foreach (USMoveIDs ID in uniquesMoves)
                {
                    UniqueMovesOnScreen.Add(Moves.GetMovement(ID));
                }
            }
            else if (section == Sections.Corruption)
            {
                MovesOnScreen.Clear();
                // Shows only the corruption moves whose IDs the sheet has selected.
                foreach (USMoveIDs ID in Data.CurrentPlayerSheet.SelectedCorruptionMoves)
                {
                    MovesOnScreen.Add(Moves.GetMovement(ID));
                }
            }
        }
        /// <summary>
        /// Clicking the selected move again deselects it; clicking another move switches to it.
        /// </summary>
        private void Select(USMove mov)
        {
            if (mov == SelectedMovement)
            {
                SelectedMovement = null;
            }
            else
            {
                SelectedMovement = mov;
            }
        }

        private bool IsThisMoveSelected(USMove mov)
        {
            if (SelectedMovement == mov)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Archetype, fae and mage magic moves all toggle in SelectedArchetypeMoves, and corruption
        /// moves toggle in SelectedCorruptionMoves. For example, if ID X is already in the list it
        /// is removed, so two clicks restore the sheet. Moves of any other type change nothing, but
        /// the sheet is still stored and the section is still refreshed.
        /// </summary>
        private async Task ToggleMove(USMove mov)
        {
            var sheet = Data.CurrentPlayerSheet;

            if (mov.TypeOfMovement == USMove.MovementTypes.ArchetipeMovement ||
                mov.TypeOfMovement == USMove.MovementTypes.FaeMagic ||
                mov.TypeOfMovement == USMove.MovementTypes.MageMagic)
            {
                if (sheet.SelectedArchetypeMoves.Contains(mov.ID))
                {
                    sheet.SelectedArchetypeMoves.Remove(mov.ID);
                }
                else
                {
                    sheet.SelectedArchetypeMoves.Add(mov.ID);
                }                
            }
            else if (mov.TypeOfMovement == USMove.MovementTypes.CorruptionMovement)
            {
                if (sheet.SelectedCorruptionMoves.Contains(mov.ID))
                {
                    sheet.SelectedCorruptionMoves.Remove(mov.ID);
                }
                else
                {
                    sheet.SelectedCorruptionMoves.Add(mov.ID);
                }
            }

            // The sheet is persisted first, then the current section is rebuilt so the Book or
            // Corruption list shows the toggle.
            await Data.StoreCharacterSheet(Data.CurrentPlayerSheet);
            await SectionSelected(CurrentlyShowing);
        }

        /// <summary>
        /// The player's own archetype pack goes first and is preselected. The loop skips None, All
        /// and the own archetype, so each real archetype appears exactly once. With three real
        /// archetypes, for instance, the list holds three packs.
        /// </summary>
        private void OpenMovesSelectorForBooks()
        {
            MovesToChooseFrom.Clear();
            MovesPack tmpPack = new MovesPack();
            tmpPack.Tittle = Data.CurrentPlayerSheet.Archetype.ToUI();
            tmpPack.Moves = Moves.AllMovements.Where(x => x.Archetipe == Data.CurrentPlayerSheet.Archetype && x.TypeOfMovement == USMove.MovementTypes.ArchetipeMovement).ToList();
            MovesToChooseFrom.Add(tmpPack);
            SelectedPack = tmpPack;

            foreach (AvailableArchetypes arc in Enum.GetValues<AvailableArchetypes>())
            {
                if (arc != AvailableArchetypes.None && arc != AvailableArchetypes.All)
                {

                    if (arc != Data.CurrentPlayerSheet.Archetype)
                    {
                        MovesToChooseFrom.Add(new MovesPack()
                        {
                            Tittle = arc.ToUI(),
                            Moves = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.ArchetipeMovement && x.Archetipe == arc).ToList()
                        });
                    }
                }
            }

            IsShowingMoveSelector = true;
        }
        /// <summary>
        /// Same layout as the book selector, but each pack holds corruption moves instead of
        /// archetype moves.
        /// </summary>
        private void OpenMovesSelectorForCorruption()
        {
            MovesToChooseFrom.Clear();
            MovesPack tmpPack = new MovesPack();
            tmpPack.Tittle = Data.CurrentPlayerSheet.Archetype.ToUI();
            tmpPack.Moves = Moves.AllMovements.Where(x => x.Archetipe == Data.CurrentPlayerSheet.Archetype && x.TypeOfMovement == USMove.MovementTypes.CorruptionMovement).ToList();
            MovesToChooseFrom.Add(tmpPack);
            SelectedPack = tmpPack;

            foreach (AvailableArchetypes arc in Enum.GetValues<AvailableArchetypes>())
            {
                if (arc != AvailableArchetypes.None && arc != AvailableArchetypes.All)
                {

                    if (arc != Data.CurrentPlayerSheet.Archetype)
                    {
                        MovesToChooseFrom.Add(new MovesPack()
                        {
                            Tittle = arc.ToUI(),
                            Moves = Moves.AllMovements.Where(x => x.TypeOfMovement == USMove.MovementTypes.CorruptionMovement && x.Archetipe == arc).ToList()
                        });
                    }
                }
            }

            IsShowingMoveSelector = true;
        }
        /// <summary>
        /// Set by both selector openers and cleared only by CloseMovesSelector.
        /// </summary>
        private bool IsShowingMoveSelector = false;
        private void CloseMovesSelector()=>IsShowingMoveSelector = false;

        
    }
}
