/*
 * Collects the game's shared identifiers and texts on one class, C. Other code can write
 * C.PLAYER_STATE_FALLEN or C.FAIL_TEXT[id] instead of bare numbers and strings. Each integer group
 * is a small gap-free range starting at 0 and serves as a state, type or index key. The string
 * constants hold French UI wording, and some of them carry {0} slots for string.Format. The fail
 * ids and the two fail arrays run in parallel, so all three must change together.
 */
using UnityEngine;


/// <summary>
/// Every member is const or static readonly, so callers read them through the type name and never
/// need an instance. Const values are copied into the calling code at compile time, so changing one
/// means rebuilding every reader.
/// </summary>
public class C : MonoBehaviour {
	// constant
	public const string FILENAME_SAVE				= "player.dat";
	
	//cheathack
	public const bool CHEAT							= false;
	
	// Avatar
	public const int AVATAR_UNDEFINED							= -1;
	public const int AVATAR_BOY									= 0;
	public const int AVATAR_GIRL								= 1;
	
	// Player State
	public const int PLAYER_STATE_NORMAL						= 0;
	public const int PLAYER_STATE_SWITCHINGLANE					= 1;
	public const int PLAYER_STATE_FALLEN						= 2;
	public const int PLAYER_STATE_BRAKING						= 3;
	public const int PLAYER_STATE_QTE_ELAN						= 4;
	public const int PLAYER_STATE_QTE_TRICK						= 5;
	public const int PLAYER_STATE_DEAD							= 6;
	public const int PLAYER_STATE_END							= 7;
	public const int PLAYER_STATE_SIGNALING						= 8;
	public const int PLAYER_STATE_REPERAGE						= 9;
	public const int PLAYER_STATE_QTE_GRIND						= 10;
	public const int PLAYER_STATE_QTE_VIRAGE					= 11;
	public const int PLAYER_STATE_ALERTING						= 12;
	public const int PLAYER_STATE_PHOTOGRAPHING					= 13;
	public const int PLAYER_STATE_QTE_PHOTO						= 14;
	
	// Rider State
	public const int RIDER_NORMAL								= 0;
	public const int RIDER_WAITING_BEFOREMODULE					= 1;
	public const int RIDER_SIGNALING_BEFOREMODULE				= 2;
	public const int RIDER_MODULE								= 3;
	public const int RIDER_WAITING_AFTERMODULE					= 4;
	public const int RIDER_RIDING								= 5;
	public const int RIDER_PREPARING_SIGNAL						= 6;
	public const int RIDER_ZOMBIE								= 7;
	public const int RIDER_WALKING								= 8;
	public const int RIDER_CLIMBING								= 9;
	
	// Module Part
	public const int MODULE_PART_ENTRY							= 0;
	public const int MODULE_PART_ELAN							= 1;
	public const int MODULE_PART_QTETRICK						= 2;
	public const int MODULE_PART_RECEPTION						= 3;
	public const int MODULE_PART_QTEGRIND						= 4;
	public const int MODULE_PART_TRANSITION						= 5;
	public const int MODULE_PART_RETABLISSEMENT					= 6;
	public const int MODULE_PART_JUMP							= 7;
	public const int MODULE_PART_QTEVIRAGE						= 8;

	// Result
	public const int RESULT_GREEN								= 0;
	public const int RESULT_RED									= 1;
	public const int RESULT_ORANGE								= 2;
	public const int RESULT_QUIT								= 3;
	
	// Module Type
	public const int MODULE_TYPE_JUMP							= 0;
	public const int MODULE_TYPE_RAIL							= 1;
	public const int MODULE_TYPE_BOX							= 2;
	public const int MODULE_TYPE_WHOOPS							= 3;
	public const int MODULE_TYPE_VIRAGE							= 4;
	
	// Sequence Chute Type
	public const int SEQUENCE_CHUTE_OBSTACLE					= 0;
	public const int SEQUENCE_CHUTE_MODULE						= 1;
	
	// Grab Type
	public const int GRAB_FRONT									= 0;
	public const int GRAB_BACK									= 1;
	public const int GRAB_ROTATION_180							= 2;
	public const int GRAB_ROTATION_360							= 3;
	public const int GRAB_CORK									= 4;
	public const int GRAB_RODEO									= 5;
	public const int GRAB_BIO									= 6;
	public const int GRAB_MISTY									= 7;
	
