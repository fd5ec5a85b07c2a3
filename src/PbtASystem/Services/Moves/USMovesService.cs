using static PbtASystem.Services.Moves.USMove;

namespace PbtASystem.Services.Moves
{
	public enum USMoveIDs
	{
		raw2d6,
		B_LiberarPoder,
		B_EscaparseDeUnaSituacion,
	}

	public class USMovesService
	{
		// raw2d6 and each archetype's Liberar poder: looked up by ID, listed in no section
		private readonly List<USMove> Unlisted = new()
		{
			new USMove { ID = USMoveIDs.raw2d6, Tittle = "Tirada de 2d6", PreCondition = new() { Text = "Una tirada de 2d6 sin movimiento." } },
			new USMove { ID = USMoveIDs.B_LiberarPoder, Archetipe = AvailableArchetypes.Vamp, Tittle = "Liberar poder", Roll = USAttributes.Soul, PreCondition = new() { Text = "Cuando liberas tu verdadero poder, tira +Espíritu." } },
		};

		public List<USMove> AllMovements { get; } = new()
		{
			new USMove { ID = USMoveIDs.B_EscaparseDeUnaSituacion, TypeOfMovement = MovementTypes.BasicMovements, Tittle = "Escapar de una situación", Roll = USAttributes.Blood },
		};

		public List<LIO> AllLio { get; } = new()
		{
			new LIO { ID = 1, Archetype = AvailableArchetypes.Vamp, Text = "Hipnotiza a alguien que te mire a los ojos." },
		};

		public USMove GetMovement(USMoveIDs id) => GetMovement<USMoveIDs>(id);

		public USMove GetMovement<TID>(TID id) => AllMovements.Concat(Unlisted).FirstOrDefault(x => x.ID.Equals(id));

		public USMove GetMovement<TID, TArchetype>(TID id, TArchetype archetype) =>
			AllMovements.Concat(Unlisted).FirstOrDefault(x => x.ID.Equals(id) && x.Archetipe.Equals(archetype));

		public List<USMoveIDs> GetInitialMovesIDsByArchetype(AvailableArchetypes archetype) =>
			AllMovements.Where(x => x.TypeOfMovement == MovementTypes.ArchetipeMovement && x.Archetipe == archetype).Take(1).Select(x => x.ID).ToList();
	}
}
