/// <summary>
/// Numbers follow the comparisons in the code:
/// any is 0. The plain colours are the texture indexes 1..6 (GetBallNameFromIndex), and
/// ice closes them: the shooter swaps only balls up to ice (WShooter), so the boosters lie above it.
/// Everything after power_up is special (IsSpecial). Fireflies are colour + 10 (WBall.MoveInPath,
/// WLevelPath), so they are special but below 20, where HandleSpecialBehaviour does nothing.
/// Power-ups sit in the bands of WRechainer, colour order kept and the last digit equal to the
/// colour's (AreCompatibleTypes): reverse 101..106, slow 121..126, stop 141..146, plus5 181..186.
/// special_balls closes the power-ups (IsPowerup) below 200, where types stop matching by last digit
/// and can no longer be frozen (WFrozen). can_t_remove_from_match follows: the types above it are not
/// chained into a combo after a backward combo (IsMatch3Destroyable). winterWhite ends what
/// GetBallsOnScreen counts, so only colours and their variants become shooter colours. The booster
/// balls follow (rewind_ball reaches the rewind branch of HandleSpecialBehaviour). The path specials
/// are above 600, where a pearl forgets its colour (WPearl), with skull 604 and pearl 605 as texture
/// indexes. can_t_remove_this is last: no ball type is above it, so every ball can be destroyed.
/// </summary>
public enum WBallType {
	any = 0,
	red = 1,
	blue = 2,
	green = 3,
	yellow = 4,
	purple = 5,
	orange = 6,
	ice = 7,

	power_up = 10,
	red_firefly = 11,
	blue_firefly = 12,
	green_firefly = 13,
	yellow_firefly = 14,
	purple_firefly = 15,
	orange_firefly = 16,

	red_reverse = 101,
	blue_reverse = 102,
	green_reverse = 103,
	yellow_reverse = 104,
	purple_reverse = 105,
	orange_reverse = 106,

	red_slow = 121,
	blue_slow = 122,
	green_slow = 123,
	yellow_slow = 124,
	purple_slow = 125,
	orange_slow = 126,

	red_stop = 141,
	blue_stop = 142,
	green_stop = 143,
	yellow_stop = 144,
	purple_stop = 145,
	orange_stop = 146,

	red_plus5 = 181,
	blue_plus5 = 182,
	green_plus5 = 183,
	yellow_plus5 = 184,
	purple_plus5 = 185,
	orange_plus5 = 186,

	special_balls = 200,
	can_t_remove_from_match = 201,
	winterWhite = 202,

	white_ball = 210,
	fire_ball = 211,
	thunder_ball = 212,
	light_ball = 213,
	firechakra_ball = 214,
	rewind_ball = 215,
	colorBomb_ball = 216,
	megawokafire_ball = 217,

	mine_ball = 601,
	ball_dragonFly = 602,
	firefly_ball = 603,
	skull_ball = 604,
	pearl_ball = 605,

	can_t_remove_this = 700
}