	// Screen
	public const string SCREEN_TITLE							= "ScreenTitle";
	public const string SCREEN_CREDITS							= "ScreenCredits";
	public const string SCREEN_AVATAR_SELECTION					= "ScreenAvatarSelection";
	public const string SCREEN_COOL_ZONE						= "ScreenCoolZone";
	public const string SCREEN_LEVELS							= "ScreenLevels";
	public const string SCREEN_GEAR								= "ScreenGear";
	public const string SCREEN_RULES							= "ScreenRules";
	public const string SCREEN_ALBUM							= "ScreenAlbum";
	public const string SCREEN_END								= "ScreenEnd";
	public const string SCREEN_SCORE							= "ScreenScore";
	public const string SCREEN_NEW_GEAR							= "ScreenNewGear";
	public const string SCREEN_PHOTO							= "ScreenPhoto";
	public const string SCREEN_NEW_TRACK						= "ScreenNewTrack";
	public const string SCREEN_LOADING							= "ScreenLoading";
	
	// Victory Dialogue
	public const string TEXT_NEW_TRACK							= "Nouveau parcours !";
	public const string TEXT_NEW_GEAR							= "Nouveau matos !";
	public const string TEXT_TRACK_COMPLETED					= "Parcours {0} complété";
	public const string TEXT_SNOWPARK_WINNER_BOY				= "Grand champion\ndu SnowPark !";
	public const string TEXT_SNOWPARK_WINNER_GIRL				= "Grande championne\ndu SnowPark !";
	public const string TEXT_GOOD_LEVEL_FOR_TRACK				= "Tu as maintenant le niveau pour glisser sur le parcours {0} !";

	// Modal Message
	public const string TEXT_MODULE_SPOTTED						= "Module repéré : ";
	public const string TEXT_MODULE_LASTSPOTTED					= "Bravo, c'était le dernier !";
	public const string TEXT_MODULE_NOT_SPOTTED					= "Module non repéré !";
	public const string TEXT_PHOTO_SUCCESS						= "Photo réussie";
	public const string TEXT_PHOTO_FAILED						= "Photo ratée";
	public const string TEXT_SECURING_SUCCESS					= "Zone sécurisée";
	public const string TEXT_SECURING_FAILED					= "Sécurisation ratée";
	public const string TEXT_TRICK_SUCCESS						= "Figure réussie !";
	public const string TEXT_TRICK_FAILED						= "Figure ratée !";
	public const string TEXT_FALL_SUCCESS						= "Accident évité";
	public const string TEXT_FALL_FAILED						= "Badaboum !";
	public const string TEXT_MODULE_REST_1						= "Encore ";
	public const string TEXT_MODULE_REST_2						= "Plus que ";
	public const string TEXT_MODULES_LEFT						= " modules à repérer";
	public const string TEXT_MODULE_LEFT						= " module à repérer";
	public const string TEXT_GETUP								= "Relève-toi vite !";
	
	// Level Dialogue
	public const string TEXT_YOU_HAVE_LEVEL						= "Tu as le niveau {0}";
	public const string TEXT_SUPER_STAR						    = "Tu es la superstar du snowpark !";
	public const string TEXT_NEW_GEAR_UNLOCKED					= "Nouveau matos débloqué !";
	public const string TEXT_NEXT_GEAR_UNLOCKED					= "Prochain matos...";
	public const string TEXT_NEW_TRACK_UNLOCKED					= "Nouveau parcours débloqué !";
	public const string TEXT_NEXT_TRACK_UNLOCKED				= "Prochain parcours...";

	// Validation Dialogue
	public const string TEXT_CURRENT_SCORE						= "Score actuel : {0}";
	public const string TEXT_UNLOCK_SCORE						= "Score nécessaire : {0}";
	public const string TEXT_SCORE_WIN							= "Bien joué !";
	public const string TEXT_SCORE_LOSE							= "Dommage ...";

