/*
 * Gathers the fixed string keys, ids and tuning numbers that other code looks up: object type
 * names, localization keys for goal texts, animator state names, sound names, and numeric limits
 * for bombs, boxes and color bottles. The class is static, so values are read through its name and
 * no instance exists. Most members are const strings, which are compiled into each caller. The
 * dictionaries, the sound array and the color are static fields that are built once, when the
 * class is first touched, and are then shared by every reader.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public static class Constants
    {
        public const string EMPTY_SLOT = "SlotEmpty";
        public const string WATER = "Water";
        public const string PHOTO = "Photo";
        public const string FIELD_BORDER = "FieldBorder";

        /// <summary>
        /// BERRY holds "SimpleChip" and JAM below holds "Juice", so code that matches on these
        /// strings must compare against the value rather than the constant's name.
        /// </summary>
        public const string BERRY = "SimpleChip";
        public const string RAINBOW = "Rainbow";
        public const string WALL = "Wall";
        public const string JELLY = "Jelly";
        public const string BLOCK = "Block";
        public const string COLOR_BLOCK = "ColorBlock";
        public const string STONE = "Stone";
        public const string BOTTLE = "Bottle";
        public const string FRUITBOX = "Fruitbox";
        public const string GARDENBOX = "GardenBox";
        public const string FRUITSBASKET = "FruitsBasket";
        public const string FRUITSBASKETPART = "FruitsBasketPart";

        public const string OBSTACLE = "Obstacle";

        public const string COLLECTOR = "Collector";
        public const string HONEY = "Honey";
        public const string PORTAL = "Portal";
        public const string GROUND = "Ground";
        public const string EMPTY_CHIP = "EmptyChip";

        public const string JAM = "Juice";
        public const string CAP = "Cap";
        public const string ICE = "Ice";
        public const string NUT = "Nut";
        public const string SHOVEL = "Shovel";
        public const string LOCK = "Lock";
        public const string TRANSPORTER = "Transporter";
        public const string LIGHTNING = "Lightning";
        public const string SMOOTH_LIGHTNING = "SmoothLightning";

        public const string LIZARD_HOLE = "LizardHole";
        public const string LIZARD = "Lizard";
        public const string BOMBCORN = "Bombcorn";
        public const string CAT = "Cat";
        public const string ROLLER = "Roller";
        public const string TURTLE = "Turtle";
        public const string COLOR_BOTTLE = "ColorBottle";
        public const string MULTY_SLOT_BLOCK = "MultiSlotBlock";
        public const string SNAIL = "Snail";

        public const string BUBBLE_BOTTLE_CONTROLLED = "BubbleBottle";
        public const string BUBBLE = "Bubble";

        /// <summary>
        /// Maps numeric ids to localization keys for collect-goal texts. The keys are not
        /// contiguous (0–6, 12, 13, 16, 17, 21–25, 29, 40–45, 47, 51), and the declaration order
        /// differs from key order. Look ids up with TryGetValue or ContainsKey, because the indexer
        /// throws KeyNotFoundException for a missing id such as 7. As a mutable static field, any
        /// change to its entries is seen by all readers.
        /// </summary>
        public static Dictionary<int, string> COLLECT_CHIP_LOC = new Dictionary<int, string>() {
            {0, "CollectCherry"},
            {1, "CollectApple"},
            {2, "CollectBilberry"},
            {3, "CollectLemon"},
            {4, "CollectGrape"},
            {5, "CollectRasberry"},
            {6, "CollectNut"},
            {51, "CollectShovel"},
            {12, "CollectCoins"},
            {13, "CollectLadybug"},
            {16, "CollectHoney"},
            {17, "CollectColorBlock"},
            {21, "CollectPomegranate"},
            {22, "CollectWatermelon"},
            {23, "CollectPumpkin"},
            {24, "CollectTNTBarrel"},
            {25, "CollectFruitMix"},
            {40, "CherryStar"},
            {41, "AppleStar"},
            {42, "BilberryStar"},
            {43, "LemonStar"},
            {44, "GrapeStar"},
            {45, "RaspberryStar"},
            {29, "CollectColorBottle"},
            {47, "CollectBerriesWithStar"}
        };
        /// <summary>
        /// Localization keys for goals that aren't keyed by id; each is used as one fixed string.
        /// </summary>
        public const string COLLECT_PHOTOFRAG_LOC = "CollectGnome";
        public const string COLLECT_JAM_LOC = "CollectJam";
        public const string COLLECT_HONEY_LOC = "ClearHoney";
        public const string COLLECT_LIZARD_LOC = "CollectLizards";
        public const string COLLECT_TURTLE_LOC = "CollectTurtle";
        public const string COLLECT_BUBBLE_LOC = "CollectBubble";
        public const string COLLECT_SNAIL_LOC = "CollectSnail";
        public const string COLLECT_FRUITSBASKET_LOC = "CollectBasket";

        public const string SWAP_CHIP_EFFECT = "MatchEffect";
        public const string POKE_CHIP_EFFECT = "PokeEffect";

        /// <summary>
        /// Animator state names for a chip. Several groups below also use the value "Destroy", so
        /// two such constants can't appear as separate case labels in one switch.
        /// </summary>
        public const string CHIP_APPEAR_ANIM = "Appear";
        public const string CHIP_DESTROY_ANIM = "Destroy";
        public const string CHIP_IDLE_ANIM = "Idle";
        public const string CHIP_FALL_ANIM = "Fall";
        public const string CHIP_FADEIN_ANIM = "FadeIn";
        public const string CHIP_FADEOUT_ANIM = "FadeOut";
        public const string CHIP_BUMPDOWN_ANIM = "BumpDown";
        public const string CHIP_HINT_ANIM = "Hint";
        public const string CHIP_LOCKED_ANIM = "Locked";
        public const string CHIP_DEFEAT_ANIM = "Defeat";
        public const string CHIP_PORTALIN_ANIM = "PortalIn";
        public const string CHIP_PORTALOUT_ANIM = "PortalOut";
        public const string CHIP_TAP_ANIM = "ChipTapSquash";

        /// <summary>
        /// Failed-swap names come as one per direction, and the _T and _D pairs split match
        /// animations into horizontal and vertical.
        /// </summary>
        public const string CHIP_MATCH_FAIL_DOWN = "ChipMatchFailDown";
        public const string CHIP_MATCH_FAIL_UP = "ChipMatchFailUp";
        public const string CHIP_MATCH_FAIL_LEFT = "ChipMatchFailLeft";
        public const string CHIP_MATCH_FAIL_RIGHT = "ChipMatchFailRight";
        public const string CHIP_MATCH_HORIZONTAL_T = "ChipMatchHorizontal_T";
        public const string CHIP_MATCH_VERTICAL_T = "ChipMatchVertical_T";

        public const string CHIP_MATCH_HORIZONTAL_D = "ChipMatchHorizontal_D";
        public const string CHIP_MATCH_VERTICAL_D = "ChipMatchVertical_D";

        public const string CAT_THIEVE_ANIM = "Thieve";
        public const string CAT_STAN_ANIM = "Stan";
        public const string CAT_STAN_OFF_ANIM = "StanOff";

        public const string ROLLER_MOVE_ANIM = "Move";
        public const string ROLLER_DESTROY_ANIM = "Destroy";

        public const string BLOCK_DESTROY_ANIM = "Destroy";
        public const string BOTTLE_DAMAGE_ANIM = "Damage";
        public const string STONE_DESTROY_ANIM = "Destroy";
        public const string HONEY_DESTROY_ANIM = "Destroy";
        public const string COLOR_BOX_DESTROY_ANIM = "Destroy";
        public const string COLOR_BOX_DAMAGE_ANIM = "Damage";
        public const string GRASS_DESTROY_ANIM = "Destroy";

        /// <summary>
        /// Snail names carry a "Snail" prefix, and the show state's value is "SnailUnhide".
        /// </summary>
        public const string SNAIL_IDLE_ANIM = "SnailIdle";
        public const string SNAIL_TREMOR_ANIM = "SnailTremor";
        public const string SNAIL_MOVE_ANIM = "SnailMove";
        public const string SNAIL_HIDE_ANIM = "SnailHide";
        public const string SNAIL_SHOW_ANIM = "SnailUnhide";

        public const string TURTLE_HIDE_ANIM = "Hide";
        public const string TURTLE_TAP_ANIM = "Tap";

        public const string BUBBLE_DESTROY_ANIM = "Destroy";
        public const string BUBBLE_START_MOVE_UP_ANIM = "StartMove";
        public const string BUBBLE_STOP_MOVE_UP_ANIM = "StopMove";
        public const string BUBBLE_EAT_CHIP_ANIM = "Eat";
        public const string BUBBLE_BOTTLE_IDLE_ANIM = "BottleIdle";
        public const string BUBBLE_BOTTLE_CRUSH1 = "BottleCrush1";
        public const string BUBBLE_BOTTLE_CRUSH2 = "BottleCrush2";
        public const string BUBBLE_BOTTLE_CRUSH3 = "BottleCrush3";

        /// <summary>
        /// Some sound names share one clip: COLOR_BOX_CRUSH_SOUND equals GRASS_CRUSH_SOUND, and
        /// BOTTLE_CRUSH_SOUND and STONE_CRUSH_SOUND equal BLOCK_CRUSH_SOUND. Changing one of those
        /// values moves only that constant to a different clip.
        /// </summary>
        public const string COINS_ADD_SOUND = "CoinsAdd";
        public const string COIN_GET_SOUND = "GetCoin";
        public const string MATCH_FLY = "MatchFly";
        public const string JAM_BOTTOM_SOUND = "JamBottom";
        public const string CHIP_CRUSH_SOUND = "ChipCrush";
        public const string CHIP_HIT_SOUND = "ChipHit";
        public const string ICE_CRUSH_SOUND = "IceCrush";
        public const string LOCK_CRUSH_SOUND = "RopeCrush";
        public const string GRASS_CRUSH_SOUND = "GrassCrush";
        public const string COLOR_BOX_CRUSH_SOUND = "GrassCrush";
        public const string BLOCK_CRUSH_SOUND = "BlockCrush";
        public const string BOTTLE_CRUSH_SOUND = "BlockCrush";
        public const string STONE_CRUSH_SOUND = "BlockCrush";
        public const string FLASK_FILL_SOUND = "FlaskFill";
        public const string RAINBOW_CRUSH_SOUND = "RainbowCrush";
        public const string RAINBOW_TILE_CHARGE_SOUND = "TileCharge";
        public const string RAINBOW_CREATE_SOUND = "CreateRainbow";
        public const string BOMB_CREATE_SOUND = "CreateBomb";
        /// <summary>
        /// Valid indices run from 0 to 4, and indices 3 and 4 both give "Bomb3Crush". An index of 5
        /// or more, or below 0, throws IndexOutOfRangeException, so callers must clamp first.
        /// </summary>
        public static string[] BombCrushSounds = { "Bomb0Crush", "Bomb1Crush", "Bomb2Crush", "Bomb3Crush", "Bomb3Crush" };
        public const string TIME_WARNING_SOUND = "TimeWarning";
        public const string YOU_WIN_SOUND = "YouWin";
        public const string MENU_MUSIC_SOUND = "Menu";
        public const string FIELD_MUSIC_SOUND = "Field";
        public const string SWAP_FAILED_SOUND = "SwapFailed";
        public const string SWAP_SUCCESS_SOUND = "SwapSuccess";
        public const string TILE_FALL_SOUND = "Tilefall";
        public const string TILE_APPEAR_SOUND = "tile_fruit_fall";
        public const string TILE_TAP_SOUND = "TileTap";
        public const string CANT_MOVE_SOUND = "CantMove";
        public const string ROPE_TILE_TAP_SOUND = "RopeTileTap";
        public const string FROZEN_FRUIT_TAP_SOUND = "FrozenFruitTap";
        public const string JELLY_TAP_SOUND = "JellyTap";
        public const string STONE_TAP_SOUND = "StoneTap";
        public const string SOIL_TAP_SOUND = "SoilTap";
        public const string BOTTLE_TAP_SOUND = "BottleTap";
        public const string AMAZING_SOUND = "amazing_pop";


        /// <summary>
        /// A float, so dividing a size by it keeps fractions; for example, 45 / 90 gives 0.5.
        /// </summary>
        public const float SLOT_IMG_REF_SIZE = 90;

        /// <summary>
        /// Kept as strings, so a mismatch with whatever they name only shows up at run time.
        /// </summary>
        public const string DESTROY_CHIP_FUNC = "DestroyChipFunction";
        public const string CLEAR_CHIP_FUNC = "ClearChipFunction";

        /// <summary>
        /// This is an inclusive upper bound: a loop from 0 to BERRY_MAX_ID covers 6 values.
        /// </summary>
        public const int BERRY_MAX_ID = 5;

        public const int BOMB_BARREL_RADIUS = 4;

        /// <summary>
        /// The radius cap equals BOMB_BARREL_RADIUS, a chain holds at most 5 bombs, and the boost
        /// is the float 1.5.
        /// </summary>
        public const int BOMB_MAX_RADIUS = 4;
        public const int BOMBS_MAX_CHAIN = 5;
        public const float BOMBS_CHAIN_ENERGY_BOOST = 1.5f;

        /// <summary>
        /// Gives the coin reward by id and is defined only for 21–25 (1, 1, 2, 3 and 4 coins). Any
        /// other id has no entry, so use TryGetValue and let the caller handle a miss.
        /// </summary>
        public static Dictionary<int, int> CoinsForBomb = new Dictionary<int, int>() {
            {21, 1},
            {22, 1},
            {23, 2},
            {24, 3},
            {25, 4}
        };

        /// <summary>
        /// Fruit box and garden box share the same tuning: a change count of 5 and at most 3
        /// levels.
        /// </summary>
        public const int FRUITBOX_CHIP_CHANGE_COUNT = 5;
        public const int FRUITBOX_MAX_LEVEL = 3;

        public const int GARDENBOX_CHIP_CHANGE_COUNT = 5;
        public const int GARDENBOX_MAX_LEVEL = 3;

        /// <summary>
        /// White with zero alpha, so a fade between this color and white changes only alpha and
        /// never tints the sprite.
        /// </summary>
        public static Color TRANSPARENT_COLOR = new Color(1f, 1f, 1f, 0f);

        public const float WAIT_BOMB_APPEAR_EFFECT = .6f;
        /// <summary>
        /// -1 lies outside every index range that starts at 0, so it can mark a color that is not a
        /// valid one.
        /// </summary>
        public const int OUT_OF_RANGE_COLOR = -1;

        /// <summary>
        /// Unfilling runs three times as fast as filling, at 15 against 5.
        /// </summary>
        public const float COLOR_BOTTLE_FILLING_SPEED = 5f;
        public const float COLOR_BOTTLE_UNFILLING_SPEED = 15f;
    }
}
