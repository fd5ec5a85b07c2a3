/*
 * Holds the default title and body texts for a sheet's archetype feature blocks, keyed by
 * archetype. PlayerSheet's Archetype setter copies them into blank fields.
 */
using PbtASystem.Services.Moves;

namespace PbtASystem.PbtASupport
{
	/// <summary>
	/// Each array holds two strings, or four for Fae, Spectre and Vamp. The setter reads indices 2
	/// and 3 whenever Length exceeds 2, so an entry of three strings would throw. None and All have
	/// no entry, so choosing either fills nothing.
	/// </summary>
	public static class ArchetypeFeatures
	{
		// title 1, body 1 and, where the archetype has a second feature, title 2, body 2
		public static readonly Dictionary<AvailableArchetypes, string[]> All = new()
		{
			[AvailableArchetypes.Aware] = new[] { "Tu equipo", "Qué llevas encima y qué guardas en casa." },
			[AvailableArchetypes.Fae] = new[] { "Tu Corte", "A qué Corte sirves y qué te exige.", "Tus promesas", "Quién te ha prometido qué." },
			[AvailableArchetypes.Hunter] = new[] { "Tu arsenal", "Tus armas y herramientas de caza." },
			[AvailableArchetypes.Imp] = new[] { "Tu negocio", "Qué vendes, dónde y a quién." },
			[AvailableArchetypes.Oracle] = new[] { "Tus visiones", "Cómo te llegan y qué has visto." },
			[AvailableArchetypes.Spectre] = new[] { "Tu muerte", "Cómo moriste y quién tuvo la culpa.", "Tus ataduras", "Qué te retiene entre los vivos." },
			[AvailableArchetypes.Sworn] = new[] { "Tu juramento", "Qué juraste, a quién y por qué." },
			[AvailableArchetypes.Tainted] = new[] { "Tu patrón", "Quién es tu amo infernal y qué quiere de ti." },
			[AvailableArchetypes.Vamp] = new[] { "Tu alimentación", "A quién y cómo te alimentas.", "Tu red", "Quién te debe y a quién sostienes." },
			[AvailableArchetypes.Veteran] = new[] { "Tu taller", "Dónde está y qué tienes en él." },
			[AvailableArchetypes.Wizard] = new[] { "Tu santuario", "Dónde está y qué lo protege." },
			[AvailableArchetypes.Wolf] = new[] { "Tu territorio", "Qué calles son tuyas y quién las ronda." },
		};
	}
}
