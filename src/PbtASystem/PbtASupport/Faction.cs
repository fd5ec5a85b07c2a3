/*
 * Describes a faction record with status and circle enums. Duplicate copies every member, and all
 * of them are values or strings, so a copy can be edited independently.
 */
namespace PbtASystem.PbtASupport
{
	public enum FactionStatuses
	{
		Menguando,
		Creciendo,
		Manteniendo
	}

	public enum Circles
	{
		Mortalis,
		Noche,
		Poder,
		Velo
	}

	public class Faction
	{
		public Guid ID { get; set; } = Guid.NewGuid();
		public string Name { get; set; } = "";
		public string Kind { get; set; } = "";
		public Circles Circle { get; set; }
		/// <summary>
		/// New factions start at Manteniendo, not at the enum default Menguando.
		/// </summary>
		public FactionStatuses Status { get; set; } = FactionStatuses.Manteniendo;
		public int Strength { get; set; }
		/// <summary>
		/// The faction editor changes only the Temp values, and keeps them within 0 to 3.
		/// </summary>
		public int StrengthTemp { get; set; }
		public int Size { get; set; }
		public int SizeTemp { get; set; }
		public string StrengthExplanation { get; set; } = "";
		public string SizeExplanation { get; set; } = "";
		public string CurrentlyWorkingOn { get; set; } = "";
		public string Description { get; set; } = "";
		public string Assets { get; set; } = "";
		public string MasterSeeds { get; set; } = "";

		public Faction Duplicate() => (Faction)MemberwiseClone();
	}
}
