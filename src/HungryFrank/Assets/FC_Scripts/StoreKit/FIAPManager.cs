/*
 * Loads the purchasable packs from XML and indexes them both by name and by store ID, so a pack
 * can be found from either. BuyPack spends coins or tokens and applies the pack at once, while a
 * Money pack is handed to the phone's store instead.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FIAPManager
{
	public Dictionary<string, FIAPPack> Packs = new Dictionary<string, FIAPPack>();
	public Dictionary<string, FIAPPack> StoreIDMap = new Dictionary<string, FIAPPack>();

	public static FIAPManager CreateFromXmlFile(string filename)
	{
		FIAPManager manager = new FIAPManager();
		XmlElement root = FParse.LoadXmlFile(filename);
		if (root != null)
		{
			manager.LoadXml(root);
		}
		return manager;
	}

	public bool LoadXml(XmlElement root)
	{
		bool success = true;
		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			FIAPPack pack = new FIAPPack();
			if (!pack.LoadXml(node as XmlElement))
			{
				success = false;
			}
			else if (Packs.ContainsKey(pack.Name) || (!string.IsNullOrEmpty(pack.StoreID) && StoreIDMap.ContainsKey(pack.StoreID)))
			{
				Debug.LogError("Duplicate IAP pack name or StoreID: " + pack.Name);
			}
			else
			{
				Packs.Add(pack.Name, pack);
				if (!string.IsNullOrEmpty(pack.StoreID))
				{
					StoreIDMap.Add(pack.StoreID, pack);
				}
			}
		}
		return success;
	}

	public FIAPPack GetPack(string name)
	{
		FIAPPack pack = null;
		// The name must not be null, since Dictionary.TryGetValue throws on a null key, unlike
		// GetPackByStoreID.
		Packs.TryGetValue(name, out pack);
		return pack;
	}

	public FIAPPack GetPackByStoreID(string storeID)
	{
		FIAPPack pack = null;
		if (storeID != null)
		{
			StoreIDMap.TryGetValue(storeID, out pack);
		}
		return pack;
	}

	public string GetStoreIDForPack(string packName)
	{
		FIAPPack pack = GetPack(packName);
		return (pack == null) ? null : pack.StoreID;
	}

	// Buys a pack with coins or tokens; false when the player is short.
	// A Money pack goes to the phone's store, which answers later (FStorekit), so this returns false.
	public bool BuyPack(string name)
	{
		FIAPPack pack = GetPack(name);
		if (pack == null)
		{
			return false;
		}
		if (pack.Currency == FPlayerData.Currency.Money)
		{
			FStorekit.Purchase(pack.StoreID);
			return false;
		}
		// The pack is applied only after PayCost succeeds.
		if (!FApp.CurrentPlayerData.PayCost(pack.Currency, pack.Cost, false))
		{
			return false;
		}
		pack.Apply();
		return true;
	}
}
