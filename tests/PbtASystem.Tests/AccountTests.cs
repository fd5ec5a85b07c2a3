/*
 * Drives the account screens of the rendered App through bUnit. Each test seeds a FakeBrowser,
 * which holds local storage and the stored documents, and builds a TestApp on it. It then clicks
 * through the page by visible text and checks the markup together with what ended up in the
 * browser's documents or local storage. Browser.Ready is called before the app is built, takes
 * optional archetype and mail arguments, and returns the seeded sheet. Several tests build a
 * second TestApp over the same FakeBrowser, so that browser object is the only state carried
 * across a simulated restart.
 */
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using Xunit;

namespace PbtASystem.Tests;

public class AccountTests
{
	/// <summary>
	/// The mode argument is the caption of the button that opens the login form or the
	/// create-account form. Both fields are typed before Save changes submits them.
	/// </summary>
	static void LoginWithPassword(IRenderedComponent<IComponent> page, string mode, string mail, string pass)
	{
		page.Click(mode);
		page.Type("input[type=mail]", mail);
		page.Type("input[type=password]", pass);
		page.Click("Save changes");
	}

	[Fact]
	public void CreateAccountRefusesTakenMailAndSignsInNewOne()
	{
		// Uses the default FakeBrowser, which already holds an account for MasterMail.
		using var app = new TestApp();
		var page = app.Open();
		// Reusing the existing account's mail must make sign-up fail with the error code shown in
		// the page, and must leave nobody connected.
		LoginWithPassword(page, "Create new user password", FakeBrowser.MasterMail, "otra clave");
		page.WaitForAssertion(() => Assert.Contains("auth/email-already-in-use", page.Markup));
		Assert.False(app.Get<FirebaseAuth>().IsUserConnected);

		// A fresh mail succeeds, and the new user is reported as having no linked sheet because no
		// character has been picked yet.
		LoginWithPassword(page, "Create new user password", "nuevo@pbta.local", "clave123");
		page.WaitForAssertion(() => Assert.Contains("no tiene ficha asociada", page.Markup));
		Assert.Equal("nuevo@pbta.local", app.Get<FirebaseAuth>().ConnectedUserName);
	}

	[Fact]
	public void PasswordAndGoogleSignInAndLogout()
	{
		var browser = new FakeBrowser();
		// The chronicle is seeded with an empty mail, so the test starts from the login options
		// rather than from a signed-in user.
		browser.Ready(mail: "");
		using var app = new TestApp(browser);
		var page = app.Open();
		// The wrong password comes first, so the test proves the error is shown and the later good
		// password still works on the same page.
		LoginWithPassword(page, "Login with user password", FakeBrowser.MasterMail, "mala");
		page.WaitForAssertion(() => Assert.Contains("auth/wrong-password", page.Markup));
		LoginWithPassword(page, "Login with user password", FakeBrowser.MasterMail, "secreto");
		// The div.p-4 block is where the account summary, including the connected mail, is
		// rendered.
		page.WaitForAssertion(() => Assert.Contains(FakeBrowser.MasterMail, page.Find("div.p-4").TextContent));

		page.Click("LogOut");
		page.WaitForAssertion(() => Assert.Contains("Login via gmail", page.Markup));
		page.Click("Login via gmail");
		// Google sign-in in the fake yields browser.GoogleAccount, which must then appear as the
		// connected user.
		page.WaitForAssertion(() => Assert.Contains(browser.GoogleAccount, page.Markup));
	}

