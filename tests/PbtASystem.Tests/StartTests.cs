/*
 * Renders the whole app over a FakeBrowser and clicks its tabs as a player would, checking the
 * text each page shows, first signed out and then signed in.
 */
using Bunit;
using Xunit;

namespace PbtASystem.Tests;

public class StartTests
{
	[Fact]
	public void StartPageShowsMeta()
	{
		using var app = new TestApp();
		var page = app.Open();
		// a new FakeBrowser has no one signed in, so no sheet is stored.
		page.WaitForAssertion(() => Assert.Contains("Login via gmail", page.Markup));
		page.Click("Movimientos");
		Assert.Contains("Tu personaje no tiene ficha", page.Markup);
	}

	[Fact]
	public void TabsOpenEachPage()
	{
		var browser = new FakeBrowser();
		// Ready must come before Open, whose setAuthReference call signs in this browser's user.
		browser.Ready();
		using var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Ficha");
		page.WaitForAssertion(() => Assert.Contains("CORRUPCIÓN", page.Markup));
		page.Click("Movimientos");
		Assert.Contains("Escapar de una situación", page.Markup);
		page.Click("Campaña");
		Assert.Contains("Deudas a pagar", page.Markup);
		page.Click("Cuenta");
		Assert.Contains("Force Update", page.Markup);
		Assert.NotNull(page.Find("a[href=FactionPhase]"));
	}
}