	/// <summary>
	/// These feedback lines have no placeholders. Several of them match a fail id below, such as
	/// TEXT_PATH_LONG and FAIL_ID_PATH_LONG, but nothing links them in code, so each pair is kept
	/// in step by hand.
	/// </summary>
	public const string TEXT_PATH_LONG							= "Trajectoire trop longue !";
	public const string TEXT_PATH_SHORT							= "Trajectoire trop courte !";
	public const string TEXT_PATH_GOOD							= "Bonne réception !";
	public const string TEXT_FAIL_RETABLISSEMENT				= "Rétablissement raté ...";
	public const string TEXT_FAIL_GRIND							= "Mauvais équilibre !";
	public const string TEXT_ORANGE_WHOOPS						= "Gère mieux ta vitesse !";
	public const string TEXT_RED_WHOOPS							= "Perte de contrôle !";
	public const string TEXT_GOOD_PHOTO							= "Photos réussies !";
	public const string TEXT_BAD_PHOTO							= "Photos ratées !";
	public const string TEXT_SIGNAL_WOUNDED						= "Blessé signalé !";
	public const string TEXT_CHOOSE_FIGURE						= "Choisis ta figure !";
	
	// Fail info
	public const int FAIL_ID_WHOOPS								= 0;
	public const int FAIL_ID_VIRAGES							= 1;
	public const int FAIL_ID_PATH_LONG							= 2;
	public const int FAIL_ID_PATH_SHORT							= 3;
	public const int FAIL_ID_RETABLISSEMENT						= 4;
	public const int FAIL_ID_QTE_GRIND							= 5;
	public const int FAIL_ID_NOSPOT								= 6;
	public const int FAIL_ID_QTE								= 7;
	public const int FAIL_ID_RIDER_RECEPTION					= 8;
	public const int FAIL_ID_RIDER_ENTRY						= 9;
	public const int FAIL_ID_RIDER_STOP							= 10;
	public const int FAIL_ID_RIDER_PHOTO						= 11;
	public const int FAIL_ID_RIDER_GETUP						= 12;
	public const int FAIL_ID_WOUNDED							= 13;
	public const int FAIL_ID_TRAVERSY							= 14;
	public const int FAIL_ID_REMONTE							= 15;
	public const int FAIL_ID_GENERIC							= 16;
	public const int FAIL_ID_NODORSAL							= 17;
	public const int FAIL_ID_NOHELMET							= 18;

	/// <summary>
	/// This advice sits outside FAIL_TEXT and has no fail id, so it is read by name and never by
	/// index.
	/// </summary>
	public const string TOO_HARD								= "Ne surestime pas tes capacités ! Fais attention à ne pas emprunter de parcours pour lesquels tu n'as pas le niveau technique.";
	/// <summary>
	/// readonly only fixes which array the field refers to; its elements can still be overwritten
	/// at run time, which would change the text for every reader.
	/// </summary>
	public static readonly string[] FAIL_TEXT					=
	{
		"Fais attention à bien adapter ta vitesse pour prendre les bosses de manière optimale.",
		"Dans les virages relevés, gère bien ta vitesse et ta trajectoire pour ne pas quitter la piste !",
		"Ne prends pas trop d'élan, ou ton saut sera trop long et tu tomberas après la zone de réception !",
		"Fais attention à prendre assez d'élan, ou ton saut sera trop court et tu tomberas avant la zone de réception !",
		"En quittant une box ou un rail, pense bien à remettre tes skis dans l'axe de la pente !",
		"Quand tu glisses sur une box ou un rail, fais attention à bien garder ton équilibre !",
		"Ne t'engage jamais dans un module inconnu ! Effectue toujours une reconnaissance préalable afin d'adapter ton utilisation.",
		"Ne tente pas de figures risquées qui dépassent ton niveau technique !",
		"Vérifie toujours que la zone de réception d'un module est libre avant de te lancer !",
		"Lorsque vous êtes plusieurs à vouloir vous engager sur un module, pense à annoncer ton départ !",
		"Ne stationne jamais sur la zone de survol ou de réception d'un module.\nSi tu veux t'arrêter, fais-le toujours au bord de la piste.",
		"Pour faire des photos, il faut rester en dehors des parcours.",
		"En cas de chute, il faut évacuer rapidement pour limiter les risques d'accident !",
		"Arrête-toi toujours si tu rencontres un blessé sur la piste, puis signale sa présence, et appelle les secours !",
		"On ne devrait jamais traverser un parcours ou un module. Tu dois toujours rester vigilant dans tous tes déplacements.",
		"On ne devrait jamais remonter la pente, même si on a perdu du matériel. Il vaut mieux demander à quelqu'un d'autre venant d'en haut de le rapporter.",
		"Fais attention à ta vitesse, aux autres pratiquants et aux obstacles sur la piste !",
		"Les protections dorsales sont recommandées pour plus de sécurité.",
		"Le port du casque est vivement conseillé."
	};

