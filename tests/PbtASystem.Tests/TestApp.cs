using System.Text.Json;
using Blazored.LocalStorage;
using Blazored.Toast;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Microsoft.JSInterop.Infrastructure;
using PbtASystem.PbtASupport;
using PbtASystem.Services;
using PbtASystem.Services.Moves;

namespace PbtASystem.Tests;

// What one browser keeps between page loads: its localStorage and, behind Firebase.js, the accounts and the documents.
public class FakeBrowser
{
	public const string MasterMail = "master@pbta.local";
	public static readonly IConfiguration Settings = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build();
	public static readonly Faction Faction = new() { Name = "Los Cuervos", Kind = "Banda", Circle = Circles.Noche, Strength = 2 };
	public static readonly Character Player = new() { Name = "Lucía", Kind = "Vampira", FactionID = Faction.ID };
	public static readonly Character Other = new() { Name = "Marco", Kind = "Mago" };
	public static readonly Character Npc = new() { Name = "El Tuerto", IsNPC = true };
	public static readonly Debt Debt = new() { PayingID = Player.ID, ReceivingID = Other.ID, Amount = 2, Reason = "Un favor" };

	public Dictionary<string, string> LocalStorage = new();
	public Dictionary<string, Dictionary<string, string>> Documents = new();
	/// <summary>
	/// Only the master has a password at first; createUser adds more.
	/// </summary>
	public Dictionary<string, string> Passwords = new() { [MasterMail] = "secreto" };
	public string GoogleAccount = "google@pbta.local";
	/// <summary>
	/// Empty means signed out. setAuthReference signs in whoever is here.
	/// </summary>
	public string SignedIn = "";

	public FakeBrowser()
	{
		Put("chronicles", Settings["Chronicle"], new Chronicle { Name = Settings["Chronicle"], MasterPlayerID = MasterMail });
		Put("factions", Faction.ID, Faction);
		foreach (var character in new[] { Player, Other, Npc })
		{
			Put("characters", character.ID, character);
		}
		Put("debts", Debt.ID, Debt);
	}

	// the player is signed in with Lucía as default character, whose sheet is stored
	public PlayerSheet Ready(AvailableArchetypes archetype = AvailableArchetypes.Vamp, string mail = "lucia@pbta.local")
	{
		var sheet = new PlayerSheet { ID = Guid.NewGuid(), Archetype = archetype };
		var player = Player.Duplicate();
		player.SheetID = sheet.ID;
		Put("sheets", sheet.ID, sheet);
		Put("characters", player.ID, player);
		// Stored as JSON, the way Blazored.LocalStorage writes values.
		LocalStorage["DefaultCharacter"] = JsonSerializer.Serialize(player.ID);
		SignedIn = mail;
		return sheet;
	}

	/// <summary>
	/// Creates the collection on first use and overwrites an existing id. Ids are keyed by
	/// ToString, so a Guid and its string match.
	/// </summary>
	public void Put(string collection, object id, object document) =>
		(Documents.TryGetValue(collection, out var docs) ? docs : Documents[collection] = new())[id.ToString()] = JsonSerializer.Serialize(document);

	/// <summary>
	/// Gives default when the collection or id is missing. Every call deserializes a fresh copy, so
	/// tests read again after each click.
	/// </summary>
	public T Get<T>(string collection, object id) =>
		Documents.TryGetValue(collection, out var docs) && docs.TryGetValue(id.ToString(), out var json) ? JsonSerializer.Deserialize<T>(json) : default;
}

// The app as Program.cs builds it, over a FakeBrowser that answers the JS calls of Firebase.js and of localStorage.
public class TestApp : BunitContext
{
	// the app the running test opened last: its clicks wait for its renderer
	public static readonly AsyncLocal<TestApp> Current = new();
	public readonly FakeBrowser Browser;
	private readonly bool ConnectMessages;
	private DotNetObjectReference<FirebaseAuth> AuthReference;

