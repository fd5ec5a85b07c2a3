/*
 * Catalogues the game's rules: every move as a USMove object, plus the LIO list, with lookups by
 * ID. Most moves live in AllMovements and are built with the M helper, so each entry reads as one
 * call. raw2d6 and the twelve Liberar poder variants sit in Unlisted, which only the GetMovement
 * lookups search, after AllMovements. USMoveIDs is the key everywhere: sheets, roll messages and
 * lookups all carry its values. System.Text.Json writes them as numbers by default, so a member's
 * position in the enum is what gets stored.
 */
using static PbtASystem.Services.Moves.USMove;
using static PbtASystem.Services.Moves.USMove.MovementTypes;
using static PbtASystem.Services.Moves.AvailableArchetypes;
using static PbtASystem.Services.Moves.USAttributes;

namespace PbtASystem.Services.Moves
{
	/// <summary>
	/// Members take implicit values in declaration order, from raw2d6 = 0 to Faccion_Replegarse =
	/// 111. Inserting, removing or reordering a member renumbers everything after it, which changes
	/// what stored move lists and received roll messages point to. Every member has at least one
	/// move. raw2d6 and B_LiberarPoder are in Unlisted, and each other member appears exactly once
	/// in AllMovements. GetMovement therefore finds a move for every declared value.
	/// </summary>
	public enum USMoveIDs
	{
		/// <summary>
		/// Value 0, the default of any USMoveIDs field. A RollMessage whose MoveID was never set
		/// therefore refers to the plain roll titled Tirada de 2d6, which has no attribute.
		/// </summary>
		raw2d6,
		/// <summary>
		/// Value 1. Twelve moves share this ID, one per archetype from Aware to Wolf, all in
		/// Unlisted, and all of them roll Soul. The single-ID lookup always returns the Aware copy;
		/// getting any other needs the overload that also takes an archetype.
		/// </summary>
		B_LiberarPoder,
		// básicos
		B_EscaparseDeUnaSituacion,
		/// <summary>
		/// Value 3; B_EscaparseDeUnaSituacion above is 2. Rolls Blood and has four options.
		/// </summary>
		B_DesatarUnAtaque,
		/// <summary>
		/// Value 4; rolls Heart; no options.
		/// </summary>
		B_PersuadirPNJ,
		/// <summary>
		/// Value 5; rolls Heart; its four options are questions.
		/// </summary>
		B_CalarAAlguien,
		/// <summary>
		/// Value 6; rolls Mind, with four question options.
		/// </summary>
		B_Investigar,
		/// <summary>
		/// Value 7; rolls Mind.
		/// </summary>
		B_ActuarBajoPresion,
		/// <summary>
		/// Value 8; rolls Soul.
		/// </summary>
		B_ResistirLoSobrenatural,
		/// <summary>
		/// Value 9, the last basic move. Its Roll is null, so it displays as Sin tirada, even
		/// though its text describes a 2d6 roll plus the circle of the helped character.
		/// </summary>
		B_AyudarOEstorbar,
		// círculo
		C_PatearLasCalles,
		/// <summary>
		/// Value 11; C_PatearLasCalles above is 10 and rolls Mortality. Rolls Night. The four
		/// circle moves, values 10 to 13, roll Mortality, Night, Power and Veil in that order,
		/// which are the last four USAttributes.
		/// </summary>
		C_Liarla,
		/// <summary>
		/// Value 12; rolls Power.
		/// </summary>
		C_SoltarUnNombre,
		/// <summary>
		/// Value 13; rolls Veil; the last of the FactionMovement group.
		/// </summary>
		C_LugarDePoder,
		// deudas
		D_HacerUnFavor,
		/// <summary>
		/// Value 15; D_HacerUnFavor above is 14 and has no roll. Has no roll but five options, so
		/// its M call passes null and three empty result texts to reach them.
		/// </summary>
		D_CobrarUnaDeuda,
		/// <summary>
		/// Value 16; no roll and no options.
		/// </summary>
		D_SaldarUnaDeuda,
		/// <summary>
		/// Value 17; rolls Heart, with three options. The archetype rows start after it, with Aware
		/// at 18 to 23.
		/// </summary>
		D_NegarseAPagar,
		// libretos
		Aware_MeterLasNarices, Aware_Apanos, Aware_CaraConocida, Aware_Corr_Reliquia, Aware_Corr_VenderSecretos, Aware_Drama,
		/// <summary>
		/// Values 24 to 30. Every archetype row lists its three ArchetipeMovement entries first,
		/// then two _Corr_ CorruptionMovement entries, then _Drama, then the _Unico_ UniqueMove
		/// where the row has one. No corruption or unique move has a roll. Fae: Encanto rolls
		/// Heart, Glamour and Drama roll Soul; Fae also owns the two MagiaFae moves.
		/// </summary>
		Fae_Encanto, Fae_PalabraDeHada, Fae_Glamour, Fae_Corr_JusticiaFeerica, Fae_Corr_Cambiazo, Fae_Drama, Fae_Unico_Corte,
		/// <summary>
		/// Values 31 to 36; six members, with no unique move. SeguirElRastro rolls Mind, while
		/// Emboscada and Drama roll Blood.
		/// </summary>
		Hunter_SeguirElRastro, Hunter_Emboscada, Hunter_ConozcoATuClase, Hunter_Corr_Obsesion, Hunter_Corr_Trofeos, Hunter_Drama,
		/// <summary>
		/// Values 37 to 43; seven members, ending with Imp_Unico_Negocio. Imp is the only archetype
		/// whose moves roll circle attributes: Night for MercadoNegro and Power for Drama.
		/// </summary>
		Imp_HacerNegocios, Imp_MercadoNegro, Imp_Cobrador, Imp_Corr_ComprarAlmas, Imp_Corr_FuegoInfernal, Imp_Drama, Imp_Unico_Negocio,
		/// <summary>
		/// Values 44 to 49; six members, with no unique move. Vision rolls Mind, while
		/// LeerElDestino and Drama roll Soul.
		/// </summary>
		Oracle_Vision, Oracle_LeerElDestino, Oracle_Presentimiento, Oracle_Corr_Profecia, Oracle_Corr_OjosOscuros, Oracle_Drama,
		/// <summary>
		/// Values 50 to 56; seven members, ending with Spectre_Unico_Ataduras. Atravesar, Poseer
		/// and Drama roll Soul; Aparicion rolls Heart.
		/// </summary>
		Spectre_Atravesar, Spectre_Poseer, Spectre_Aparicion, Spectre_Corr_RobarCalor, Spectre_Corr_Rencor, Spectre_Drama, Spectre_Unico_Ataduras,
		/// <summary>
		/// Values 57 to 63; seven members, ending with Sworn_Unico_Orden. Only Escudo (Blood) and
		/// Drama (Heart) roll.
		/// </summary>
		Sworn_Escudo, Sworn_FielAlJuramento, Sworn_ArmasConsagradas, Sworn_Corr_Celo, Sworn_Corr_TorcerElJuramento, Sworn_Drama, Sworn_Unico_Orden,
		/// <summary>
		/// Values 64 to 69; six members, with no unique move. FormaDemoniaca rolls Blood with four
		/// options, Susurros rolls Mind and Drama rolls Soul.
		/// </summary>
		Tainted_FormaDemoniaca, Tainted_Susurros, Tainted_PielDura, Tainted_Corr_Servir, Tainted_Corr_Tentar, Tainted_Drama,
		/// <summary>
		/// Values 70 to 76; seven members, ending with Vamp_Unico_Red. Alimentarse rolls Blood,
		/// MiradaHipnotica rolls Heart and Drama rolls Soul.
		/// </summary>
		Vamp_Alimentarse, Vamp_MiradaHipnotica, Vamp_NoMuerto, Vamp_Corr_Desangrar, Vamp_Corr_VinculoDeSangre, Vamp_Drama, Vamp_Unico_Red,
		/// <summary>
		/// Values 77 to 82; six members, with no unique move. Taller rolls Mind, ViejosAmigos rolls
		/// Heart and Drama rolls Blood.
		/// </summary>
		Veteran_Taller, Veteran_ViejosAmigos, Veteran_Consejo, Veteran_Corr_ViejosHabitos, Veteran_Corr_ManoDura, Veteran_Drama,
		/// <summary>
		/// Values 83 to 89; seven members, ending with Wizard_Unico_Santuario. Hechizo rolls Mind
		/// with three options. The three Magia moves below also belong to Wizard.
		/// </summary>
		Wizard_Hechizo, Wizard_SentirLaMagia, Wizard_Erudito, Wizard_Corr_MagiaDeSangre, Wizard_Corr_Pacto, Wizard_Drama, Wizard_Unico_Santuario,
		/// <summary>
		/// Values 90 to 96; seven members, ending with Wolf_Unico_Territorio. CambiarDeForma rolls
		/// Blood with four options, Olfato rolls Mind, Manada rolls Heart and Drama rolls Blood.
		/// </summary>
		Wolf_CambiarDeForma, Wolf_Olfato, Wolf_Manada, Wolf_Corr_SedDeCaza, Wolf_Corr_LunaLlena, Wolf_Drama, Wolf_Unico_Territorio,
		// magia
		MagiaFae_Hechizo, MagiaFae_Sendero,
		/// <summary>
		/// Values 99 to 101; MagiaFae_Hechizo and MagiaFae_Sendero above are 97 and 98, both Fae
		/// and both rolling Soul. These three are Wizard's MageMagic moves: two roll Mind and
		/// Invocacion rolls Soul.
		/// </summary>
		Magia_CirculoDeProteccion, Magia_Adivinacion, Magia_Invocacion,
		// ciudad y facciones
		Ciudad1_Vigilar, Ciudad1_EcharUnCable, Ciudad1_BuscarseLaVida,
		/// <summary>
		/// Values 105 to 107; the Ciudad1 row above is 102 to 104. All are CityMoveStatus2,
		/// archetype All, with no roll.
		/// </summary>
		Ciudad2_MoverHilos, Ciudad2_Sabotear, Ciudad2_Cumbre,
		/// <summary>
		/// Values 108 to 111, the last members. All are FactionPhaseCityMove, archetype All, with
		/// no roll.
		/// </summary>
		Faccion_Expandirse, Faccion_Atacar, Faccion_Conspirar, Faccion_Replegarse,
	}

