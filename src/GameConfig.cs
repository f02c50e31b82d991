/*
 * Holds the static tuning values. Layout is given in a 640x1136 design space at 100 pixels per
 * unit, followed by the clock grid sizes, survival hand speeds, shot thresholds, the background
 * palette and feedback words. Helpers convert design coordinates to world values and pick random
 * words.
 */
using UnityEngine;

public static class GameConfig {
	// Values for screen size that we designed for
	public static float TARGET_WIDTH = 640f;
	public static float TARGET_HEIGHT = 1136f;
	public static float PIXELS_PER_UNIT = 100f;
	
	public static float ACTIVE_CLOCK_ALPHA = 0.65f;
	public static float INACTIVE_CLOCK_ALPHA = 0.9f;
	public static float DISTANCE_BETWEEN_CLOCKS = 24f;
	/// <summary>
	/// Static fields initialize in textual order, so ACTIVE_CLOCK_ALPHA must stay above this line
	/// or 0 would be used.
	/// </summary>
	public static Color ACTIVE_DARK_COLOR = new Color(0f,0f,0f,ACTIVE_CLOCK_ALPHA); // Black is 000000
	
	public static int CLOCK_WIDTH = 120;
	public static int CLOCK_HEIGHT = 120;
	public static float SMALL_CLOCK_WIDTH = 62f;
	public static float SMALL_CLOCK_HEIGHT = 62f;
	/// <summary>
	/// float divided by int gives a float: 62 / 120 ≈ 0.517.
	/// </summary>
	public static float SMALL_CLOCK_TO_LARGE_CLOCK_RATIO = SMALL_CLOCK_WIDTH / CLOCK_WIDTH;
	
	public static int CLOCKS_PER_ROW = 4;
	public static int CLOCKS_PER_COLUMN = 6;
	
	public static int SHOOT_BUTTON_HEIGHT = 208;
	/// <summary>
	/// 1136 - 208 = 928.
	/// </summary>
	public static int GAME_BOARD_HEIGHT = (int)TARGET_HEIGHT - SHOOT_BUTTON_HEIGHT;
	/// <summary>
	/// Four clocks plus three gaps: 120*4 + 3*24 = 552, halved by integer division to 276.
	/// </summary>
	public static int HALF_CLOCK_GRID_WIDTH = (int)(CLOCK_WIDTH * CLOCKS_PER_ROW + (CLOCKS_PER_ROW - 1) * DISTANCE_BETWEEN_CLOCKS)/2;
	/// <summary>
	/// Six clocks plus five gaps: 120*6 + 5*24 = 840, halved to 420.
	/// </summary>
	public static int HALF_CLOCK_GRID_HEIGHT = (int)(CLOCK_HEIGHT * CLOCKS_PER_COLUMN + (CLOCKS_PER_COLUMN - 1) * DISTANCE_BETWEEN_CLOCKS)/2;
	
	public static int SURVIVAL_START_CLOCK_COUNT = 9;
	public static float SURVIVAL_MIN_HAND_SPEED = 360f;
	public static float SURVIVAL_MAX_HAND_SPEED = 480f;

	public static float QUICK_SHOT_THRESHOLD_IN_SEC = 0.5f;
	public static float LONG_SHOT_THRESHOLD = 4f;

	public static Color[] BG_COLORS = {
		Utils.RGBAToColor(26,199,169,1),
		Utils.RGBAToColor(128,54,168,1),
		Utils.RGBAToColor(43,171,202,1),
		Utils.RGBAToColor(233,100,43,1),
		Utils.RGBAToColor(102,172,22,1),
		Utils.RGBAToColor(227,36,46,1),
		Utils.RGBAToColor(225, 46, 174, 1),
		Utils.RGBAToColor(16,98,189,1)
		
	};

	public static string[] FAIL_WORDS_LIST = { "Ouch", "Owie", "Nope", "Bummer", "Oops", "Ow", "Whoops", "Argh", "Oh No", "Schucks" };
	public static string[] SUCCESS_WORDS_LIST = { "Not Bad", "Passable", "Okie Dokie", "Alright", "Cool", "Good Stuff", "Okay", "That Works" };
	public static string[] SUCCESS_WITH_STAR_WORDS_LIST = { "You Rock", "Awesome", "You Rule", "Great Work", "Fantastic", "Schweet", "Good Job", "Excellent", "You're The Best", "Winner", "Yippeee", "You Did It" };

	public static Vector2 GameToWorldPoint(float x, float y) {
		// Shifts x from the left edge to the center and flips y from the top: (0, 0) becomes
		// (-320, 1136) and (640, 1136) becomes (320, 0). There is no division by PIXELS_PER_UNIT
		// here.
		return new Vector2(-(TARGET_WIDTH / 2f - x), TARGET_HEIGHT - y);
	}

	public static float GameToWorldUnitY(float y) {
		// Flips y and converts to units, then halves: y=0 gives 5.68 and y=1136 gives 0.
		return (TARGET_HEIGHT - y) / PIXELS_PER_UNIT / 2f;
	}

	public static float PixelToWorldUnit(float pixelVal) {
		return pixelVal / PIXELS_PER_UNIT;
	}

	public static string GetRandomFailWord() {
		// The integer overload of Random.Range excludes the max, so the index is always within the
		// array.
		return FAIL_WORDS_LIST[Random.Range(0, FAIL_WORDS_LIST.Length)];
	}

	public static string GetRandomSuccessWord() {
		return SUCCESS_WORDS_LIST[Random.Range(0, SUCCESS_WORDS_LIST.Length)];
	}

	public static string GetRandomSuccessWithStarWord() {
		return SUCCESS_WITH_STAR_WORDS_LIST[Random.Range(0, SUCCESS_WITH_STAR_WORDS_LIST.Length)];
	}
}