	public TestApp(FakeBrowser browser = null, bool connectMessages = false)
	{
		Browser = browser ?? new FakeBrowser();
		ConnectMessages = connectMessages;
		// Press and Enter settle on the renderer of the app created last.
		Current.Value = this;
		Services.AddSingleton(FakeBrowser.Settings);
		Services.AddScoped(sp => new HttpClient());
		Services.AddBlazoredToast();
		Services.AddBlazoredLocalStorage();
		Services.AddScoped<FirebaseAuth>();
		Services.AddScoped<FirebaseData>();
		Services.AddScoped<FirebaseMessaging>();
		Services.AddScoped<CharacterSelectionService>();
		Services.AddScoped<ConfirmationModalService>();
		Services.AddScoped<USMovesService>();
		if (!connectMessages)
		{
			// no broker: the messaging client fails to connect at once (its own tests connect it)
			Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Chronicle"] = FakeBrowser.Settings["Chronicle"], ["Mqtt:Uri"] = "none", ["Mqtt:Topic"] = "none" }).Build());
		}
		// Loose: JS calls with no handler return default instead of failing the test.
		JSInterop.Mode = JSRuntimeMode.Loose;
		Answer(JSInterop, "localStorage.getItem", a => Browser.LocalStorage.GetValueOrDefault((string)a[0]));
		Do(JSInterop, "localStorage.setItem", a => Browser.LocalStorage[(string)a[0]] = (string)a[1]);
		Do(JSInterop, "localStorage.removeItem", a => Browser.LocalStorage.Remove((string)a[0]));

		var module = JSInterop.SetupModule("./JS/Firebase.js");
		Do(module, "setAuthReference", a =>
		{
			// Every other auth handler uses this reference, so Firebase.js must call
			// setAuthReference first.
			AuthReference = (DotNetObjectReference<FirebaseAuth>)a[0];
			SignIn(Browser.SignedIn);
		});
		Do(module, "loginWithGoogle", _ => SignIn(Browser.GoogleAccount));
		Do(module, "createUser", a =>
		{
			// TryAdd fails on a mail that is already there.
			if (Browser.Passwords.TryAdd((string)a[0], (string)a[1])) SignIn((string)a[0]);
			else AuthReference.Value.OnAuthError("auth/email-already-in-use");
		});
		Do(module, "loginUser", a =>
		{
			// An unknown mail gives null, which fails the comparison.
			if (Browser.Passwords.GetValueOrDefault((string)a[0]) == (string)a[1]) SignIn((string)a[0]);
			else AuthReference.Value.OnAuthError("auth/wrong-password");
		});
		Do(module, "logout", _ => SignIn(""));
		// Joins the stored JSON texts into an array. A missing collection gives "[]".
		Answer(module, "getAll", a => "[" + string.Join(",", Browser.Documents.GetValueOrDefault((string)a[0])?.Values ?? Enumerable.Empty<string>()) + "]");
		Answer(module, "getOne", a => Browser.Documents.GetValueOrDefault((string)a[0])?.GetValueOrDefault((string)a[1]));
		// Parsed so Put serializes it as the same JSON object rather than as a quoted string.
		Do(module, "store", a => Browser.Put((string)a[0], a[1], JsonDocument.Parse((string)a[2])));
		Do(module, "remove", a => Browser.Documents[(string)a[0]].Remove((string)a[1]));
	}

	private void SignIn(string mail)
	{
		Browser.SignedIn = mail;
		AuthReference.Value.OnUserChanged(mail);
	}

	public T Get<T>() => Services.GetRequiredService<T>();

	// opens the app at a path, as the browser does
	public IRenderedComponent<App> Open(string path = "/")
	{
		// Navigates before rendering so the router starts at the path.
		Services.GetRequiredService<NavigationManager>().NavigateTo(path);
		var app = Render<App>();
		if (!ConnectMessages)
		{
			// the failed connection answers from another thread: wait for it before the test clicks
			app.WaitForState(() => app.Markup.Contains("No se pudo conectar con el servidor de mensajes"));
		}
		return app;
	}

	private static void Answer<T>(BunitJSInterop js, string identifier, Func<IReadOnlyList<object>, T> reply) =>
		js.AddInvocationHandler(new Reply<T>(identifier, reply));

	private static void Do(BunitJSInterop js, string identifier, Action<IReadOnlyList<object>> action) =>
		js.AddInvocationHandler(new VoidReply(identifier, action));

	private class Reply<T>(string identifier, Func<IReadOnlyList<object>, T> reply) : JSRuntimeInvocationHandlerBase<T>(i => i.Identifier == identifier, false)
	{
		protected override Task<T> HandleAsync(JSRuntimeInvocation invocation)
		{
			// The base call records the invocation. Its pending task is ignored and the reply is
			// returned at once.
			base.HandleAsync(invocation);
			return Task.FromResult(reply(invocation.Arguments));
		}
	}

	private class VoidReply(string identifier, Action<IReadOnlyList<object>> action) : JSRuntimeInvocationHandler(i => i.Identifier == identifier, false)
	{
		protected override Task<IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
		{
			base.HandleAsync(invocation);
			action(invocation.Arguments);
			return Task.FromResult<IJSVoidResult>(null);
		}
	}
}

public static class MarkupExtensions
{
	// clicks the element whose own text is the given one, as a player does, once the page shows it
	public static void Click(this IRenderedComponent<IComponent> page, string text, string selector = "div, button, i, a, h1, li, span")
	{
		AngleSharp.Dom.IElement target = null;
		// WaitForAssertion retries while Last throws on no match. The whole text must match after
		// spaces are normalized.
		page.WaitForAssertion(() => target = page.FindAll(selector).Last(e => e.Text() == text));
		target.Press();
	}

	// the element's text as a reader sees it: words apart by one space
	public static string Text(this AngleSharp.Dom.IElement element) =>
		string.Join(" ", element.TextContent.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

	public static void Type(this IRenderedComponent<IComponent> page, string selector, string value) =>
		page.WaitForElement(selector).Enter(value);

	// a click or a change is handled before the test goes on, as a player waits for the screen (a handler that waits on a dialog waits on)
	public static void Press(this AngleSharp.Dom.IElement element) => Settle(element.ClickAsync(new()));

	public static void Enter(this AngleSharp.Dom.IElement element, object value) => Settle(element.ChangeAsync(new ChangeEventArgs { Value = value }));

	private static void Settle(Task handled)
	{
		// An empty action queued on the renderer waits out the render work queued before it. The
		// handler itself is not awaited, since one waiting on a dialog would block. Only a fault
		// is rethrown.
		TestApp.Current.Value.Renderer.Dispatcher.InvokeAsync(() => { }).Wait();
		if (handled.IsFaulted) handled.Wait();
	}
}
