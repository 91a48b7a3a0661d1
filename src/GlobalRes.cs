/*
 * Holds the game's shared settings as static fields and constants on a MonoBehaviour that defines
 * no methods. These cover debug switches, share texts in English and Japanese, ad identifiers,
 * language and scene ids, save-data keys, physics layer masks, tags, gameplay limits, and the
 * names of prefabs, animation clips and sounds. Other scripts read them by name, as Monster does
 * with the EFF_ sound names it passes to AudioManager.playEff. The const members are copied into
 * every place that uses them at compile time, while the static string fields are ordinary mutable
 * fields shared by all code at runtime.
 */
using UnityEngine;

public class GlobalRes : MonoBehaviour {	
	
	/// <summary>
	/// The four DEBUG_ values are const, so any branch on them is settled when the code is
	/// compiled; changing one means rebuilding every script that reads it.
	/// </summary>
	public const bool DEBUG_MODE = false;
	public const int DEBUG_CLEAR_STAGE = 20;
	public const bool DEBUG_BGM_ON = true;
	public const bool DEBUG_HAS_ALL_SP_ITEM = true; 
	
	/// <summary>
	/// Share texts come in an English set and a Japanese set with matching names, the Japanese ones
	/// ending in _JP.
	/// </summary>
	public static string APP_NAME = "100Hell";
	public static string SHARE_DESC_TITLE = "Got trapped here... have to escape...\nWelcome to the 100 floors of HELL!";
	public static string SHARE_DESC_SNACK = "In the madness of hell, I could just sit back and taste the snack from heaven!";
	public static string SHARE_DESC_HELP = "Help! Anyone, just help!\nTrapped in this damned place... need clues!";
	/// <summary>
	/// The %d marker here, like %s in MOREAPP_URL and %d in KEY_SP_ITEM, is not a C# composite
	/// format item, so string.Format leaves it untouched and it has to be substituted some other
	/// way.
	/// </summary>
	public static string SHARE_DESC_CLEAR = "Finally, the door opened and I'm out of Floor %d!";
	
	public static string APP_NAME_JP = "100HELL";
	public static string SHARE_DESC_TITLE_JP = "目が覚めると…地獄に閉じ込められていた！？一味違う3D脱出ゲーム：100HELL";
	public static string SHARE_DESC_SNACK_JP = "目が覚めると…地獄に閉じ込められていた！？一味違う3D脱出ゲーム：100HELL";
	public static string SHARE_DESC_HELP_JP = "%d階から進めない…地獄からの脱出方法を誰か教えて！\n3D脱出ゲーム：100HELL";
	public static string SHARE_DESC_CLEAR_JP = "なんとか扉を開いて、%d階からの脱出に成功した！次は何が待っているのか…？\n3D脱出ゲーム：100HELL";
	
	public static string SHARE_URL = "http://share-host.example/r/hell/a/";
	public static string MOREAPP_URL = "http://share-host.example/app/apps2.php?l=%s&os=android&pn=com.jalnotia.escapehell";
	
	/// <summary>
	/// Ad identifiers are grouped by network; ADS_ADSTIR_IAB_ID is a plain int kept next to the key
	/// of the same group.
	/// </summary>
	public static string ADS_ADSTIR_IAB_KEY = "ADSTIR_MEDIA_KEY_PLACEHOLDER";
	public static int ADS_ADSTIR_IAB_ID = 2;

	public static string ADS_AID_ID = "AID_APP_ID_PLACEHOLDER";

	public static string ADS_ADFURIKUN_ICON = "ADFURIKUN_ICON_ID_PLACEHOLDER";
	public static string ADS_ADFURIKUN_INTERS_ID = "ADFURIKUN_INTERS_ID_PLACEHOLDER";
	
	public static string ADS_PLAYHAVEN_TOKEN = "PLAYHAVEN_TOKEN_PLACEHOLDER";
	public static string ADS_PLAYHAVEN_SECRET = "PLAYHAVEN_SECRET_PLACEHOLDER";
	public static string ADS_PLAYHAVEN_INTERS = "escapehellads";
	public static string ADS_PLAYHAVEN_MOREAPPS = "escapehellmoregames";
	
	public const float ADS_HEIGHT = 100f;
	
