using PbtASystem.Services.Moves;

namespace PbtASystem.PbtASupport
{
	public static class ArchetypeFeatures
	{
		// title 1, body 1 and, where the archetype has a second feature, title 2, body 2
		public static readonly Dictionary<AvailableArchetypes, string[]> All = new()
		{
			[AvailableArchetypes.Vamp] = new[] { "Tu alimentación", "A quién y cómo te alimentas.", "Tu red", "Quién te debe y a quién sostienes." },
		};
	}
}
