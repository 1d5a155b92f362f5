/*
 * Counts a trail's collected pieces and pays RewardCoins when the count reaches the number of
 * pieces found at Start, unless a piece was missed first. The first miss makes all pieces die in a
 * ripple outward from the missed one.
 */
using UnityEngine;

public class FTreasureTrail : MonoBehaviour
{
	public int RewardCoins = 25;
	public float DieInterval = 0.15f;

	protected int mPieces;
	protected int mCollected;
	protected bool mFailed;

	void Start()
	{
		mPieces = GetComponentsInChildren<FCollectableTreasureTrail>().Length;
	}

	public void TrailCollected(GameObject piece)
	{
		++mCollected;
		if (!mFailed && mCollected == mPieces)
		{
			FApp.Hero.AddCoins(RewardCoins, true, true);
			FApp.Log("Treasure trail complete");
		}
	}

	public void TrailFailed(GameObject piece)
	{
		if (mFailed)
		{
			return;
		}

		mFailed = true;
		FCollectableTreasureTrail[] pieces = GetComponentsInChildren<FCollectableTreasureTrail>();
		int missed = System.Array.IndexOf(pieces, piece.GetComponent<FCollectableTreasureTrail>());
		for (int i = 0; i < pieces.Length; ++i)
		{
			// Delays grow with each piece's child-order distance from the missed one: with an
			// interval of 0.15 and index 2 missed among five pieces, they are 0.3, 0.15, 0, 0.15
			// and 0.3.
			pieces[i].Die(DieInterval * Mathf.Abs(i - missed));
		}
		FApp.Log("Treasure trail missed");
	}
}
