/*
 * Routes a gift, given as a key and an amount, to the handler chosen by its key; booster and
 * special-ball keys also pass the digit in their last character as an index.
 */
using System.Collections.Generic;

public class GiftAdder
{
	private static Dictionary<string, int> gifts;

	public static void AddGift(KeyValuePair<string, int> gift)
	{
		switch (gift.Key)
		{
			case "gold":
				AddGold(gift.Value);
				break;
			case "life":
				AddLife(gift.Value);
				break;
			case "booster1":
			case "booster2":
				// Both booster keys share one handler: "booster2" yields index 2, and the amount
				// is passed on as is.
				AddBooster(GetNumberFromLastChar(gift.Key), gift.Value);
				break;
			case "specialball1":
			case "specialball2":
				AddSpecialBall(GetNumberFromLastChar(gift.Key), gift.Value);
				break;
			case "refill":
				AddRefill(gift.Value);
				break;
			case "infinitylives":
				AddInfinityLives(gift.Value);
				break;
			// Keys not listed above are ignored.
			default:
				break;
		}
	}//AddGift

	private static void AddGold(int amount) {
	}


	private static void AddLife(int amount) {
	}//AddLife



	private static void AddBooster(int index, int amount) {
	}




	private static void AddSpecialBall(int index, int amount) {
	}



	private static void AddRefill(int amount) {
	}



	private static void AddInfinityLives(int amount) {
	}




	private static int GetNumberFromLastChar(string str)
	{
		// Returns -1 when the last character is not a digit; an empty string throws here.
		return (int)char.GetNumericValue(str[str.Length - 1]);
	}//GetNumberFromLastChar
}//class