	[Fact]
	public void ChangePlayerThenForgetDefaultCharacter()
	{
		var browser = new FakeBrowser { SignedIn = "lucia@pbta.local" };
		using var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Change player");
		page.WaitForAssertion(() => Assert.Contains("Elige tu personaje", page.Markup));
		// The picker offers only player characters, so the NPC's name must be absent.
		Assert.DoesNotContain(FakeBrowser.Npc.Name, page.Markup);
		page.Click(FakeBrowser.Player.Name, "button");
		page.WaitForAssertion(() => Assert.Contains($"El personaje {FakeBrowser.Player.Name} no tiene ficha asociada", page.Markup));
		// The chosen ID is kept as JSON text, which is why the expected value is serialized rather
		// than compared with the Guid's plain string.
		Assert.Equal(JsonSerializer.Serialize(FakeBrowser.Player.ID), browser.LocalStorage["DefaultCharacter"]);

		// Ready reseeds the documents. Removing LocalData keeps the second app from starting from
		// the first app's cached copy.
		browser.Ready();
		browser.LocalStorage.Remove("LocalData");
		using var reloaded = new TestApp(browser);
		page = reloaded.Open();
		page.Click("Forget default character");
		page.WaitForAssertion(() => Assert.Contains("no tiene ficha asociada", page.Markup));
		Assert.False(browser.LocalStorage.ContainsKey("DefaultCharacter"));
		// After forgetting the choice, PlayerCharacter is an entry with an empty name rather than
		// null.
		Assert.Equal("", reloaded.Get<FirebaseData>().PlayerCharacter.Name);
	}

	[Fact]
	public void ChooseArchetypeAndCreateSheet()
	{
		var browser = new FakeBrowser { SignedIn = "lucia@pbta.local" };
		// Presetting DefaultCharacter makes the app start on the sheet-creation prompt for that
		// player.
		browser.LocalStorage["DefaultCharacter"] = JsonSerializer.Serialize(FakeBrowser.Player.ID);
		using var app = new TestApp(browser);
		var page = app.Open();
		page.Type("select", nameof(AvailableArchetypes.Wolf));
		// The button caption joins the character name with the archetype's ToUI label, so it only
		// matches once the select holds Wolf.
		page.Click($"Crear Ficha de personaje para {FakeBrowser.Player.Name} ({AvailableArchetypes.Wolf.ToUI()})", "button");
		page.WaitForAssertion(() => Assert.Contains("Cronica:", page.Markup));

		// The new sheet is reached through the SheetID written on the stored character, which
		// proves both documents were saved.
		var stored = browser.Get<Character>("characters", FakeBrowser.Player.ID);
		var sheet = browser.Get<PlayerSheet>("sheets", stored.SheetID);
		Assert.Equal(AvailableArchetypes.Wolf, sheet.Archetype);
		// The starting archetype moves must equal the catalogue's initial set for Wolf.
		Assert.Equal(app.Get<USMovesService>().GetInitialMovesIDsByArchetype(AvailableArchetypes.Wolf), sheet.SelectedArchetypeMoves);
		Assert.NotEmpty(sheet.LIOs);
		page.Click("Ficha");
		page.WaitForAssertion(() => Assert.Contains("CORRUPCIÓN", page.Markup));
	}

	[Fact]
	public void ForceUpdateAndReloads()
	{
		var browser = new FakeBrowser();
		var sheet = browser.Ready();
		// The sheet document is kept aside and then removed, so the first load finds no sheet and
		// the reload buttons can be tested against both a missing and a restored document.
		var sheetDocument = browser.Documents["sheets"][sheet.ID.ToString()];
		browser.Documents["sheets"].Clear();
		using var app = new TestApp(browser);
		var page = app.Open();
		page.WaitForAssertion(() => Assert.Contains("Re-cargar ficha de PJ", page.Markup));
		page.Click("Re-cargar ficha de PJ");
		// This is checked right after the click without waiting: reloading while the document is
		// still missing again reports no sheet.
		Assert.Contains("no tiene ficha asociada", page.Markup);
		browser.Documents["sheets"][sheet.ID.ToString()] = sheetDocument;
		page.Click("Re-cargar ficha de PJ");
		page.WaitForAssertion(() => Assert.Contains("Force Update", page.Markup));

		// The NPC is renamed only in the fake store. The app's copy changes only after Force
		// Update refetches.
		browser.Put("characters", FakeBrowser.Npc.ID, new Character { ID = FakeBrowser.Npc.ID, Name = "El Tuerto Nuevo", IsNPC = true });
		page.Click("Force Update");
		Assert.Equal("El Tuerto Nuevo", app.Get<FirebaseData>().GetCharacterByID(FakeBrowser.Npc.ID).Name);

		browser.Documents["sheets"].Clear();
		using var other = new TestApp(browser);
		page = other.Open();
		browser.Documents["sheets"][sheet.ID.ToString()] = sheetDocument;
		page.Click("Re-cargar todo");
		page.WaitForAssertion(() => Assert.Contains("Force Update", page.Markup));
	}

