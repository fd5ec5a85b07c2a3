/*
 * Holds the campaign data in memory and mirrors it as one entry in browser local storage. It reads
 * and writes document collections through the JS module. Load uses the stored copy whenever one
 * exists and downloads only when none does; ForceDataRefresh always downloads. Every JS call first
 * awaits the Module source, which Connectors completes, so earlier calls just wait. Stores write
 * through JS, update the in-memory list, rewrite the whole local entry and raise Changed. Sheets
 * and images are never kept locally.
 */
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using PbtASystem.PbtASupport;

namespace PbtASystem.Services
{
	public class FirebaseData
	{
		private const string LocalDataKey = "LocalData";
		private const string DefaultCharacterKey = "DefaultCharacter";

		/// <summary>
		/// Holds everything one download brings, saved whole under LocalDataKey. Time is the
		/// download moment in UTC.
		/// </summary>
		private class LocalData
		{
			public DateTime Time { get; set; }
			public Chronicle Chronicle { get; set; } = new();
			public List<Character> Characters { get; set; } = new();
			public List<Faction> Factions { get; set; } = new();
			public List<Debt> Debts { get; set; } = new();
		}

		private readonly ILocalStorageService Storage;
		private readonly string ChronicleName;
		private readonly TaskCompletionSource<IJSObjectReference> Module = new();
		private LocalData Local = new();
		/// <summary>
		/// Holds the first load's task, which every later CheckIfNeedToLoad shares.
		/// </summary>
		private Task Loading;
		internal Task Connecting;

		public FirebaseData(ILocalStorageService storage, IConfiguration config)
		{
			Storage = storage;
			ChronicleName = config["Chronicle"] ?? "";
		}

		public bool IsConnectorSet => Module.Task.IsCompleted;
		public Chronicle Chronicle => Local.Chronicle;
		public List<Character> AllCharacters => Local.Characters;
		public List<Faction> AllFactions => Local.Factions;
		public List<Debt> AllDebts => Local.Debts;
		/// <summary>
		/// Truncated to whole days: a copy downloaded 47 hours ago reports 1.
		/// </summary>
		public int LocalDataAgeInDays => (int)(DateTime.UtcNow - Local.Time).TotalDays;
		public PlayerSheet CurrentPlayerSheet { get; set; } = new();
		/// <summary>
		/// PlayerSheet.ID has no initializer, so a new or missing sheet stays not ready until it is
		/// given an ID.
		/// </summary>
		public bool IsCharacterSheetReady => CurrentPlayerSheet.ID != Guid.Empty;
		public Character PlayerCharacter { get; private set; } = new();
		public Character CurrentCharacter { get; set; }
		public Faction CurrentFaction { get; set; }
		public Circles? CurrentCircle => CurrentFaction?.Circle;

		// raised once something is stored or deleted
		public event Action Changed;

		internal void SetModule(IJSObjectReference module) => Module.TrySetResult(module);

		public async Task<bool> CheckIfNeedToLoad()
		{
			// Returns true only to the call that started the load; other calls wait for it and get
			// false. A failed load stays stored, so each later call rethrows its error.
			if (Loading != null)
			{
				await Loading;
				return false;
			}
			Loading = Load();
			await Loading;
			return true;
		}

		private async Task Load()
		{
			var local = await Storage.GetItemAsync<LocalData>(LocalDataKey);
			if (local == null)
			{
				await Download();
			}
			else
			{
				// A stored copy is used whatever its age; only ForceDataRefresh replaces it.
				Local = local;
			}
			await LoadDefaultCharacter();
			// PlayerCharacter starts as a new Character with a fresh random ID. This lookup
			// therefore finds nothing unless LoadDefaultCharacter matched a stored default.
			CurrentCharacter ??= AllCharacters.Find(x => x.ID == PlayerCharacter.ID);
		}

		public async Task ForceDataRefresh()
		{
			await Download();
			// Download replaced every list, so the current selections are looked up again by ID.
			// Each becomes null if its ID is gone.
			CurrentCharacter = CurrentCharacter == null ? null : AllCharacters.Find(x => x.ID == CurrentCharacter.ID);
			CurrentFaction = CurrentFaction == null ? null : GetFaction(CurrentFaction.ID);
			await LoadDefaultCharacter();
		}

		private async Task Download()
		{
			// Replaces Local wholesale. A missing chronicle document gives a new chronicle named
			// after the configured one.
			Local = new LocalData
			{
				Time = DateTime.UtcNow,
				Chronicle = await GetDocument<Chronicle>("chronicles", ChronicleName) ?? new Chronicle { Name = ChronicleName },
				Characters = await GetCollection<Character>("characters"),
				Factions = await GetCollection<Faction>("factions"),
				Debts = await GetCollection<Debt>("debts")
			};
			await Storage.SetItemAsync(LocalDataKey, Local);
		}