	/// <summary>
	/// Language ids are consecutive from 0, so they can serve directly as indices into a two-entry
	/// array.
	/// </summary>
	public const int LANG_ENG = 0;
	public const int LANG_JAP = 1;
	
	/// <summary>
	/// Scene ids 0 to 3 are in the order title, loading, select, stage.
	/// </summary>
	public const int SCENE_TITLE = 0;
	public const int SCENE_LOADING = 1;
	public const int SCENE_SELECT = 2;
	public const int SCENE_STAGE = 3;
	
	public const string ENCRYPT_KEY = "ENCRYPT_KEY_PLACEHOLDER";
	
	/// <summary>
	/// Save-data key names; KEY_SP_ITEM carries a %d marker so that each of the TOTAL_SP_ITEM
	/// special items can get its own key once its index is put in.
	/// </summary>
	public const string KEY_PLAY_COUNT = "KEY_PLAY_COUNT";
	public const string KEY_CLEAR_STAGE = "KEY_CLEAR_STAGE";
	public const string KEY_SP_ITEM = "KEY_SP_ITEM_%d";	
	
	/// <summary>
	/// These are layer masks, not layer numbers: 1 &lt;&lt; 8 is 256 and selects only layer 8, and
	/// 1 &lt;&lt; 9 is 512 for layer 9. This is the form Unity raycasts take as a layerMask
	/// argument, and both can be combined with |.
	/// </summary>
	public const int LAYER_TOUCH = 1 << 8;
	public const int LAYER_SLASH = 1 << 9;
	
	/// <summary>
	/// Tags are compared by name, so these strings must match the tags defined in the Unity project
	/// exactly.
	/// </summary>
	public const string TAG_PICKUP_ITEM = "PickupItem";
	public const string TAG_TOUCH_ITEM = "TouchItem";
	
	public const int TOTAL_STAGE = 20;
	public const int MAX_STAGE = 100;
	public const int TOTAL_SP_ITEM = 10;
	public const int CURR_MAX_SP_ITEM = 1;	
	
	public const float SLASH_TIME = 1.0f;
	public const float SLASH_DIST = 50.0f;
	public const float MIN_TOUCH_MOVE_DIST = 25.0f;
	
	public const int TOTAL_ITEM_BOX = 5;	
	public const int ITEM_SWORD_ID = 50;
	
	/// <summary>
	/// Prefabs and animation clips are looked up by these strings, so each must match the asset or
	/// clip name exactly; a mismatch only shows up when the lookup runs.
	/// </summary>
	public const string PREFAB_BUTTON_NAME = "ButtonPanelA";
	public const string ANIME_BUTTON_ON = "s01-button-a01-on";
	public const string ANIME_BUTTON_OFF = "s01-button-a01-off";
	
	public const string PREFAB_TRAP_NAME = "s01-trap-a01";
	public const string ANIME_TRAP_OPEN = "s01-trap-a01-open";
	public const string ANIME_TRAP_CLOSE = "s01-trap-a01-close";
	
	public const string PREFAB_GIFT_NAME = "s01-gift-a01";
	public const string ANIME_GIFT_IDLE = "s01-gift-a01-idle";	
	public const string ANIME_GIFT_OPEN = "s01-gift-a01-open";
	public const string ANIME_GIFT_SHAKE = "s01-gift-a01-shake";
	
	public const string PREFAB_FLAME_EFFECT_NAME = "DoorFlame";
	
	public const string ANIME_DOOR_OPEN = "s01-door-a01-open";
	
	/// <summary>
	/// Audio clip names. Monster passes EFF_ values such as EFF_DEVIL_DIE to AudioManager.playEff,
	/// so renaming a clip means renaming it here too.
	/// </summary>
	public const string BGM_MAIN = "Stage select loop";
	public const string BGM_GAME = "Stage_BGM_loop";
	public const string BGM_ROCKET = "Rocket_launch_BGM";
	
