using UnityEngine;


// an instance of a boost; maintains also the boost's upgrade
public class FBoostInstance
{
	public FBoost Boost;
	public FUpgrade Upgrade;
}