		private async Task LoadDefaultCharacter()
		{
			var id = await Storage.GetItemAsync<Guid?>(DefaultCharacterKey);
			// If no ID is stored, or the ID is no longer in the list, nothing is found and the
			// player character and sheet stay as they were.
			var character = AllCharacters.Find(x => x.ID == id);
			if (character != null)
			{
				PlayerCharacter = character;
				CurrentPlayerSheet = character.SheetID.IsNotZero() ? await GetCharacterSheetByID(character.SheetID.Value) : new();
			}
		}

		internal async Task SetPlayerCharacter(Character character)
		{
			// Saved first, because LoadDefaultCharacter reads the ID back from storage.
			await Storage.SetItemAsync(DefaultCharacterKey, character.ID);
			CurrentCharacter = character;
			await LoadDefaultCharacter();
		}

		public async Task ClearDefaultCharacter()
		{
			await Storage.RemoveItemAsync(DefaultCharacterKey);
			PlayerCharacter = new();
			CurrentPlayerSheet = new();
		}

		/// <summary>
		/// An unknown ID gets a placeholder named Nadie with that ID; the placeholder is not added
		/// to the list.
		/// </summary>
		public Character GetCharacterByID(Guid id) => AllCharacters.Find(x => x.ID == id) ?? new Character { ID = id, Name = "Nadie" };

		public Faction? GetFaction(Guid id) => AllFactions.Find(x => x.ID == id);

		/// <summary>
		/// A missing document gives a new sheet with an empty ID.
		/// </summary>
		public async Task<PlayerSheet> GetCharacterSheetByID(Guid id) => await GetDocument<PlayerSheet>("sheets", id.ToString()) ?? new();

		public Task StoreCharacterSheet() => StoreCharacterSheet(CurrentPlayerSheet);

		public async Task StoreCharacterSheet(PlayerSheet sheet)
		{
			await SetDocument("sheets", sheet.ID.ToString(), sheet);
			Changed?.Invoke();
		}

		public Task StoreCharacter(Character character) => StoreListed(AllCharacters, "characters", character, x => x.ID);

		public Task StoreFaction(Faction faction) => StoreListed(AllFactions, "factions", faction, x => x.ID);

		public Task StoreDebt(Debt debt) => StoreListed(AllDebts, "debts", debt, x => x.ID);

		/// <summary>
		/// Raises no Changed event, unlike the other stores.
		/// </summary>
		public async Task StoreChronicle()
		{
			await SetDocument("chronicles", Chronicle.Name, Chronicle);
			await Storage.SetItemAsync(LocalDataKey, Local);
		}

		public async Task<Character?> DeleteCharacter(Character character)
		{
			// Removes the character remotely first, then by ID locally. CurrentCharacter and
			// PlayerCharacter are left as they are. The return value is always null.
			await (await Module.Task).InvokeVoidAsync("remove", "characters", character.ID.ToString());
			AllCharacters.RemoveAll(x => x.ID == character.ID);
			await Storage.SetItemAsync(LocalDataKey, Local);
			Changed?.Invoke();
			return null;
		}

		public Task StoreImageBase64(string data64, Guid characterID) => SetDocument("images", characterID.ToString(), new { Data = data64 });

		public async Task<string> getImageBase64Async()
		{
			// Returns an empty string when there is no current character, no stored image or no
			// Data key.
			if (CurrentCharacter == null) return "";
			var image = await GetDocument<Dictionary<string, string>>("images", CurrentCharacter.ID.ToString());
			return image?.GetValueOrDefault("Data") ?? "";
		}

		private async Task StoreListed<T>(List<T> list, string collection, T item, Func<T, Guid> idOf)
		{
			// Works as an upsert by ID. The remote write comes first, so a failing JS call leaves
			// the list and local entry unchanged. A matching entry is replaced by item, not
			// updated in place.
			await SetDocument(collection, idOf(item).ToString(), item);
			var index = list.FindIndex(x => idOf(x) == idOf(item));
			if (index < 0) list.Add(item); else list[index] = item;
			await Storage.SetItemAsync(LocalDataKey, Local);
			Changed?.Invoke();
		}

		private async Task SetDocument(string collection, string id, object document) =>
			await (await Module.Task).InvokeVoidAsync("store", collection, id, JsonSerializer.Serialize(document));

		private async Task<T> GetDocument<T>(string collection, string id)
		{
			var json = await (await Module.Task).InvokeAsync<string>("getOne", collection, id);
			// A null reply means there is no document and gives default, which is null for the
			// classes used here.
			return json == null ? default : JsonSerializer.Deserialize<T>(json);
		}

		private async Task<List<T>> GetCollection<T>(string collection) =>
			JsonSerializer.Deserialize<List<T>>(await (await Module.Task).InvokeAsync<string>("getAll", collection));
	}
}
