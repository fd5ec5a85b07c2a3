/*
 * Tests the Ficha tab and the PlayerSheet rules behind it. OpenSheet seeds a Vampiro sheet and
 * opens the tab. Stored reads the persisted copy back from the fake, and it is called right after
 * each press with no waiting, so each change must be written by the time the press returns. The
 * last two tests use PlayerSheet directly, for the scar rule and for a JSON round trip.
 */
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using PbtASystem.PbtASupport;
using PbtASystem.Services.Moves;
using Xunit;

namespace PbtASystem.Tests;

public class SheetTests
{
	static (FakeBrowser, PlayerSheet, IRenderedComponent<App>, TestApp) OpenSheet()
	{
		var browser = new FakeBrowser();
		var sheet = browser.Ready();
		var app = new TestApp(browser);
		var page = app.Open();
		page.Click("Ficha");
		return (browser, sheet, page, app);
	}

	static PlayerSheet Stored(FakeBrowser browser, PlayerSheet sheet) => browser.Get<PlayerSheet>("sheets", sheet.ID);

	[Fact]
	public void CorruptionWoundsArmorAndStatsAreStored()
	{
		var (browser, sheet, page, app) = OpenSheet();
		using (app)
		{
			// WaitForElements covers the asynchronous sheet load. Pressing the first skull twice
			// takes Corruption from 0 to 1 and back to 0.
			page.WaitForElements("img[src^='imgs/Icons/Skull_']")[0].Press();
			Assert.Equal(1, Stored(browser, sheet).Corruption);
			Assert.Single(page.FindAll("img[src='imgs/Icons/Skull_YES.png']"));
			page.FindAll("img[src^='imgs/Icons/Skull_']")[0].Press();
			Assert.Equal(0, Stored(browser, sheet).Corruption);

			page.FindAll(".Wound")[0].Press();
			page.FindAll(".Wound")[1].Press();
			Assert.Equal(2, Stored(browser, sheet).Damage);
			Assert.Equal(2, page.FindAll(".WoundMark").Count);

			// The armor container opens a modal. Up, up, down takes Armor from 0 to 2 and then to
			// 1.
			page.Find(".ArmorContainer").Press();
			Assert.Single(page.FindAll(".FullScreenModal:not(.HideModal)"));
			page.Find("img[src='imgs/Icons/Up.svg']").Press();
			page.Find("img[src='imgs/Icons/Up.svg']").Press();
			page.Find("img[src='imgs/Icons/Down.svg']").Press();
			Assert.Equal(1, Stored(browser, sheet).Armor);

			// The first plus button belongs to Blood.
			page.FindAll(".bi-plus-square")[0].Press();
			Assert.Equal(1, Stored(browser, sheet).Stats[USAttributes.Blood]);
		}
	}

	[Fact]
	public void ScarsLowerTheAttributeClearDamageAndComeOff()
	{
		var (browser, sheet, page, app) = OpenSheet();
		using (app)
		{
			page.FindAll(".Wound")[0].Press();
			// With one wound marked, choosing the blood scar lowers Blood to -1 and clears Damage
			// to 0.
			page.Find("img[src='imgs/Icons/Knife.png']").Press();
			page.Click("+ Rebentado(-1 sangre)", "button");
			var stored = Stored(browser, sheet);
			Assert.True(stored.IsBloodScarUsed);
			Assert.Equal(-1, stored.Stats[USAttributes.Blood]);
			Assert.Equal(0, stored.Damage);
			Assert.Contains("Se ha marcado la cicatriz", page.Markup);
			// The first bold span shows the Blood value.
			Assert.Equal("-1", page.FindAll("span.fw-bold")[0].TextContent);

			page.Find("img[src='imgs/Icons/Knife.png']").Press();
			page.Click("Quitar Rebentado(+1 sangre)", "button");
			stored = Stored(browser, sheet);
			Assert.False(stored.IsBloodScarUsed);
			Assert.Equal(0, stored.Stats[USAttributes.Blood]);
			Assert.Equal("0", page.FindAll("span.fw-bold")[0].TextContent);
		}
	}

