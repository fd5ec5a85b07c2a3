/*
 * Exercises the Campaña screen and, in MasterTests, the master screen. OpenCampaign seeds a
 * chronicle for a non-master player, stores an image for the other character, opens the app on the
 * campaign tab, and returns the browser, the page and the app. Each caller then owns that TestApp
 * and disposes it in a using block. The tests cover selecting characters and factions, edit panels
 * whose check icon stores and whose x icon discards, debt creation and editing, confirmed
 * deletion, and the jump from the debt moves to the player's card. Most store checks read the fake
 * right after a press, without waiting.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using Xunit;

namespace PbtASystem.Tests;

public class CampaignTests
{
	static (FakeBrowser, IRenderedComponent<App>, TestApp) OpenCampaign(string mail = "lucia@pbta.local")
	{
		var browser = new FakeBrowser();
		browser.Ready(mail: mail);
		// The image is stored under the other character's ID as an object with a Data field.
		// Selecting that character must then render it as an img src.
		browser.Put("images", FakeBrowser.Other.ID, new { Data = "data:image/png;base64,TUFSQ08=" });
		var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Campaña");
		return (browser, page, app);
	}

	[Fact]
	public async Task PickCharacterThenFactionThenBack()
	{
		var (_, page, app) = OpenCampaign();
		using (app)
		{
			// Before any pick, the entry line shows the faction name. For the other character it
			// shows "autonomo" instead.
			Assert.Equal(FakeBrowser.Faction.Name, page.Find(".CharacterEntryLine").TextContent);
			page.Click(FakeBrowser.Other.Name, "div.ms-3");
			page.WaitForAssertion(() => Assert.NotNull(page.Find("img[src='data:image/png;base64,TUFSQ08=']")));
			Assert.Equal(FakeBrowser.Other.Name, page.Find(".NameDiv").TextContent);
			Assert.Equal("autonomo", page.Find(".CharacterEntryLine").TextContent);
			Assert.Contains("Deudas a cobrar", page.Markup);
			// The debt the other character collects is rendered as amount, payer name and reason,
			// in that order.
			Assert.Equal($"{FakeBrowser.Debt.Amount} {FakeBrowser.Player.Name} {FakeBrowser.Debt.Reason}", page.Find(".DebtsColmns.d-sm-block").Text());

			page.Click(FakeBrowser.Faction.Name, "div.fw-bold");
			Assert.Equal(FakeBrowser.Faction.Name, page.Find(".Title").TextContent);
			// Pressing the second empty square marks the first two. For example, index 1 gives
			// StrengthTemp 2 and two crossed squares.
			page.FindAll(".bi-square")[1].Press();
			Assert.Equal(2, app.Get<FirebaseData>().CurrentFaction.StrengthTemp);
			Assert.Equal(2, page.FindAll(".bi-x-square").Count);
			var other = new Faction { Name = "Hijos del Umbral", Circle = Circles.Velo };
			// A faction stored while the page is open must show up in the list. Selecting it shows
			// no crossed squares, so the marks belong to the faction that was selected.
			await app.Get<FirebaseData>().StoreFaction(other);
			page.Click(other.Name, "div.fw-bold");
			Assert.Equal(other.Name, page.Find(".Title").TextContent);
			Assert.Empty(page.FindAll(".bi-x-square"));

			// The back icon clears CurrentFaction to null and removes the faction title.
			page.Find("img[src='imgs/Icons/Back.svg']").Press();
			Assert.Null(app.Get<FirebaseData>().CurrentFaction);
			Assert.Empty(page.FindAll(".Title"));
		}
	}

	[Fact]
	public void EditCharacterSubmitStoresDismissRestores()
	{
		var (browser, page, app) = OpenCampaign();
		using (app)
		{
			page.Find(".bi-pencil").Press();
			page.Find("input").Enter("Lucía la Roja");
			// The first checkbox of the character form is IsDead and the first textarea is
			// Aspecto, as the stored tuple below confirms.
			page.FindAll("input[type=checkbox]")[0].Enter(true);
			page.FindAll("textarea")[0].Enter("Pelo rojo");
			page.Find(".bi-check-square").Press();
			var stored = browser.Get<Character>("characters", FakeBrowser.Player.ID);
			Assert.Equal(("Lucía la Roja", true, "Pelo rojo"), (stored.Name, stored.IsDead, stored.Aspecto));
			page.WaitForAssertion(() => Assert.Equal("Lucía la Roja", page.Find(".NameDiv").TextContent));
			Assert.Contains(page.FindAll("div.ms-3"), d => d.TextContent == "Lucía la Roja");

			page.Find(".bi-pencil").Press();
			page.Find("input").Enter("Otra");
			// The second checkbox is IsNPC. Dismissing with the x icon must leave both the stored
			// name and the flag unchanged and restore the shown name.
			page.FindAll("input[type=checkbox]")[1].Enter(true);
			page.Find(".bi-x-square").Press();
			stored = browser.Get<Character>("characters", FakeBrowser.Player.ID);
			Assert.Equal(("Lucía la Roja", false), (stored.Name, stored.IsNPC));
			page.WaitForAssertion(() => Assert.Equal("Lucía la Roja", page.Find(".NameDiv").TextContent));
		}
	}

	[Fact]
	public void EditFactionCyclesStatusSubmitStoresDismissRestores()
	{
		var (browser, page, app) = OpenCampaign();
		using (app)
		{
			page.Click(FakeBrowser.Faction.Name, "div.fw-bold");
			page.Find("img.EditButton[src='imgs/Icons/Edit.svg']").Press();
			// Each press replaces the status icon with the next one: Equal, Up, Down, Equal. Four
			// presses walk the three-state cycle once plus one step, ending on Creciendo.
			page.Find("img[src='imgs/Icons/EqualCircle.svg']").Press();
			page.Find("img[src='imgs/Icons/UpCircle.svg']").Press();
			page.Find("img[src='imgs/Icons/DownCircle.svg']").Press();
			page.Find("img[src='imgs/Icons/EqualCircle.svg']").Press();
			page.FindAll("input")[0].Enter("Los Cuervos Negros");
			// The only number input in the faction form is Strength.
			page.Find("input[type=number]").Enter("4");
			page.Find(".bi-check-square").Press();
			var stored = browser.Get<Faction>("factions", FakeBrowser.Faction.ID);
			Assert.Equal(("Los Cuervos Negros", 4, FactionStatuses.Creciendo), (stored.Name, stored.Strength, stored.Status));
			page.WaitForAssertion(() => Assert.Equal("Los Cuervos Negros", page.Find(".Title").TextContent));
			Assert.Contains(page.FindAll("div.fw-bold"), d => d.TextContent == "Los Cuervos Negros");

			page.Find("img.EditButton[src='imgs/Icons/Edit.svg']").Press();
			page.FindAll("input")[0].Enter("Nadie");
			// Dismissing discards the typed name in the page, in the fake store and in
			// FirebaseData's cached faction alike.
			page.Find(".bi-x-square").Press();
			Assert.Equal("Los Cuervos Negros", page.Find(".Title").TextContent);
			Assert.Equal("Los Cuervos Negros", browser.Get<Faction>("factions", FakeBrowser.Faction.ID).Name);
			Assert.Equal("Los Cuervos Negros", app.Get<FirebaseData>().GetFaction(FakeBrowser.Faction.ID).Name);
			Assert.DoesNotContain(page.FindAll("div.fw-bold"), d => d.TextContent == "Nadie");
		}
	}

	[Fact]
	public void AddEditAndCancelDebts()
	{
		var (browser, page, app) = OpenCampaign();
		using (app)
		{
			var data = app.Get<FirebaseData>();
			// The first add button creates a debt the player pays, with Guid.Empty as the
			// receiver, shown as "Nadie". It starts with amount 1 and a default reason.
			page.FindAll(".AddDebtButton")[0].Press();
			var toPay = data.AllDebts.Single(d => d.PayingID == FakeBrowser.Player.ID && d.ReceivingID == Guid.Empty);
			page.Click($"1 Nadie {toPay.Reason}", "div.d-flex.gap-2");
			page.Find(".TheOther").Press();
			page.Click(FakeBrowser.Npc.Name, "button");
			page.Find("textarea").Enter("Me salvó la vida");
			// The amount starts at 1 and is pressed down twice, yet it is stored as 0: 1 becomes
			// 0, and the second press keeps it at 0.
			page.Find(".bi-dash-square").Press();
			page.Find(".bi-dash-square").Press();
			page.Find(".bi-check-square").Press();
			var stored = browser.Get<Debt>("debts", toPay.ID);
			Assert.Equal((FakeBrowser.Npc.ID, "Me salvó la vida", 0), (stored.ReceivingID, stored.Reason, stored.Amount));
			Assert.Contains($"0 {FakeBrowser.Npc.Name} Me salvó la vida", page.Find(".DebtsColmns").Text());

			// The second add button creates a debt the player collects, with Guid.Empty as the
			// payer.
			page.FindAll(".AddDebtButton")[1].Press();
			var toCollect = data.AllDebts.Single(d => d.ReceivingID == FakeBrowser.Player.ID && d.PayingID == Guid.Empty);
			page.Click($"1 Nadie {toCollect.Reason}", "div.d-flex.gap-2");
			page.Find(".TheOther").Press();
			page.Click(FakeBrowser.Npc.Name, "button");
			page.Find("textarea").Enter("Otra cosa");
			page.Find(".bi-plus-square.PanelButton").Press();
			page.Find(".bi-x-square").Press();
			stored = browser.Get<Debt>("debts", toCollect.ID);
			// The new debt was already stored with its defaults when it was added. Dismissing
			// after editing leaves that stored copy unchanged, with the default reason and amount
			// 1.
			Assert.Equal(("Escriba aquí el motivo", 1), (stored.Reason, stored.Amount));
			Assert.DoesNotContain("Otra cosa", page.Markup);
			Assert.Contains(page.FindAll(".DebtsColmns"), c => c.Text().Contains($"1 Nadie {toCollect.Reason}"));
		}
	}

	[Fact]
	public void DeleteCharacterOnlyAfterConfirming()
	{
		var (browser, page, app) = OpenCampaign();
		using (app)
		{
			page.Click(FakeBrowser.Other.Name, "div.ms-3");
			// The trash icon's parent holds the handler. The first time, Cancelar must keep the
			// character in the store and on the card.
			page.Find(".bi-trash").ParentElement.Press();
			page.Click("Cancelar", "button");
			Assert.NotNull(browser.Get<Character>("characters", FakeBrowser.Other.ID));
			Assert.Equal(FakeBrowser.Other.Name, page.Find(".NameDiv").TextContent);

			page.Find(".bi-trash").ParentElement.Press();
			// Confirming removes the character from the fake store, from FirebaseData's list and
			// from the page.
			page.Click($"Borrar a {FakeBrowser.Other.Name}", "button");
			page.WaitForAssertion(() => Assert.Null(browser.Get<Character>("characters", FakeBrowser.Other.ID)));
			Assert.DoesNotContain(app.Get<FirebaseData>().AllCharacters, c => c.ID == FakeBrowser.Other.ID);
			page.WaitForAssertion(() => Assert.DoesNotContain(FakeBrowser.Other.Name, page.Markup));
		}
	}

	[Fact]
	public void ManageDebtsOpensTheCampaignOnThePlayer()
	{
		var (_, page, app) = OpenCampaign();
		using (app)
		{
			page.Click(FakeBrowser.Other.Name, "div.ms-3");
			// From the other character's card, the back button is pressed before switching to the
			// Deuda moves of the player's sheet.
			page.Find(".BackButton").ParentElement.Press();
			page.Click("Movimientos");
			page.Click("Deuda");
			Assert.Contains($"{FakeBrowser.Debt.Amount} a {FakeBrowser.Other.Name}", page.Markup);
			// Gestionar deudas must open the campaign on the player's own card.
			page.Click("Gestionar deudas", "button");
			page.WaitForAssertion(() => Assert.Equal(FakeBrowser.Player.Name, page.Find(".NameDiv").TextContent));
		}
	}
}

public class MasterTests
{
	[Fact]
	public void MovesAndPrinciplesCycleTheirUsage()
	{
		using var app = new TestApp();
		var page = app.Open("/Master");
		var move = "Pon en peligro a alguien";
		page.Click(move, "div");
		Assert.Equal(move, page.Find("div.Used1").TextContent);
		page.Click(move, "div");
		Assert.Equal(move, page.Find("div.Used2").TextContent);
		page.Click(move, "div");
		Assert.Contains(page.FindAll("div.Used0"), e => e.TextContent == move);

		var principle = "Hazte admirador de los personajes jugadores";
		page.Click(principle, "div");
		page.Click(principle, "div");
		Assert.Contains(page.FindAll("div.Used0"), e => e.TextContent == principle);
	}

	[Fact]
	public void NewClockIsEditedSavedAndShownOnMaster()
	{
		var browser = new FakeBrowser();
		browser.Ready(mail: FakeBrowser.MasterMail);
		using var app = new TestApp(browser);
		var page = app.Open();
		// The test waits for the sheet to be ready before navigating, so the chronicle the new
		// clock is added to has been loaded.
		page.WaitForAssertion(() => Assert.True(app.Get<FirebaseData>().IsCharacterSheetReady));
		app.Get<NavigationManager>().NavigateTo("/Master");
		page.Click("Añadir reloj", "button");
		// The clock editor renders nine numbered entries.
		page.WaitForElements(".ClockEntry", 9);
		page.Find("input").Enter("La guerra de bandas");
		page.FindAll("textarea")[0].Enter("Rumores en el puerto");
		// Pressing number 2 makes entry 2 active and marks the entries before it with Old.
		page.FindAll(".ClockNumber")[2].Press();
		Assert.Contains("active", page.FindAll(".ClockEntry")[2].ClassName);
		Assert.Contains("Old", page.FindAll(".ClockEntry")[0].ClassName);
		page.Find("img[src='imgs/Icons/Close.svg']").Press();
		// Closing asks for confirmation. Cerrar reloj is what writes the clock into the chronicle
		// document named by Settings["Chronicle"].
		page.Click("Cerrar reloj", "button");

		var chronicle = browser.Get<Chronicle>("chronicles", FakeBrowser.Settings["Chronicle"]);
		var clock = Assert.Single(chronicle.Clocks);
		Assert.Equal(("La guerra de bandas", "Rumores en el puerto", 2), (clock.Title, clock.Event1, clock.Value));
		page.WaitForAssertion(() => Assert.Contains("La guerra de bandas", page.Find(".MasterContainer").TextContent));

		var missing = Guid.NewGuid();
		// An ID the chronicle doesn't hold must produce the not-found message and no clock
		// entries.
		app.Get<NavigationManager>().NavigateTo($"/ClockViewer/{missing}");
		page.WaitForAssertion(() => Assert.Contains($"no continene el reloj con ID {missing}", page.Markup));
		Assert.Empty(page.FindAll(".ClockEntry"));
	}
}
