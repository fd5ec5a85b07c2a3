/*
 * Checks the Movimientos page and the move catalogue. A USMovesService built directly supplies the
 * expected titles. OpenMoves seeds a Vampiro sheet, adds one archetype move, one corruption move
 * and one upgraded basic move, writes the sheet back, and opens the moves tab. The page tests
 * compare what each section shows, and what upgrade toggles and selectors store, with that
 * catalogue. The last test checks catalogue rules for every archetype.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using PbtASystem.PbtASupport;
using PbtASystem.Services.Moves;
using Xunit;
using static PbtASystem.Services.Moves.USMove;

namespace PbtASystem.Tests;

public class MovesTests
{
	static readonly USMovesService Moves = new();

	/// <summary>
	/// None and All are excluded because they are not playable archetypes.
	/// </summary>
	static IEnumerable<AvailableArchetypes> Archetypes => Enum.GetValues<AvailableArchetypes>().Where(a => a != AvailableArchetypes.None && a != AvailableArchetypes.All);

	/// <summary>
	/// Passing All skips the archetype filter, so a single move type across every archetype is
	/// returned.
	/// </summary>
	static IEnumerable<string> Titles(MovementTypes type, AvailableArchetypes archetype = AvailableArchetypes.All) =>
		Moves.AllMovements.Where(x => x.TypeOfMovement == type && (archetype == AvailableArchetypes.All || x.Archetipe == archetype)).Select(x => x.Tittle);

	static (FakeBrowser, PlayerSheet, IRenderedComponent<App>, TestApp) OpenMoves()
	{
		var browser = new FakeBrowser();
		var sheet = browser.Ready();
		sheet.SelectedArchetypeMoves.Add(USMoveIDs.Vamp_Alimentarse);
		sheet.SelectedCorruptionMoves.Add(USMoveIDs.Vamp_Corr_Desangrar);
		sheet.UpgradedMoves.Add(USMoveIDs.B_Investigar);
		sheet.LIOs = new() { 17, 18 };
		// Ready had already stored the sheet, so it is stored again for the app to load the
		// additions.
		browser.Put("sheets", sheet.ID, sheet);
		var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Movimientos");
		return (browser, sheet, page, app);
	}

	[Fact]
	public void EverySectionListsItsMoves()
	{
		var (browser, sheet, page, app) = OpenMoves();
		using (app)
		{
			Assert.All(Titles(MovementTypes.BasicMovements), t => Assert.Contains(t, page.Markup));
			page.Click("Liberar poder", "div.fw-bold");
			Assert.Contains("Hipnotiza a alguien que te mire a los ojos.", page.Markup);
			// Only the seeded upgrade of B_Investigar shows a star before Liberar poder is marked,
			// and marking it adds a second star.
			Assert.Single(page.FindAll(".bi-star-fill"));
			page.Click("Marcar como mejorado", "button");
			Assert.Equal(2, page.FindAll(".bi-star-fill").Count);
			Assert.Contains(USMoveIDs.B_LiberarPoder, browser.Get<PlayerSheet>("sheets", sheet.ID).UpgradedMoves);
			page.Click("Quitar mejora", "button");
			Assert.Single(page.FindAll(".bi-star-fill"));
			Assert.DoesNotContain(USMoveIDs.B_LiberarPoder, browser.Get<PlayerSheet>("sheets", sheet.ID).UpgradedMoves);

			page.Click("Círculo");
			Assert.All(Titles(MovementTypes.FactionMovement), t => Assert.Contains(t, page.Markup));
			page.Click("Libro");
			Assert.Contains("Alimentarse", page.Markup);
			Assert.All(Titles(MovementTypes.UniqueMove, AvailableArchetypes.Vamp), t => Assert.Contains(t, page.Markup));
			page.Click("Corrup");
			Assert.Contains("Desangrar", page.Markup);
			page.Click("Deuda");
			Assert.All(Titles(MovementTypes.DebtMovements), t => Assert.Contains(t, page.Markup));
			Assert.Contains($"2 a {FakeBrowser.Other.Name}", page.Markup);
			page.Click("Drama");
			Assert.Contains(Titles(MovementTypes.DramaticMovement, AvailableArchetypes.Vamp).Single(), page.Markup);

			// another player's sheet, with no improved move, shows no star of Lucía's
			page.Click("Cuenta");
			page.Click("Change player");
			page.Click(FakeBrowser.Other.Name, "button");
			page.Type("select", nameof(AvailableArchetypes.Vamp));
			// Switching player leads to creating a new Vampiro sheet for the other character. The
			// test waits for the account summary before opening its moves.
			page.Click($"Crear Ficha de personaje para {FakeBrowser.Other.Name} ({AvailableArchetypes.Vamp.ToUI()})", "button");
			page.WaitForAssertion(() => Assert.Contains($"Personaje: {FakeBrowser.Other.Name}", page.Find("div.p-4").Text()));
			page.Click("Movimientos");
			page.WaitForAssertion(() => Assert.Empty(page.FindAll(".bi-star-fill")));
			page.Click("Investigar", "div.fw-bold");
			// On that sheet Investigar is not upgraded, so it offers to mark it.
			Assert.Contains("Marcar como mejorado", page.Markup);
		}
	}

	[Theory]
	[InlineData("Libro", "Cambiar movimientos de Libreto", USMoveIDs.Vamp_MiradaHipnotica, "Mirada hipnótica")]
	[InlineData("Corrup", "Cambiar movimientos de corrupción", USMoveIDs.Vamp_Corr_VinculoDeSangre, "Vínculo de sangre")]
	public void SelectorAddsAndRemovesMoves(string section, string button, USMoveIDs id, string title)
	{
		var (browser, sheet, page, app) = OpenMoves();
		using (app)
		{
			page.Click(section);
			page.Click(button, "button");
			// The selector offers every playable archetype plus both magic lists.
			Assert.All(Archetypes, a => Assert.Contains(a.ToUI(), page.Find("#accordionFlushExample").TextContent));
			Assert.Contains("Magia de magos", page.Markup);
			Assert.Contains("Magia de Hadas", page.Markup);

			// The list is searched again on each call, so each toggle presses an element from the
			// current render.
			var toggle = () => page.FindAll("#accordionFlushExample .Darker.p-2").First(m => m.TextContent.Contains(title)).QuerySelector("i.bi").Press();
			toggle();
			var stored = browser.Get<PlayerSheet>("sheets", sheet.ID);
			// Either stored list is accepted, so the same check serves the archetype case and the
			// corruption case.
			Assert.Contains(id, stored.SelectedArchetypeMoves.Concat(stored.SelectedCorruptionMoves));
			Assert.Contains(title, page.Find(".MovesArea").TextContent);
			toggle();
			stored = browser.Get<PlayerSheet>("sheets", sheet.ID);
			Assert.DoesNotContain(id, stored.SelectedArchetypeMoves.Concat(stored.SelectedCorruptionMoves));
			Assert.DoesNotContain(title, page.Find(".MovesArea").TextContent);
		}
	}

	[Fact]
	public void FactionPhaseListsCityMovesAndSelectsOne()
	{
		using var app = new TestApp();
		var page = app.Open("/FactionPhase");
		// All three city-move types have to appear on the faction phase page.
		var cityMoves = Moves.AllMovements.Where(x => x.TypeOfMovement is MovementTypes.CityMoveStatus1 or MovementTypes.CityMoveStatus2 or MovementTypes.FactionPhaseCityMove).ToList();
		page.WaitForAssertion(() => Assert.All(cityMoves, m => Assert.Contains(m.Tittle, page.Markup)));
		page.Click(cityMoves[0].Tittle, "div.fw-bold");
		// Selecting the first city move shows its precondition text.
		Assert.Contains(cityMoves[0].PreCondition.Text, page.Markup);
	}

	[Fact]
	public void EveryArchetypeHasEachPackThePagesIndex()
	{
		Assert.All(Archetypes, archetype =>
		{
			Assert.NotEmpty(Titles(MovementTypes.ArchetipeMovement, archetype));
			Assert.NotEmpty(Titles(MovementTypes.CorruptionMovement, archetype));
			Assert.NotEmpty(Titles(MovementTypes.DramaticMovement, archetype));
			// Liberar poder must resolve for each archetype through GetMovement, even though the
			// last check keeps it out of AllMovements.
			Assert.NotNull(Moves.GetMovement<USMoveIDs, AvailableArchetypes>(USMoveIDs.B_LiberarPoder, archetype));
			Assert.True(Moves.AllLio.Count(l => l.Archetype == archetype) >= 2);
			// Each archetype starts with exactly one initial move and has at least two LIO
			// entries.
			Assert.Single(Moves.GetInitialMovesIDsByArchetype(archetype));
		});
		Assert.NotEmpty(Titles(MovementTypes.MageMagic));
		Assert.NotEmpty(Titles(MovementTypes.FaeMagic));
		Assert.DoesNotContain(Moves.AllMovements, x => x.ID is USMoveIDs.raw2d6 or USMoveIDs.B_LiberarPoder);
	}
}