	[Fact]
	public void UniqueFeatureIsShownAndEdited()
	{
		var (browser, sheet, page, app) = OpenSheet();
		using (app)
		{
			page.Click("Tu alimentación", "button");
			page.Find("img[src='imgs/Icons/Edit.svg']").Press();
			page.Find("textarea").Enter("Sangre de ratas, por ahora.");
			page.Find("img[src='imgs/Icons/Save.svg']").Press();
			Assert.Equal("Sangre de ratas, por ahora.", Stored(browser, sheet).ArchetypeUniqueBody1);
			Assert.Contains("Sangre de ratas, por ahora.", page.Markup);
		}
	}

	[Fact]
	public void ExtraAdvancesWaitForFiveNormalOnes()
	{
		var (browser, sheet, page, app) = OpenSheet();
		using (app)
		{
			page.Click("Mejoras por Círculos", "button");
			page.Click(PlayerSheet.ExtraAdvanceTexts[0], "div");
			Assert.Contains("No puedes marcar un avance extra", page.Markup);
			Assert.DoesNotContain(true, Stored(browser, sheet).AdvancesExtraBools);

			for (int i = 0; i < 5; i++)
			{
				// Clickable divs are matched by attribute, with the colon escaped. Pressing the
				// first five normal advances unlocks the extra ones.
				page.FindAll("div[blazor\\:onclick]").Where(d => d.TextContent.Trim() == PlayerSheet.NormalAdvanceTexts[i]).First().Press();
			}
			page.Click(PlayerSheet.ExtraAdvanceTexts[0], "div");
			var stored = Stored(browser, sheet);
			Assert.Equal(5, stored.AdvancesNormalBools.Count(x => x));
			Assert.True(stored.AdvancesExtraBools[0]);

			page.Click("Mejoras por Corrupción", "button");
			Assert.All(PlayerSheet.CorruptionAdvanceTexts, text => Assert.Contains(text, page.Markup));
			page.Click(PlayerSheet.CorruptionAdvanceTexts[4], "div");
			Assert.True(Stored(browser, sheet).AdvancesCorruptionBools[4]);
		}
	}

	[Fact]
	public void ScarRuleLowersOnceAndRestores()
	{
		var sheet = new PlayerSheet { Damage = 3 };
		sheet.SetScar(USAttributes.Mind, true);
		// Setting the same scar twice lowers Mind only once, to -1 rather than -2. It clears
		// Damage from 3 to 0, and setting it false restores 0.
		sheet.SetScar(USAttributes.Mind, true);
		Assert.Equal(-1, sheet.Stats[USAttributes.Mind]);
		Assert.Equal(0, sheet.Damage);
		Assert.True(sheet.GetScar(USAttributes.Mind));
		sheet.SetScar(USAttributes.Mind, false);
		Assert.Equal(0, sheet.Stats[USAttributes.Mind]);
		Assert.False(sheet.GetScar(USAttributes.Mind));
	}

	[Fact]
	public void StoredSheetKeepsItsEditedFeatures()
	{
		var sheet = new PlayerSheet { ID = Guid.NewGuid(), Archetype = AvailableArchetypes.Wolf };
		// Setting the archetype gives the sheet that archetype's first feature title.
		Assert.Equal(ArchetypeFeatures.All[AvailableArchetypes.Wolf][0], sheet.ArchetypeUniqueTittle1);
		sheet.ArchetypeUniqueBody1 = "El parque del norte";
		sheet.AdvancesNormalBools[2] = true;
		var copy = JsonSerializer.Deserialize<PlayerSheet>(JsonSerializer.Serialize(sheet));
		Assert.Equal("El parque del norte", copy.ArchetypeUniqueBody1);
		// The flag written through AdvancesNormalBools reads back through AdvancesNormal on the
		// deserialized copy.
		Assert.True(copy.AdvancesNormal[2].IsUsed);
		Assert.Equal(AvailableArchetypes.Wolf, copy.Archetype);
	}
}