	/// <summary>
	/// M takes id, type, archetype, title and trigger text, then an optional roll and the 10+, 7–9
	/// and 6− texts. Any further strings become PreCondition options. Because options are a params
	/// array after those optional texts, a move with options must give all three texts, as
	/// D_CobrarUnaDeuda does with empty ones. The lists are mutable instance properties on one
	/// shared service, so any change made through them is seen by every user.
	/// </summary>
	public class USMovesService
	{
		// id, tipo, libreto, título, cuándo se activa, tirada, 10+, 7-9, 6-, opciones
		private static USMove M(USMoveIDs id, MovementTypes type, AvailableArchetypes arch, string title, string text,
			USAttributes? roll = null, string ok = "", string mid = "", string bad = "", params string[] options) =>
			new USMove { ID = id, TypeOfMovement = type, Archetipe = arch, Tittle = title, Roll = roll, Success = ok, Partial = mid, Fail = bad, PreCondition = new() { Text = text, Options = options.ToList() } };

		/// <summary>
		/// Builds the Liberar poder move for one archetype. The twelve copies are identical except
		/// for Archetipe. None sets TypeOfMovement, so they count as BasicMovements, the enum's
		/// first member. Each call returns a new object, so the copies share no state.
		/// </summary>
		private static USMove LiberarPoder(AvailableArchetypes arch) => new USMove
		{
			ID = USMoveIDs.B_LiberarPoder, Archetipe = arch, Tittle = "Liberar poder", Roll = Soul,
			PreCondition = new() { Text = "Cuando dejas salir tu verdadera naturaleza, tira +Espíritu." },
			Success = "Elige una de tus opciones sin coste.",
			Partial = "Elige una, pero marca Corrupción.",
			Fail = "Marca Corrupción y el MC hace su jugada."
		};

