/*
 * Describes a stored character record. Duplicate's memberwise copy holds only strings, bools and
 * Guids, so the copy shares nothing mutable with the original.
 */
namespace PbtASystem.PbtASupport
{
	public class Character
	{
		public Guid ID { get; set; } = Guid.NewGuid();
		public string Name { get; set; } = "";
		public string Kind { get; set; } = "";
		public string Tick { get; set; } = "";
		public string Aspecto { get; set; } = "";
		public string Details { get; set; } = "";
		public string CurrentGoal { get; set; } = "";
		public string FinalGoal { get; set; } = "";
		public string MasterSeeds { get; set; } = "";
		public bool IsDead { get; set; }
		public bool IsNPC { get; set; }
		/// <summary>
		/// Null or Guid.Empty means the character has no sheet; this is checked with IsNotZero.
		/// </summary>
		public Guid? SheetID { get; set; }
		public Guid FactionID { get; set; }

		public Character Duplicate() => (Character)MemberwiseClone();
	}
}
