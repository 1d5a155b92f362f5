/*
 * Holds the fixed list of known types and finds one by name, falling back to FType.Unknown, so
 * IsType with an unknown name is always false.
 */
using UnityEngine;

public class FTypeManager
{
	/// <summary>
	/// Coin and Token both test FCollectableCoin, so one coin object with both amounts above 0 is
	/// of both types.
	/// </summary>
	protected static FType[] mTypes = new FType[]
	{
		new FType("Coin", obj => obj.GetComponent<FCollectableCoin>() != null && obj.GetComponent<FCollectableCoin>().CoinAmount > 0),
		new FType("Token", obj => obj.GetComponent<FCollectableCoin>() != null && obj.GetComponent<FCollectableCoin>().TokenAmount > 0),
		new FType("TreasureChest", obj => obj.GetComponent<FCollectableTreasureChest>() != null),
	};

	public static FType GetTypeByName(string name)
	{
		foreach (FType type in mTypes)
		{
			if (type.Name == name)
			{
				return type;
			}
		}
		return FType.Unknown;
	}

	public static bool IsType(GameObject obj, FType type)
	{
		return obj != null && type.Test(obj);
	}
}
