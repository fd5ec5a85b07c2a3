/*
 * Checks messages between apps through a message broker. OpenConnected seeds a chronicle, builds a
 * TestApp with connectMessages set, waits until FirebaseData has its connector and
 * FirebaseMessaging has finished its reconnection check, and only then returns. Rolls and test
 * messages pressed in one app are then awaited in the other, with a ten-second limit for the round
 * trip. The last test runs without connecting and checks that a roll reports the missing server
 * while the sheet stays on screen.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using PbtASystem.Services;
using PbtASystem.Services.Moves;
using Xunit;

namespace PbtASystem.Tests;

// through the broker of mosquitto.conf: each app's FirebaseMessaging receives what another one sends
public class MessagingTests
{
	static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

	static (TestApp, IRenderedComponent<App>) OpenConnected(string mail, string path, AvailableArchetypes archetype = AvailableArchetypes.Vamp)
	{
		var browser = new FakeBrowser();
		browser.Ready(archetype, mail);
		var app = new TestApp(browser, connectMessages: true);
		var page = app.Open(path);
		page.WaitForAssertion(() => Assert.True(app.Get<FirebaseData>().IsConnectorSet), Wait);
		// Task.Wait with a timeout returns false if the check hasn't finished in time, which fails
		// the assertion.
		Assert.True(app.Get<FirebaseMessaging>().CheckIfReConnnectionNeeded().Wait(Wait));
		return (app, page);
	}

	[Fact]
	public void RollsReachTheMasterScreenAndEveryApp()
	{
		var (masterApp, master) = OpenConnected(FakeBrowser.MasterMail, "/");
		var (playerApp, player) = OpenConnected("lucia@pbta.local", "/", AvailableArchetypes.Fae);
		using (masterApp)
		using (playerApp)
		{
			// the master's own Vampiro sheet has shown its Liberar poder
			master.Click("Movimientos");
			masterApp.Get<NavigationManager>().NavigateTo("/Master");
			player.Click("Ficha");
			player.Click("2d6", "button");
			// The master screen logs the roll under the roller's name. Its text must look like "3
			// + 4 = 7", and the highlighted value must be part of it.
			master.WaitForAssertion(() => Assert.Contains($"{FakeBrowser.Player.Name} : Tirada de 2d6", master.Find(".LogItem").TextContent), Wait);
			var roll = master.Find(".LogItem").TextContent;
			Assert.Matches(@"[1-6] \+ [1-6] = \d+", roll);
			Assert.Contains(master.Find(".RolledValue").TextContent, roll);
			player.WaitForAssertion(() => Assert.Contains($"{FakeBrowser.Player.Name}: Tirada de 2d6 =", player.Find(".blazored-toast-message").TextContent), Wait);

			player.Click("Movimientos");
			// The player's sheet is Fae, so the master's last-move panel must show a single rolled
			// band without the Vampiro text of the master's own sheet.
			player.FindAll(".MovesArea .Darker.p-2").Single(m => m.TextContent.Contains("Liberar poder")).QuerySelector("button").Press();
			master.WaitForAssertion(() => Assert.Equal(2, master.FindAll(".LogItem").Count), Wait);
			Assert.Single(master.FindAll(".LastMove .RolledBand"));
			Assert.DoesNotContain("Hipnotiza a alguien", master.Find(".LastMove").TextContent);

			player.Click("Círculo");
			player.Find("button.btn-sm").Press();
			// Pressing the small button in the Círculo section must leave that tab active.
			Assert.Equal("Círculo", player.Find(".PbtASystemContainer .TopMenuButtonActive").TextContent);
		}
	}

	[Fact]
	public void TestMessageShowsInEveryApp()
	{
		var (otherApp, other) = OpenConnected(FakeBrowser.MasterMail, "/");
		var (playerApp, player) = OpenConnected("lucia@pbta.local", "/");
		using (otherApp)
		using (playerApp)
		{
			player.Click("TestMessg");
			other.WaitForAssertion(() => Assert.Contains($"{FakeBrowser.Player.Name}: Mensaje de prueba", other.Markup), Wait);
		}
	}

	[Fact]
	public void WithoutBrokerARollSaysSoAndTheSheetStays()
	{
		var browser = new FakeBrowser();
		browser.Ready();
		// Without connectMessages, the roll shows the connection error and the sheet, recognised
		// by CORRUPCIÓN, is still rendered.
		using var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Ficha");
		page.Click("2d6", "button");
		page.WaitForAssertion(() => Assert.Contains("No se pudo conectar con el servidor de mensajes", page.Markup));
		Assert.Contains("CORRUPCIÓN", page.Markup);
	}
}