	public const string EFF_BLOOD = "blood_splash";
	public const string EFF_BUTTON_LARGE = "button_press_heavy";
	public const string EFF_BUTTON_SMALL = "button_press_light";
	public const string EFF_CLOCK_TICK = "clock_ticking_loop";
	public const string EFF_DOOR_OPEN = "door_open";
	public const string EFF_FUSE_BREAK = "fuse_break_power_down";
	public const string EFF_GLASS_BREAK = "glass_break";
	public const string EFF_ITEM_PICK = "item_pick_up";
	public const string EFF_ITEM_ZOOM = "item_put_in_zoom_in";
	public const string EFF_KEY = "key_lock_unlock";
	public const string EFF_KEY_INSERT = "key_insert";
	public const string EFF_LEVER = "lever_pull";
	public const string EFF_LIFT_ARRIVE = "lift_arrive";
	public const string EFF_MATCH_LIGHT_UP = "match_use";
	public const string EFF_MECHANIC = "mechanic_sound";
	public const string EFF_METAL_GATE_OPEN = "metal_gate_open";
	public const string EFF_METAL_WHEEL_TURN_1 = "metal_stone_drag_short";
	public const string EFF_METAL_WHEEL_TURN_2 = "metal_wheel_turn";
	public const string EFF_PIPE_LID_CLOSE = "pipe_lid_close";
	public const string EFF_PRESENT_BELL = "gift_bell_tone";
	public const string EFF_PRESENT_OPEN = "gift_box_open";
	public const string EFF_ROCKET_FIRE = "rocket_fire";
	public const string EFF_ROPE_CUT = "cut_rope";
	public const string EFF_SAFE_OPEN = "safe_open";
	public const string EFF_SAFE_UNLOCK = "safe_unlock";
	public const string EFF_SHIELD_BREAK = "shield_break";
	public const string EFF_SLIME = "slime_loop_soft";
	public const string EFF_STEAM_HOT = "steam_sizzle";
	public const string EFF_SWORD_BLOCK = "sword_block";
	public const string EFF_SWORD_SLASH = "sword_slash";
	public const string EFF_TRAP_CLOSE = "trap_door_close";
	public const string EFF_TRAP_OPEN = "trap_door_open";
	public const string EFF_VAULT_CLOSE = "vault_door_close";
	public const string EFF_VAULT_OPEN = "vault_door_open";
	public const string EFF_VAULT_UNLOCK = "vault_unlock";
	public const string EFF_WALL_CLICK_1 = "brick_wall_glow01";
	public const string EFF_WALL_CLICK_2 = "brick_wall_glow02";
	public const string EFF_WALL_CLICK_3 = "brick_wall_glow03";
	public const string EFF_WALL_MOVE = "wall_open";
	public const string EFF_WATER = "water_pipe_loop_01";
	public const string EFF_WEIGHT_FALL = "counterweight_fall";
	public const string EFF_WOOD_BLOCK_MOVE = "wood_drag_short";
	
	public const string EFF_ANGEL_APPEAR = "heavenly_choir";
	public const string EFF_ANGEL_SURPRISE = "angel_surprised";	
	
	/// <summary>
	/// Monster picks from several of these devil sounds in pairs at random, for example
	/// EFF_DEVIL_HIT_1 or EFF_DEVIL_HIT_2 on a hit.
	/// </summary>
	public const string EFF_DEVIL_BOIL = "devil_die_long";
	public const string EFF_DEVIL_DIE = "devil_die_normal";
	public const string EFF_DEVIL_DIE_SMOKE = "devil_die_effect";
	public const string EFF_DEVIL_FALL = "devil_die_fall";
	public const string EFF_DEVIL_HIT_1 = "devil_hit_short01";
	public const string EFF_DEVIL_HIT_2 = "devil_hit_short02";
	public const string EFF_DEVIL_LAUGH = "devil_laugh";
	public const string EFF_DEVIL_LAUGH_LONG = "devil_laugh_long_echo";
	public const string EFF_DEVIL_LAUGH_WAVE = "devil_wrong_answer";
	public const string EFF_DEVIL_SCREAM_1 = "devil_scream01";
	public const string EFF_DEVIL_SCREAM_2 = "devil_scream02";
	public const string EFF_DEVIL_UH_OH = "devil_uh_oh";
	public const string EFF_DEVIL_YAWN = "devil_yawn";
	
	public const string EFF_UI_ITEM_COMBINE = "UI_item_combine";
	public const string EFF_UI_CLICK = "UI_item_press";
	public const string EFF_UI_STAGE_CLEAR = "UI_win_title_appear";

}
