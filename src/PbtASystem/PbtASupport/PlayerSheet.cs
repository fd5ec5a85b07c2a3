/*
 * Describes a character sheet stored as one document. The advance texts are shared static arrays;
 * each sheet keeps only parallel bool lists. The JSON-ignored Advances properties pair text and
 * bool by index into new Advance objects. Setting Archetype fills blank feature fields from
 * ArchetypeFeatures. SetScar keeps the scar flags, Stats and Damage in step.
 */
using System.Text.Json.Serialization;
using PbtASystem.Services.Moves;

namespace PbtASystem.PbtASupport
{
	public class PlayerSheet
	{
		/// <summary>
		/// Repeated texts are separate checkboxes; entry i here pairs with AdvancesNormalBools[i].
		/// </summary>
		public static readonly string[] NormalAdvanceTexts =
		{
			"+1 a Sangre (máx. +3)",
			"+1 a Corazón (máx. +3)",
			"+1 a Mente (máx. +3)",
			"+1 a Espíritu (máx. +3)",
			"Un movimiento nuevo de tu libreto",
			"Un movimiento nuevo de tu libreto",
			"Un movimiento de otro libreto",
			"Un movimiento de otro libreto",
			"+1 a un Círculo (máx. +2)",
			"+1 a un Círculo (máx. +2)"
		};

		public static readonly string[] ExtraAdvanceTexts =
		{
			"+1 a cualquier atributo (máx. +3)",
			"Mejora dos movimientos básicos",
			"Mejora otros dos movimientos básicos",
			"Cambia a un libreto nuevo",
			"Retira a tu personaje a un lugar seguro",
			"Borra una marca de corrupción y una cicatriz"
		};

		public static readonly string[] CorruptionAdvanceTexts =
		{
			"Un movimiento de corrupción de tu libreto",
			"Un movimiento de corrupción de tu libreto",
			"Un movimiento de corrupción de otro libreto",
			"Un movimiento de corrupción de otro libreto",
			"Retira a tu personaje: la corrupción lo consume"
		};

		private AvailableArchetypes archetype;

		public Guid ID { get; set; }
		public AvailableArchetypes Archetype
		{
			get => archetype;
			set
			{
				archetype = value;
				// Title and body are filled together, and only while the title is still empty, so
				// text the player wrote survives. Example: title 1 is written and title 2 is
				// blank; switching to Fae fills only title 2 and body 2. When a sheet is read
				// back, Archetype comes before the title properties as this serializer writes
				// them, so the stored values overwrite these defaults.
				if (ArchetypeFeatures.All.TryGetValue(value, out var features))
				{
					if (ArchetypeUniqueTittle1 == "") (ArchetypeUniqueTittle1, ArchetypeUniqueBody1) = (features[0], features[1]);
					if (ArchetypeUniqueTittle2 == "" && features.Length > 2) (ArchetypeUniqueTittle2, ArchetypeUniqueBody2) = (features[2], features[3]);
				}
			}
		}
		public Dictionary<USAttributes, int> Stats { get; set; } = Enum.GetValues<USAttributes>().ToDictionary(a => a, a => 0);
		public int Corruption { get; set; }
		public int Damage { get; set; }
		public int Armor { get; set; }
		public string ArchetypeUniqueTittle1 { get; set; } = "";
		public string ArchetypeUniqueBody1 { get; set; } = "";
		public string ArchetypeUniqueTittle2 { get; set; } = "";
		public string ArchetypeUniqueBody2 { get; set; } = "";
		public bool IsBloodScarUsed { get; set; }
		public bool IsHeartScarUsed { get; set; }
		public bool IsMindScarUsed { get; set; }
		public bool IsSoulScarUsed { get; set; }
		/// <summary>
		/// Each list holds one false per text: 10, 6 and 5 entries. ToAdvances reads used[i] for
		/// every text, so each list needs at least as many items as its array.
		/// </summary>
		public List<bool> AdvancesNormalBools { get; set; } = NormalAdvanceTexts.Select(_ => false).ToList();
		public List<bool> AdvancesExtraBools { get; set; } = ExtraAdvanceTexts.Select(_ => false).ToList();
		public List<bool> AdvancesCorruptionBools { get; set; } = CorruptionAdvanceTexts.Select(_ => false).ToList();
		public List<int> LIOs { get; set; } = new();
		public List<USMoveIDs> UpgradedMoves { get; set; } = new();
		public List<USMoveIDs> SelectedArchetypeMoves { get; set; } = new();
		public List<USMoveIDs> SelectedCorruptionMoves { get; set; } = new();

		/// <summary>
		/// Built anew on each read, so setting IsUsed on a returned Advance doesn't change the bool
		/// list.
		/// </summary>
		[JsonIgnore] public List<Advance> AdvancesNormal => ToAdvances(NormalAdvanceTexts, AdvancesNormalBools);
		[JsonIgnore] public List<Advance> AdvancesExtra => ToAdvances(ExtraAdvanceTexts, AdvancesExtraBools);
		[JsonIgnore] public List<Advance> AdvancesCorruptions => ToAdvances(CorruptionAdvanceTexts, AdvancesCorruptionBools);

		static List<Advance> ToAdvances(string[] texts, List<bool> used) =>
			texts.Select((text, i) => new Advance { ID = i, Text = text, IsUsed = used[i] }).ToList();

		/// <summary>
		/// Only the four personal attributes have scars; circle attributes always read as false.
		/// </summary>
		public bool GetScar(USAttributes attribute) => attribute switch
		{
			USAttributes.Blood => IsBloodScarUsed,
			USAttributes.Heart => IsHeartScarUsed,
			USAttributes.Mind => IsMindScarUsed,
			USAttributes.Soul => IsSoulScarUsed,
			_ => false
		};

		public void SetScar(USAttributes attribute, bool isUsed)
		{
			// Skipping unchanged calls keeps Stats from moving twice. With Blood at 1, marking the
			// scar sets Blood to 0 and clears Damage; marking again does nothing; unmarking
			// restores 1. Circle attributes reach default and change nothing.
			if (GetScar(attribute) == isUsed) return;
			switch (attribute)
			{
				case USAttributes.Blood: IsBloodScarUsed = isUsed; break;
				case USAttributes.Heart: IsHeartScarUsed = isUsed; break;
				case USAttributes.Mind: IsMindScarUsed = isUsed; break;
				case USAttributes.Soul: IsSoulScarUsed = isUsed; break;
				default: return;
			}
			Stats[attribute] += isUsed ? -1 : 1;
			if (isUsed) Damage = 0;
		}
	}
}