		// raw2d6 and each archetype's Liberar poder: looked up by ID, listed in no section
		private readonly List<USMove> Unlisted = new()
		{
			new USMove { ID = USMoveIDs.raw2d6, Tittle = "Tirada de 2d6", PreCondition = new() { Text = "Una tirada de 2d6 sin movimiento." } },
			LiberarPoder(Aware), LiberarPoder(Fae), LiberarPoder(Hunter), LiberarPoder(Imp),
			LiberarPoder(Oracle), LiberarPoder(Spectre), LiberarPoder(Sworn), LiberarPoder(Tainted),
			LiberarPoder(Vamp), LiberarPoder(Veteran), LiberarPoder(Wizard), LiberarPoder(Wolf),
		};

		/// <summary>
		/// Order matters here in two ways. GetMovement searches this list before Unlisted and
		/// returns the first match. GetInitialMovesIDsByArchetype returns the first archetype move
		/// of each archetype, which is the first line of that archetype's block. Sections follow
		/// the enum: basics, circle, debts, the twelve archetype blocks, the two magic groups, then
		/// the city and faction-turn moves, 110 entries in all. No entry sets IsImproved, so every
		/// move starts unimproved.
		/// </summary>
		public List<USMove> AllMovements { get; } = new()
		{
			// Básicos
			M(USMoveIDs.B_EscaparseDeUnaSituacion, BasicMovements, All, "Escapar de una situación", "Cuando intentas salir de un aprieto, tira +Sangre.", Blood,
				"Sales limpio.", "Sales, pero elige un precio.", "No escapas; el MC hace su jugada.",
				"Dejas algo atrás", "Alguien te sigue", "Sales herido"),
			M(USMoveIDs.B_DesatarUnAtaque, BasicMovements, All, "Desatar un ataque", "Cuando atacas para hacer daño, tira +Sangre.", Blood,
				"Haces tu daño y eliges dos.", "Haces tu daño, recibes daño y eliges uno.", "El golpe sale mal y te devuelven el ataque.",
				"Haces +1 de daño", "Lo haces retroceder", "No recibes daño", "Le quitas algo"),
			M(USMoveIDs.B_PersuadirPNJ, BasicMovements, All, "Persuadir a un PNJ", "Cuando intentas convencer a un PNJ con razones, encanto o promesas, tira +Corazón.", Heart,
				"Acepta, quizá a cambio de algo razonable.", "Acepta si le das una Deuda o algo que quiera ya.", "Se niega y la relación se enfría."),
			M(USMoveIDs.B_CalarAAlguien, BasicMovements, All, "Calar a alguien", "Cuando observas a alguien en una conversación tensa, tira +Corazón.", Heart,
				"Haz dos preguntas.", "Haz una pregunta.", "Te equivocas o se da cuenta de lo que haces.",
				"¿Qué quiere de verdad?", "¿Me está mintiendo?", "¿Qué teme?", "¿Cómo lo pongo de mi parte?"),
			M(USMoveIDs.B_Investigar, BasicMovements, All, "Investigar", "Cuando examinas con calma un lugar o un misterio, tira +Mente.", Mind,
				"Haz tres preguntas.", "Haz una pregunta.", "Descubres algo, pero alguien se fija en ti.",
				"¿Qué ocurrió aquí?", "¿Quién está detrás?", "¿Qué me puede servir?", "¿Qué peligro acecha?"),
			M(USMoveIDs.B_ActuarBajoPresion, BasicMovements, All, "Actuar bajo presión", "Cuando haces algo difícil con el peligro encima, tira +Mente.", Mind,
				"Lo consigues.", "Lo consigues a medias o con un coste.", "Fallas y la situación empeora."),
			M(USMoveIDs.B_ResistirLoSobrenatural, BasicMovements, All, "Resistir lo sobrenatural", "Cuando algo sobrenatural intenta doblegar tu mente o tu alma, tira +Espíritu.", Soul,
				"Te resistes y sabes de dónde viene.", "Te resistes, pero quedas tocado: -1 adelante.", "Cedes; el MC dice cómo."),
			M(USMoveIDs.B_AyudarOEstorbar, BasicMovements, All, "Ayudar o estorbar", "Cuando ayudas o estorbas a otro PJ, tira 2d6 + el Círculo en el que está: con 7+ le das +1 o -2; con 7-9 también te expones."),

			// Círculo
			M(USMoveIDs.C_PatearLasCalles, FactionMovement, All, "Patear las calles", "Cuando buscas algo o a alguien entre la gente corriente, tira +Mortalidad.", Mortality,
				"Lo encuentras sin problemas.", "Lo encuentras, pero cuesta, tarda o se corre la voz.", "Te metes en un lío."),
			M(USMoveIDs.C_Liarla, FactionMovement, All, "Liarla", "Cuando usas la violencia o la amenaza para conseguir algo de la noche, tira +Noche.", Night,
				"Lo consigues y eliges dos.", "Lo consigues y eliges uno.", "Se te va de las manos.",
				"No hay heridos graves", "Nadie te reconoce", "Quedan intimidados", "No dejas rastro"),
			M(USMoveIDs.C_SoltarUnNombre, FactionMovement, All, "Soltar un nombre", "Cuando usas el nombre de alguien poderoso para abrirte paso, tira +Poder.", Power,
				"Funciona y te abren la puerta.", "Funciona, pero alguien se lo contará.", "No te creen, o el dueño del nombre se entera."),
			M(USMoveIDs.C_LugarDePoder, FactionMovement, All, "Indagar en un lugar de poder", "Cuando buscas secretos en un lugar cargado de magia, tira +Velo.", Veil,
				"Haz dos preguntas al MC sobre el lugar.", "Haz una, y algo nota tu presencia.", "Algo del lugar se fija en ti."),

			// Deudas
			M(USMoveIDs.D_HacerUnFavor, DebtMovements, All, "Hacer un favor", "Cuando haces algo importante por alguien, te debe una Deuda."),
			M(USMoveIDs.D_CobrarUnaDeuda, DebtMovements, All, "Cobrar una Deuda", "Cuando gastas una Deuda que te deben, pide una de estas cosas:", null, "", "", "",
				"Que te ayude o te deje pasar", "Que te diga la verdad", "Que no te ataque ahora", "Que dé +1 o -2 a una tirada", "Un favor a la altura de la Deuda"),
			M(USMoveIDs.D_SaldarUnaDeuda, DebtMovements, All, "Saldar una Deuda", "Cuando cumples lo que debías, borra la Deuda. Si pagas de más, pide una a cambio."),
			M(USMoveIDs.D_NegarseAPagar, DebtMovements, All, "Negarse a pagar", "Cuando te niegas a saldar una Deuda que te reclaman, tira +Corazón.", Heart,
				"Te niegas sin consecuencias por ahora.", "Te niegas, pero elige un precio.", "Pagas, o te lo harán pagar caro.",
				"Marcas Corrupción", "Pierdes prestigio en tu Círculo", "Te ganas un enemigo"),

			// El Consciente
			M(USMoveIDs.Aware_MeterLasNarices, ArchetipeMovement, Aware, "Meter las narices", "Cuando investigas a alguien con tus contactos, archivos o redes, tira +Mente.", Mind,
				"Descubres dos cosas útiles.", "Descubres una, y alguien sabe que preguntas.", "Te pillan husmeando."),
			M(USMoveIDs.Aware_Apanos, ArchetipeMovement, Aware, "Apaños", "Cuando improvisas un arreglo o un cacharro con lo que tienes, tira +Mente.", Mind,
				"Funciona bien.", "Funciona una vez o con un fallo.", "Se rompe en el peor momento."),
			M(USMoveIDs.Aware_CaraConocida, ArchetipeMovement, Aware, "Cara conocida", "Al persuadir a un mortal, puedes tirar +Mortalidad en vez de +Corazón."),
			M(USMoveIDs.Aware_Corr_Reliquia, CorruptionMovement, Aware, "Jugar con fuego", "Cuando usas un objeto sobrenatural que no entiendes, marca Corrupción y obtén +1 adelante."),
			M(USMoveIDs.Aware_Corr_VenderSecretos, CorruptionMovement, Aware, "Vender secretos", "Cuando vendes el secreto de un amigo, marca Corrupción; el comprador te debe una Deuda."),
			M(USMoveIDs.Aware_Drama, DramaticMovement, Aware, "Lo vi venir", "Cuando revelas que te habías preparado para esto, tira +Mente.", Mind,
				"Tenías justo lo necesario.", "Tenías algo, pero no basta del todo.", "Tu plan tenía un agujero."),

			// El Hada
			M(USMoveIDs.Fae_Encanto, ArchetipeMovement, Fae, "Encanto feérico", "Cuando deslumbras a un mortal con tu gracia, tira +Corazón.", Heart,
				"Hará lo que pidas sin dudar.", "Lo hará, pero luego se preguntará por qué.", "Ve lo que eres de verdad."),
			M(USMoveIDs.Fae_PalabraDeHada, ArchetipeMovement, Fae, "Palabra de hada", "Cuando alguien te promete algo en serio, sella la promesa: si la rompe, te debe dos Deudas."),
			M(USMoveIDs.Fae_Glamour, ArchetipeMovement, Fae, "Glamour", "Cuando cambias tu aspecto o el de algo con una ilusión, tira +Espíritu.", Soul,
				"La ilusión dura hasta que la deshagas.", "Dura una escena o hasta que alguien la toque.", "Se deshace en el peor momento."),
			M(USMoveIDs.Fae_Corr_JusticiaFeerica, CorruptionMovement, Fae, "Justicia feérica", "Cuando castigas sin piedad a quien rompió su palabra, marca Corrupción y haz +2 de daño."),
			M(USMoveIDs.Fae_Corr_Cambiazo, CorruptionMovement, Fae, "Cambiazo", "Cuando robas a un mortal un recuerdo, un nombre o su voz, marca Corrupción y quédatelo."),
			M(USMoveIDs.Fae_Drama, DramaticMovement, Fae, "La Corte reclama", "Cuando tu Corte te exige cumplir con tu deber, tira +Espíritu.", Soul,
				"Cumples a tu manera.", "Cumples, pero alguien querido paga el precio.", "Fallas a tu Corte y lo sabrán."),
			M(USMoveIDs.Fae_Unico_Corte, UniqueMove, Fae, "Deber a la Corte", "Cuando sirves a tu Corte, ganas una Deuda con ella; cuando la desobedeces, marca Corrupción."),

			// El Cazador
			M(USMoveIDs.Hunter_SeguirElRastro, ArchetipeMovement, Hunter, "Seguir el rastro", "Cuando persigues a una presa sobrenatural, tira +Mente.", Mind,
				"Sabes dónde está y cómo llegar.", "Sabes dónde estará, pero llegas tarde o haciendo ruido.", "Ella te encuentra antes."),
			M(USMoveIDs.Hunter_Emboscada, ArchetipeMovement, Hunter, "Emboscada", "Cuando atacas a una presa que no te espera, tira +Sangre.", Blood,
				"Haces +2 de daño y te retiras si quieres.", "Haces tu daño, pero quedas a la vista.", "La trampa era para ti."),
			M(USMoveIDs.Hunter_ConozcoATuClase, ArchetipeMovement, Hunter, "Conozco a los de tu clase", "Cuando ves de cerca a una criatura, pregunta al MC cuál es su punto débil."),
			M(USMoveIDs.Hunter_Corr_Obsesion, CorruptionMovement, Hunter, "Obsesión", "Cuando antepones la caza a un inocente, marca Corrupción y obtén +1 continuo contra esa presa."),
			M(USMoveIDs.Hunter_Corr_Trofeos, CorruptionMovement, Hunter, "Trofeos", "Cuando tomas un trofeo de una criatura muerta, marca Corrupción y usa uno de sus poderes una escena."),
			M(USMoveIDs.Hunter_Drama, DramaticMovement, Hunter, "La última cacería", "Cuando juras acabar con tu enemigo cueste lo que cueste, tira +Sangre.", Blood,
				"Lo tienes a tu merced.", "Lo alcanzas, pero a un alto coste.", "Escapa y se lleva algo tuyo."),

			// El Diablillo
			M(USMoveIDs.Imp_HacerNegocios, ArchetipeMovement, Imp, "Hacer negocios", "Cuando ofreces un trato a alguien necesitado, tira +Corazón.", Heart,
				"Acepta y te debe dos Deudas.", "Acepta, pero pide algo más.", "El trato te sale caro."),
			M(USMoveIDs.Imp_MercadoNegro, ArchetipeMovement, Imp, "Mercado negro", "Cuando buscas algo ilegal o raro, tira +Noche.", Night,
				"Lo consigues a buen precio.", "Lo consigues, pero debes una Deuda.", "Te timan o te vigilan."),
			M(USMoveIDs.Imp_Cobrador, ArchetipeMovement, Imp, "Cobrador", "Cuando cobras una Deuda, pide una cosa más de la lista."),
			M(USMoveIDs.Imp_Corr_ComprarAlmas, CorruptionMovement, Imp, "Comprar lo invendible", "Cuando compras un año de vida, un nombre o un alma, marca Corrupción y gana una Deuda."),
			M(USMoveIDs.Imp_Corr_FuegoInfernal, CorruptionMovement, Imp, "Fuego infernal", "Cuando desatas el fuego del Infierno, marca Corrupción y haz 3 de daño a todo lo cercano."),
			M(USMoveIDs.Imp_Drama, DramaticMovement, Imp, "El negocio se hunde", "Cuando tu negocio está en peligro, tira +Poder.", Power,
				"Lo salvas y sales reforzado.", "Lo salvas, pero debes una Deuda a alguien.", "Lo pierdes o cae en otras manos."),
			M(USMoveIDs.Imp_Unico_Negocio, UniqueMove, Imp, "Tu negocio", "Al empezar la sesión, tu negocio te da un recurso o un problema; el MC decide cuál."),

			// El Oráculo
			M(USMoveIDs.Oracle_Vision, ArchetipeMovement, Oracle, "Visiones", "Cuando buscas una visión sobre alguien o un lugar, tira +Mente.", Mind,
				"Visión clara y +1 adelante al actuar sobre ella.", "Visión confusa.", "Ves algo terrible, y eso te ve a ti."),
			M(USMoveIDs.Oracle_LeerElDestino, ArchetipeMovement, Oracle, "Leer el destino", "Cuando lees el destino de otro PJ, tira +Espíritu.", Soul,
				"Obtiene +1 continuo para cumplirlo o evitarlo.", "Obtiene +1 adelante.", "Le cuentas algo que le pesa."),
			M(USMoveIDs.Oracle_Presentimiento, ArchetipeMovement, Oracle, "Presentimiento", "Al entrar en un lugar peligroso, el MC te dice cuál es la peor amenaza."),
			M(USMoveIDs.Oracle_Corr_Profecia, CorruptionMovement, Oracle, "Profecía forzada", "Cuando empujas a alguien a cumplir tu profecía, marca Corrupción y se cumple."),
			M(USMoveIDs.Oracle_Corr_OjosOscuros, CorruptionMovement, Oracle, "Ojos oscuros", "Cuando pides una visión a un poder oscuro, marca Corrupción y el MC responde con sinceridad."),
			M(USMoveIDs.Oracle_Drama, DramaticMovement, Oracle, "Lo que tenía que pasar", "Cuando una visión tuya empieza a cumplirse, tira +Espíritu.", Soul,
				"Puedes cambiar el final.", "Lo cambias, pero alguien paga.", "Se cumple tal como lo viste."),

			// El Espectro
			M(USMoveIDs.Spectre_Atravesar, ArchetipeMovement, Spectre, "Atravesar", "Cuando cruzas paredes o te desvaneces, tira +Espíritu.", Soul,
				"Pasas sin que nadie lo note.", "Pasas, pero dejas un rastro de frío.", "Te quedas atrapado a medias."),
			M(USMoveIDs.Spectre_Poseer, ArchetipeMovement, Spectre, "Poseer", "Cuando entras en el cuerpo de alguien, tira +Espíritu.", Soul,
				"Lo controlas una escena.", "Lo controlas, pero se resiste en un mal momento.", "Te expulsa y te hace daño."),
			M(USMoveIDs.Spectre_Aparicion, ArchetipeMovement, Spectre, "Aparición", "Cuando te manifiestas para asustar a alguien, tira +Corazón.", Heart,
				"Huye o hace lo que pidas.", "Se asusta, pero reacciona mal.", "No se asusta; se enfada."),
			M(USMoveIDs.Spectre_Corr_RobarCalor, CorruptionMovement, Spectre, "Robar calor", "Cuando sorbes la vida de un mortal, marca Corrupción y sana 2 de daño."),
			M(USMoveIDs.Spectre_Corr_Rencor, CorruptionMovement, Spectre, "Rencor eterno", "Cuando atacas a quien causó tu muerte, marca Corrupción y haz +2 de daño."),
			M(USMoveIDs.Spectre_Drama, DramaticMovement, Spectre, "Asunto pendiente", "Cuando estás cerca de cerrar lo que te ata a este mundo, tira +Espíritu.", Soul,
				"Lo cierras en paz.", "Lo cierras, pero algo se rompe.", "Se aleja y te duele."),
			M(USMoveIDs.Spectre_Unico_Ataduras, UniqueMove, Spectre, "Ataduras", "Cuando uno de tus lazos con los vivos corre peligro, obtén +1 continuo para protegerlo."),

			// El Juramentado
			M(USMoveIDs.Sworn_Escudo, ArchetipeMovement, Sworn, "Escudo", "Cuando te interpones entre el peligro y alguien a quien proteges, tira +Sangre.", Blood,
				"Lo proteges y no te hieren.", "Lo proteges, pero recibes el daño.", "No llegas a tiempo."),
			M(USMoveIDs.Sworn_FielAlJuramento, ArchetipeMovement, Sworn, "Fiel al juramento", "Cuando actúas para cumplir tu juramento, obtén +1 adelante."),
			M(USMoveIDs.Sworn_ArmasConsagradas, ArchetipeMovement, Sworn, "Armas consagradas", "Tus armas hacen +1 de daño a los enemigos de tu juramento."),
			M(USMoveIDs.Sworn_Corr_Celo, CorruptionMovement, Sworn, "Celo", "Cuando castigas sin pruebas en nombre de tu juramento, marca Corrupción y haz +2 de daño."),
			M(USMoveIDs.Sworn_Corr_TorcerElJuramento, CorruptionMovement, Sworn, "Torcer el juramento", "Cuando reinterpretas tu juramento para justificarte, marca Corrupción y actúa sin castigo."),
			M(USMoveIDs.Sworn_Drama, DramaticMovement, Sworn, "Dilema", "Cuando tu juramento choca con tu corazón, tira +Corazón.", Heart,
				"Encuentras un camino que honra a ambos.", "Eliges uno y pierdes algo del otro.", "Fallas a los dos."),
			M(USMoveIDs.Sworn_Unico_Orden, UniqueMove, Sworn, "Tu orden", "Cuando pides ayuda a quienes comparten tu juramento, te la dan, pero te encargan una tarea."),

			// El Corrupto
			M(USMoveIDs.Tainted_FormaDemoniaca, ArchetipeMovement, Tainted, "Forma demoníaca", "Cuando dejas salir tu forma demoníaca, tira +Sangre.", Blood,
				"Elige dos.", "Elige uno y marca Corrupción.", "Pierdes el control una escena.",
				"Haces +1 de daño", "Tienes 1 de armadura", "Aterras a los mortales", "Te mueves muy rápido"),
			M(USMoveIDs.Tainted_Susurros, ArchetipeMovement, Tainted, "Susurros", "Cuando preguntas algo a tu patrón, tira +Mente.", Mind,
				"Te responde con claridad.", "Te responde, pero pide algo.", "Te responde con una orden."),
			M(USMoveIDs.Tainted_PielDura, ArchetipeMovement, Tainted, "Piel dura", "Tienes 1 de armadura contra armas mortales."),
			M(USMoveIDs.Tainted_Corr_Servir, CorruptionMovement, Tainted, "Servir al patrón", "Cuando cumples una orden de tu patrón que daña a un inocente, marca Corrupción y borra una Deuda con él."),
			M(USMoveIDs.Tainted_Corr_Tentar, CorruptionMovement, Tainted, "Tentar", "Cuando ofreces un poder prohibido a alguien, marca Corrupción; si acepta, te debe dos Deudas."),
			M(USMoveIDs.Tainted_Drama, DramaticMovement, Tainted, "La factura", "Cuando tu patrón viene a cobrar, tira +Espíritu.", Soul,
				"Negocias un aplazamiento.", "Pagas con algo que aprecias.", "Se cobra lo que quiere."),

			// El Vampiro
			M(USMoveIDs.Vamp_Alimentarse, ArchetipeMovement, Vamp, "Alimentarse", "Cuando bebes la sangre de alguien, tira +Sangre.", Blood,
				"Sana 2 de daño y +1 adelante.", "Sana 1, pero la víctima lo recordará.", "Te descontrolas o te descubren."),
			M(USMoveIDs.Vamp_MiradaHipnotica, ArchetipeMovement, Vamp, "Mirada hipnótica", "Cuando miras a un mortal a los ojos para dominarlo, tira +Corazón.", Heart,
				"Obedece una orden sencilla.", "Obedece, pero algo recordará.", "Se resiste y te teme."),
			M(USMoveIDs.Vamp_NoMuerto, ArchetipeMovement, Vamp, "No-muerto", "Ignora la primera herida de cada escena, salvo fuego, sol o estaca."),
			M(USMoveIDs.Vamp_Corr_Desangrar, CorruptionMovement, Vamp, "Desangrar", "Cuando bebes hasta matar, marca Corrupción y sana todo el daño."),
			M(USMoveIDs.Vamp_Corr_VinculoDeSangre, CorruptionMovement, Vamp, "Vínculo de sangre", "Cuando das tu sangre a un mortal para atarlo, marca Corrupción; te servirá fielmente."),
			M(USMoveIDs.Vamp_Drama, DramaticMovement, Vamp, "La Bestia", "Cuando el hambre te domina delante de alguien querido, tira +Espíritu.", Soul,
				"Te contienes.", "Te contienes, pero le haces daño o te ve tal cual eres.", "La Bestia se alimenta."),
			M(USMoveIDs.Vamp_Unico_Red, UniqueMove, Vamp, "Tu red", "Cuando pides ayuda a los mortales que dependen de ti, te ayudan, pero ganan una Deuda contigo."),

			// El Veterano
			M(USMoveIDs.Veteran_Taller, ArchetipeMovement, Veteran, "Manos al taller", "Cuando fabricas o reparas algo en tu taller, tira +Mente.", Mind,
				"Queda listo y mejorado.", "Queda listo, pero tarda, cuesta o falla algo.", "No funciona y algo se rompe."),
			M(USMoveIDs.Veteran_ViejosAmigos, ArchetipeMovement, Veteran, "Viejos amigos", "Cuando recurres a un conocido de tus viejos tiempos, tira +Corazón.", Heart,
				"Te ayuda sin pedir nada.", "Te ayuda, pero te cobra una Deuda.", "Te ha traicionado."),
			M(USMoveIDs.Veteran_Consejo, ArchetipeMovement, Veteran, "Consejo", "Cuando otro PJ sigue tu consejo, obtiene +1 adelante."),
			M(USMoveIDs.Veteran_Corr_ViejosHabitos, CorruptionMovement, Veteran, "Viejos hábitos", "Cuando vuelves a lo que hacías antes de retirarte, marca Corrupción y obtén +1 continuo esa escena."),
			M(USMoveIDs.Veteran_Corr_ManoDura, CorruptionMovement, Veteran, "Mano dura", "Cuando obligas a otro PJ a seguir tu plan, marca Corrupción; si se niega, -1 adelante."),
			M(USMoveIDs.Veteran_Drama, DramaticMovement, Veteran, "Un último trabajo", "Cuando te arrastran de vuelta a la acción, tira +Sangre.", Blood,
				"Aún lo tienes.", "Lo logras, pero te pasa factura.", "Ya no eres el que eras."),

			// El Mago
			M(USMoveIDs.Wizard_Hechizo, ArchetipeMovement, Wizard, "Lanzar un hechizo", "Cuando lanzas un hechizo sencillo, tira +Mente.", Mind,
				"Funciona como quieres.", "Funciona, pero elige uno.", "Se descontrola.",
				"Te cuesta algo", "El efecto es menor", "Llama la atención"),
			M(USMoveIDs.Wizard_SentirLaMagia, ArchetipeMovement, Wizard, "Sentir la magia", "Cuando buscas rastros de magia, tira +Espíritu.", Soul,
				"Sabes qué es, de quién y dónde.", "Sabes que está ahí y algo más.", "La magia te nota a ti."),
			M(USMoveIDs.Wizard_Erudito, ArchetipeMovement, Wizard, "Erudito", "Cuando consultas tus libros, el MC te dice algo útil y cierto del tema."),
			M(USMoveIDs.Wizard_Corr_MagiaDeSangre, CorruptionMovement, Wizard, "Magia de sangre", "Cuando usas la sangre de otro en tu magia, marca Corrupción y elige un efecto extra."),
			M(USMoveIDs.Wizard_Corr_Pacto, CorruptionMovement, Wizard, "Pacto oscuro", "Cuando invocas a un ser del otro lado para que te sirva, marca Corrupción; te obedece una escena."),
			M(USMoveIDs.Wizard_Drama, DramaticMovement, Wizard, "Gran ritual", "Cuando realizas un ritual de gran poder, tira +Mente.", Mind,
				"Sale como esperabas.", "Sale, pero con un efecto secundario.", "Abres algo que no sabes cerrar."),
			M(USMoveIDs.Wizard_Unico_Santuario, UniqueMove, Wizard, "Tu santuario", "Dentro de tu santuario tienes +1 a tus hechizos y nadie entra sin tu permiso."),

			// El Lobo
			M(USMoveIDs.Wolf_CambiarDeForma, ArchetipeMovement, Wolf, "Cambiar de forma", "Cuando adoptas tu forma de lobo, tira +Sangre.", Blood,
				"Cambias a voluntad y eliges dos.", "Cambias y eliges uno.", "La bestia toma el control.",
				"Garras: +1 de daño", "Pelaje: 1 de armadura", "Sentidos agudos", "Velocidad"),
			M(USMoveIDs.Wolf_Olfato, ArchetipeMovement, Wolf, "Olfato", "Cuando sigues un rastro por el olor, tira +Mente.", Mind,
				"Lo sigues hasta el final.", "Lo sigues, pero lo pierdes cerca.", "Te lleva a otro sitio."),
			M(USMoveIDs.Wolf_Manada, ArchetipeMovement, Wolf, "La manada", "Cuando pides ayuda a tu manada, tira +Corazón.", Heart,
				"Acuden en masa.", "Acuden unos pocos y piden algo.", "Nadie responde."),
			M(USMoveIDs.Wolf_Corr_SedDeCaza, CorruptionMovement, Wolf, "Sed de caza", "Cuando persigues y hieres a alguien que huye, marca Corrupción y haz +2 de daño."),
			M(USMoveIDs.Wolf_Corr_LunaLlena, CorruptionMovement, Wolf, "Luna llena", "Cuando te entregas del todo a la bestia, marca Corrupción y sana todo el daño."),
			M(USMoveIDs.Wolf_Drama, DramaticMovement, Wolf, "Defender el territorio", "Cuando un intruso amenaza tu territorio, tira +Sangre.", Blood,
				"Lo expulsas y todos se enteran.", "Lo expulsas, pero hay daños.", "Te gana terreno."),
			M(USMoveIDs.Wolf_Unico_Territorio, UniqueMove, Wolf, "Tu territorio", "Cuando vuelves a tu territorio, pregunta al MC qué ha cambiado y quién ha pasado."),

			// Magia de hadas
			M(USMoveIDs.MagiaFae_Hechizo, FaeMagic, Fae, "Hechizo de hada", "Cuando lanzas magia feérica sobre quien te hizo una promesa, tira +Espíritu.", Soul,
				"Funciona como quieres.", "Funciona, pero la promesa se consume.", "La magia se vuelve contra ti."),
			M(USMoveIDs.MagiaFae_Sendero, FaeMagic, Fae, "Sendero feérico", "Cuando abres un paso hacia el reino de las hadas, tira +Espíritu.", Soul,
				"Llegas adonde querías.", "Llegas, pero algo te sigue.", "Te pierdes entre mundos."),

			// Magia de magos
			M(USMoveIDs.Magia_CirculoDeProteccion, MageMagic, Wizard, "Círculo de protección", "Cuando trazas un círculo de protección, tira +Mente.", Mind,
				"Nada sobrenatural lo cruza.", "Aguanta una escena o un golpe.", "Se rompe al primer empujón."),
			M(USMoveIDs.Magia_Adivinacion, MageMagic, Wizard, "Adivinación", "Cuando buscas algo o a alguien con magia, tira +Mente.", Mind,
				"Sabes dónde está.", "Sabes más o menos dónde.", "Te encuentra a ti."),
			M(USMoveIDs.Magia_Invocacion, MageMagic, Wizard, "Invocación", "Cuando llamas a un espíritu para preguntarle, tira +Espíritu.", Soul,
				"Responde a dos preguntas.", "Responde a una y pide algo.", "Viene otra cosa."),

			// Ciudad, estatus 1
			M(USMoveIDs.Ciudad1_Vigilar, CityMoveStatus1, All, "Vigilar", "Observas a una facción o a un PNJ; el MC te dirá qué ha hecho este turno."),
			M(USMoveIDs.Ciudad1_EcharUnCable, CityMoveStatus1, All, "Echar un cable", "Ayudas a una facción de tu Círculo: mejora un poco y te debe una Deuda."),
			M(USMoveIDs.Ciudad1_BuscarseLaVida, CityMoveStatus1, All, "Buscarse la vida", "Consigues un recurso menor (dinero, equipo o un contacto) para la sesión."),

			// Ciudad, estatus 2
			M(USMoveIDs.Ciudad2_MoverHilos, CityMoveStatus2, All, "Mover hilos", "Empujas a una facción a crecer o a menguar este turno."),
			M(USMoveIDs.Ciudad2_Sabotear, CityMoveStatus2, All, "Sabotear", "Frustras los planes de una facción; sufre un revés, pero quizá sepa que fuiste tú."),
			M(USMoveIDs.Ciudad2_Cumbre, CityMoveStatus2, All, "Convocar una cumbre", "Reúnes a dos facciones para negociar al principio de la sesión."),

			// Turno de facciones (MC)
			M(USMoveIDs.Faccion_Expandirse, FactionPhaseCityMove, All, "Expandirse", "La facción gana territorio, miembros o recursos."),
			M(USMoveIDs.Faccion_Atacar, FactionPhaseCityMove, All, "Atacar a un rival", "La facción golpea a otra, que pierde fuerza o algo valioso."),
			M(USMoveIDs.Faccion_Conspirar, FactionPhaseCityMove, All, "Conspirar", "La facción prepara un plan en secreto; se revelará en partida."),
			M(USMoveIDs.Faccion_Replegarse, FactionPhaseCityMove, All, "Replegarse", "La facción cede terreno para proteger lo esencial."),
		};