	/// <summary>
	/// Each title matches one fail id, in the same 0 to 18 order as FAIL_TEXT.
	/// </summary>
	public static readonly string[] ACHIEVEMENTS_NAME					= {
		"Whoops !",
		"Virage dangereux",
		"Problème de frein",
		"Hésitation",
		"Déraillement",
		"Désequilibriste",
		"Les yeux fermés",
		"Piètre figure",
		"Impatience",
		"Impolitesse",
		"Immobilisme",
		"Narcissisme",
		"Double dose",
		"Rider à terre",
		"Danger public",
		"Contre-courant",
		"Accident bête",
		"Invertébré",
		"Casse-cou"
	};

	// Gear Slot
	public static readonly string[] TEXT_SLOT							= {
		"undefined",
		"Tête",
		"Veste",
		"Pantalon",
		"Dorsale",
		"Chaussures de ski",
		"Skis",
		"Bâtons"
	};
	
	// Level UI Tutorial
	public const int TUTO_MODULE_SIGNAL							= 0;
	/// <summary>
	/// Tutorial step ids run 0 to 15 with no gaps, and QTE and QTE2 are two consecutive waits
	/// within the same quick-time step.
	/// </summary>
	public const int TUTO_MODULE_LAUNCH							= 1;
	public const int TUTO_MODULE_ELAN							= 2;
	public const int TUTO_MODULE_QTE							= 3;		// Wait for swipe
	public const int TUTO_MODULE_QTE2							= 4;		// Wait for touch success
	public const int TUTO_MODULE_SPOTTED						= 5;
	public const int TUTO_MODULE_UNSPOTTED						= 6;
	public const int TUTO_MODULE_ARROWS							= 7;
	public const int TUTO_MODULE_RECKLESS						= 8;
	public const int TUTO_MODULE_GRIND							= 9;
	public const int TUTO_MODULE_WHOOPS							= 10;
	public const int TUTO_MODULE_RECEPTIONGRIND					= 11;
	public const int TUTO_MODULE_VIRAGERELEVES					= 12;
	public const int TUTO_EVENT_WOUNDED_SPOTTED					= 13;
	public const int TUTO_WOUNDED_NOT_SAVED						= 14;
	public const int TUTO_GETUP									= 15;
	
	
	// Audio
	public const float MUSICVOLUME			= 0.09f;
	/// <summary>
	/// Sound ids 0 to 11 are passed as the first argument of AudioManager.instance.playSound.
	/// MUSICVOLUME above is the volume that CameraModule hands to crossFadeMusic along with a music
	/// id.
	/// </summary>
	public const int AUDIO_GETSTAR			= 0;
	public const int AUDIO_MODULESPOTTED	= 1;
	public const int AUDIO_BUTTON			= 2;
	public const int AUDIO_ELAN_RED			= 3;
	public const int AUDIO_ELAN_ORANGE		= 4;
	public const int AUDIO_ELAN_GREEN		= 5;
	public const int AUDIO_CHUTE			= 6;
	public const int AUDIO_FAIL				= 7;
	public const int AUDIO_ALBUM			= 8;
	public const int AUDIO_LOSE				= 9;
	public const int AUDIO_NEWITEM			= 10;
	public const int AUDIO_CAMERA			= 11;
	
	/// <summary>
	/// Music track ids 0 to 2; CameraModule.SetToQTEMode cross-fades to MUSIC_EVENT.
	/// </summary>
	public const int MUSIC_GAME					= 0;
	public const int MUSIC_EVENT				= 1;
	public const int MUSIC_MENU					= 2;
}
