/*
 * Defines the game enums and Spanish display names for two of them. System.Text.Json writes these
 * enums as numbers by default, so stored sheets and sent messages depend on member order.
 */
namespace PbtASystem.Services.Moves
{
	/// <summary>
	/// Blood to Soul are the personal attributes that have scars. Mortality to Veil are the four
	/// that the circle moves roll.
	/// </summary>
	public enum USAttributes
	{
		Blood,
		Heart,
		Mind,
		Soul,
		Mortality,
		Night,
		Power,
		Veil
	}

	/// <summary>
	/// None is the default archetype of a new sheet. All is a move's default archetype and marks
	/// the moves shared by everyone in the service.
	/// </summary>
	public enum AvailableArchetypes
	{
		None,
		All,
		Aware,
		Fae,
		Hunter,
		Imp,
		Oracle,
		Spectre,
		Sworn,
		Tainted,
		Vamp,
		Veteran,
		Wizard,
		Wolf
	}

	public enum KindsOfAdvance
	{
		Normal,
		Extra,
		Corruption
	}

	public static class MovesExtensions
	{
		/// <summary>
		/// The _ arm covers values outside the list, such as a cast int, and shows the enum's name
		/// or number.
		/// </summary>
		public static string ToUI(this AvailableArchetypes archetype) => archetype switch
		{
			AvailableArchetypes.None => "Ninguno",
			AvailableArchetypes.All => "Todos",
			AvailableArchetypes.Aware => "El Consciente",
			AvailableArchetypes.Fae => "El Hada",
			AvailableArchetypes.Hunter => "El Cazador",
			AvailableArchetypes.Imp => "El Diablillo",
			AvailableArchetypes.Oracle => "El Oráculo",
			AvailableArchetypes.Spectre => "El Espectro",
			AvailableArchetypes.Sworn => "El Juramentado",
			AvailableArchetypes.Tainted => "El Corrupto",
			AvailableArchetypes.Vamp => "El Vampiro",
			AvailableArchetypes.Veteran => "El Veterano",
			AvailableArchetypes.Wizard => "El Mago",
			AvailableArchetypes.Wolf => "El Lobo",
			_ => archetype.ToString()
		};

		public static string ToUI(this USAttributes attribute) => attribute switch
		{
			USAttributes.Blood => "Sangre",
			USAttributes.Heart => "Corazón",
			USAttributes.Mind => "Mente",
			USAttributes.Soul => "Espíritu",
			USAttributes.Mortality => "Mortalidad",
			USAttributes.Night => "Noche",
			USAttributes.Power => "Poder",
			_ => "Velo"
		};

		public static string ToUI(this USAttributes? attribute) => attribute?.ToUI() ?? "Sin tirada";
	}
}