		/// <summary>
		/// IDs are explicit and run from 1 to 25 without gaps. Each archetype has two entries,
		/// except Vamp, which has three (17 to 19). None and All have no entries.
		/// </summary>
		public List<LIO> AllLio { get; } = new()
		{
			new LIO { ID = 1, Archetype = Aware, Text = "Sabes algo que nadie debería saber." },
			new LIO { ID = 2, Archetype = Aware, Text = "Tienes a mano justo lo que hace falta." },
			new LIO { ID = 3, Archetype = Fae, Text = "Deslumbra a todos los presentes un instante." },
			new LIO { ID = 4, Archetype = Fae, Text = "Haz que una promesa rota duela de verdad." },
			new LIO { ID = 5, Archetype = Hunter, Text = "Hiere a una criatura aunque nada la dañe." },
			new LIO { ID = 6, Archetype = Hunter, Text = "Descubre dónde se esconde tu presa." },
			new LIO { ID = 7, Archetype = Imp, Text = "Haz aparecer algo que alguien desea." },
			new LIO { ID = 8, Archetype = Imp, Text = "Enciende un fuego infernal." },
			new LIO { ID = 9, Archetype = Oracle, Text = "Ve un instante del futuro cercano." },
			new LIO { ID = 10, Archetype = Oracle, Text = "Sabe qué teme alguien más que nada." },
			new LIO { ID = 11, Archetype = Spectre, Text = "Hazte invisible e intangible." },
			new LIO { ID = 12, Archetype = Spectre, Text = "Congela de miedo a quien te vea." },
			new LIO { ID = 13, Archetype = Sworn, Text = "Rodéate de una luz que repele el mal." },
			new LIO { ID = 14, Archetype = Sworn, Text = "Pregunta y oye solo la verdad." },
			new LIO { ID = 15, Archetype = Tainted, Text = "Muestra tu rostro demoníaco y aterra." },
			new LIO { ID = 16, Archetype = Tainted, Text = "Pide un favor a tu patrón." },
			new LIO { ID = 17, Archetype = Vamp, Text = "Hipnotiza a alguien que te mire a los ojos." },
			new LIO { ID = 18, Archetype = Vamp, Text = "Muévete más rápido de lo que ve el ojo." },
			new LIO { ID = 19, Archetype = Vamp, Text = "Sana 1 de daño al instante." },
			new LIO { ID = 20, Archetype = Veteran, Text = "Anticipa el próximo movimiento del enemigo." },
			new LIO { ID = 21, Archetype = Veteran, Text = "Saca de tu taller la herramienta justa." },
			new LIO { ID = 22, Archetype = Wizard, Text = "Lanza un hechizo sin preparación." },
			new LIO { ID = 23, Archetype = Wizard, Text = "Rompe un encantamiento ajeno." },
			new LIO { ID = 24, Archetype = Wolf, Text = "Cambia de forma al instante." },
			new LIO { ID = 25, Archetype = Wolf, Text = "Huele el miedo y la mentira." },
		};

