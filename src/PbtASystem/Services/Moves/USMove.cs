/*
 * Describes one move as USMovesService fills it: trigger text and options, the rolled attribute,
 * and the 10+, 7–9 and 6− result texts. A move left unset is BasicMovements, archetype All, with
 * no roll.
 */
namespace PbtASystem.Services.Moves
{
	public class USMove
	{
		public enum MovementTypes
		{
			BasicMovements,
			FactionMovement,
			DebtMovements,
			DramaticMovement,
			UniqueMove,
			ArchetipeMovement,
			FaeMagic,
			MageMagic,
			CorruptionMovement,
			CityMoveStatus1,
			CityMoveStatus2,
			FactionPhaseCityMove
		}

		public USMoveIDs ID { get; set; }
		public string Tittle { get; set; } = "";
		public MovementTypes TypeOfMovement { get; set; }
		public AvailableArchetypes Archetipe { get; set; } = AvailableArchetypes.All;
		public MovePreCondition PreCondition { get; set; } = new();
		/// <summary>
		/// Null means the move has no roll; ToUI then shows Sin tirada.
		/// </summary>
		public USAttributes? Roll { get; set; }
		public string Success { get; set; } = "";
		public string Partial { get; set; } = "";
		public string Fail { get; set; } = "";
		public bool IsImproved { get; set; }
	}

	public class MovePreCondition
	{
		public string Text { get; set; } = "";
		public List<string> Options { get; set; } = new();
	}

	public class LIO
	{
		/// <summary>
		/// LIO IDs are set by hand, 1 to 25, in the service.
		/// </summary>
		public int ID { get; set; }
		public AvailableArchetypes Archetype { get; set; }
		public string Text { get; set; } = "";
	}
}
