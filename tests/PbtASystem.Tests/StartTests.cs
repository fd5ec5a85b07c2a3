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
		page.WaitForAssertion(() => Assert.Contains("Login via gmail", page.Markup));
		Assert.Contains("Cuenta", page.Markup);
	}
}