		/// <summary>
		/// Forwards to the generic overload with TID = USMoveIDs, so the ID comparison is between
		/// two values of the same enum type.
		/// </summary>
		public USMove GetMovement(USMoveIDs id) => GetMovement<USMoveIDs>(id);

		/// <summary>
		/// Scans AllMovements, then Unlisted, and returns the first move whose ID equals id, or
		/// null when none does. Equals receives id boxed, and an enum's Equals is true only for the
		/// same enum type and value. So id must be a USMoveIDs: an int 6, though equal in value to
		/// B_Investigar, matches nothing and gives null. B_LiberarPoder always yields the Aware
		/// copy.
		/// </summary>
		public USMove GetMovement<TID>(TID id) => AllMovements.Concat(Unlisted).FirstOrDefault(x => x.ID.Equals(id));

		/// <summary>
		/// Does the same scan and also matches Archetipe, which is how a specific Liberar poder is
		/// found: (B_LiberarPoder, Fae) returns Fae's copy. Both arguments need their own enum
		/// types. A move listed under All is found only with All: (B_Investigar, Fae) gives null.
		/// </summary>
		public USMove GetMovement<TID, TArchetype>(TID id, TArchetype archetype) =>
			AllMovements.Concat(Unlisted).FirstOrDefault(x => x.ID.Equals(id) && x.Archetipe.Equals(archetype));

		/// <summary>
		/// Filters AllMovements to the ArchetipeMovement entries of this archetype and keeps the
		/// first one: Aware gives [Aware_MeterLasNarices] and Fae gives [Fae_Encanto]. Unlisted
		/// isn't searched. None or All give an empty list, since no archetype move has either.
		/// </summary>
		public List<USMoveIDs> GetInitialMovesIDsByArchetype(AvailableArchetypes archetype) =>
			AllMovements.Where(x => x.TypeOfMovement == MovementTypes.ArchetipeMovement && x.Archetipe == archetype).Take(1).Select(x => x.ID).ToList();
	}
}