	[Theory]
	[InlineData(FakeBrowser.MasterMail, true)]
	[InlineData("lucia@pbta.local", false)]
	public void OnlyTheChroniclesMasterIsMaster(string mail, bool isMaster)
	{
		var browser = new FakeBrowser();
		browser.Ready(mail: mail);
		using var app = new TestApp(browser);
		var page = app.Open();
		page.Click("I'm the master");
		page.WaitForAssertion(() => Assert.Equal(isMaster, page.FindAll("a[href=Master]").Count == 1));
		Assert.Equal(isMaster, app.Get<FirebaseAuth>().IsMaster);
		Assert.Equal(!isMaster, page.Markup.Contains("No, you are not"));
		page.Click("LogOut");
		page.WaitForAssertion(() => Assert.Empty(page.FindAll("a[href=Master]")));
	}

	[Fact]
	public async Task WhatIsStoredIsThereAfterReload()
	{
		var browser = new FakeBrowser();
		var sheet = browser.Ready();
		// The first app is disposed at the end of this block before the second is built, so every
		// value checked later must have gone through the fake store.
		using (var app = new TestApp(browser))
		{
			app.Open();
			var data = app.Get<FirebaseData>();
			var clock = new Clock { Title = "La tormenta" };
			data.Chronicle.Clocks.Add(clock);
			await data.StoreChronicle();
			await data.StoreCharacter(new Character { Name = "Nueva" });
			await data.StoreFaction(new Faction { Name = "El Consejo", Circle = Circles.Poder });
			await data.StoreDebt(new Debt { PayingID = FakeBrowser.Other.ID, ReceivingID = FakeBrowser.Player.ID, Amount = 3 });
			// Armor is changed on the in-memory sheet and persisted only by the
			// StoreCharacterSheet call that follows.
			data.CurrentPlayerSheet.Armor = 2;
			await data.StoreCharacterSheet();
			await data.StoreImageBase64("data:image/png;base64,AAAA", FakeBrowser.Player.ID);
		}
		using var reloaded = new TestApp(browser);
		reloaded.Open();
		var loaded = reloaded.Get<FirebaseData>();
		// App is rendered again just to have a component to wait on. The later checks are only
		// valid once the reloaded sheet is ready.
		reloaded.Render<App>().WaitForAssertion(() => Assert.True(loaded.IsCharacterSheetReady));
		Assert.Equal("La tormenta", Assert.Single(loaded.Chronicle.Clocks).Title);
		Assert.Contains(loaded.AllCharacters, x => x.Name == "Nueva");
		Assert.Contains(loaded.AllFactions, x => x.Name == "El Consejo");
		Assert.Contains(loaded.AllDebts, x => x.Amount == 3);
		Assert.Equal(2, loaded.CurrentPlayerSheet.Armor);
		Assert.Equal("data:image/png;base64,AAAA", await loaded.getImageBase64Async());
	}

	[Fact]
	public void LaterStartUsesTheLocalCopyAndTellsItsAge()
	{
		var browser = new FakeBrowser();
		using (var app = new TestApp(browser))
		{
			// The first run only has to last until the app has written its local copy.
			app.Open().WaitForAssertion(() => Assert.True(browser.LocalStorage.ContainsKey("LocalData")));
		}
		var local = JsonDocument.Parse(browser.LocalStorage["LocalData"]).RootElement;
		// The Time property is found case-insensitively, and its raw JSON text, quotes included,
		// is replaced with a serialized timestamp three days old.
		var time = local.EnumerateObject().First(p => p.Name.Equals("Time", StringComparison.OrdinalIgnoreCase));
		browser.LocalStorage["LocalData"] = browser.LocalStorage["LocalData"].Replace(time.Value.GetRawText(), JsonSerializer.Serialize(DateTime.UtcNow.AddDays(-3)));
		// With the characters removed from the store, the three characters counted afterwards can
		// only have come from the local copy.
		browser.Documents["characters"].Clear();

		using var reloaded = new TestApp(browser);
		var page = reloaded.Open();
		page.WaitForAssertion(() => Assert.Contains("Personajes cargados: 3", page.Markup));
		Assert.Contains("Antiguedad de los datos locales: 3? dias", page.Markup);
	}
}
