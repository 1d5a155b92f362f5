using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[Serializable]
public class FUpgrade {
  // Filled from data:
  protected string mName;
  protected string mVisibleName;
  protected string mDetails;
  protected string mShortDetails;
  protected string mUpgradeDetails;
  protected string mIcon;           // may not exist if this is the root
  protected string mForceBackground;   // Which background to use.  Empty string for don't care.  If set, we need to force this background.
  protected List<FBuffEffect> mEffects;
  protected int mCost;
  protected FPlayerData.Currency mCurrency;

  // Filled after this node has been fully loaded.
  protected List<FUpgrade> mChildren;
  protected List<FUpgrade> mPrereqs;
  protected List<string> mPrereqNames;
  protected List<int> mValidHeroes;
  protected int mLimit;
  protected int mInitialCount;   // The starting count to count when the scene started.  This is used to determine if there were any changes.
  protected int mCount;
  protected bool mPurchaseable;
  protected bool mVisible;       // controls whether or not this is shown in the graph
  protected bool mHiddenIfLocked; // When the upgrade graph is generated, this item will be hidden if it has a zero count and cannot currently be purchased.
  protected bool mSingleFloor;    // Is there an effect that specifies floor==true?

  public FUpgrade() {
  }

  public string Name {
    get {
      return mName;
    }
    set {
      mName = value;
    }
  }

  public string VisibleName {
    get {
      return mVisibleName;
    }
    set {
      mVisibleName = value;
    }
  }

  public string Details {
    get {
      return mDetails;
    }
    set {
      mDetails = value;
    }
  }

  public string ShortDetails {
    get {
      return mShortDetails;
    }
    set {
      mShortDetails = value;
    }
  }

  public string UpgradeDetails {
    get {
      return mUpgradeDetails;
    }
    set {
      mUpgradeDetails = value;
    }
  }


  public string Icon {
    get {
      return mIcon;
    }
    set {
      mIcon = value;
    }
  }

  public string ForceBackground {
    get {
      return mForceBackground;
    }
    set {
      mForceBackground = value;
    }
  }

  public List<FBuffEffect> Effects {
    get {
      return mEffects;
    }
  }

  public int Cost {
    get {
      return mCost;
    }
    set {
      mCost = value;
    }
  }


  public FPlayerData.Currency Currency {
    get {
      return mCurrency;
    }
    set {
      mCurrency = value;
    }
  }

  public bool Free {
    get {
      return ((mCost == 0) ? true : false);
    }
  }

  public List<FUpgrade> Prereqs {
    get {
      return mPrereqs;
    }
  }

  public List<FUpgrade> Children {
    get {
      return mChildren;
    }
  }

  public int Limit {
    get {
      return mLimit;
    }
    set {
      mLimit = value;
    }
  }

  public int Count {
    get {
      return mCount;
    }
    set {
      mCount = value;
    }
  }

  public int InitialCount {
    get {
      return mInitialCount;
    }
    set {
      mInitialCount = value;
    }
  }

  public bool Purchaseable {
    get {
      return mPurchaseable;
    }
    set {
      mPurchaseable = value;
    }
  }


	public bool Visible {
	  get {
	    return mVisible;
	  }
	  set {
	    mVisible = value;
	  }
	}

  public bool HiddenIfLocked {
    get {
      return mHiddenIfLocked;
    }
    set {
      mHiddenIfLocked = value;
    }
  }


  // Basic two step test:  is this item hidden-if-locked and is it currently locked?
  public bool HideData {
    get {
      // Hidden only when all three hold: the item opts in, none are owned, and it cannot be bought
      // right now. An owned item is never hidden by this test.
      if ((HiddenIfLocked == true) && (Count <= 0) && (ReadyToPurchase() == false)) {
	  	return true;
      }
      return false;
    }
  }

  public bool SingleFloor {
    get {
      return mSingleFloor;
    }
    set {
      mSingleFloor = value;
    }
  }
  

  // Sort Key
  protected string mSortKey;
  public string SortKey {
    get {
      return mSortKey;
    }
    set {
      mSortKey = value;
    }
  }

  // Member Fields to aid in zooming around the graph.
  protected string mQuestUnlock;
  public string QuestUnlock {
    get {
      return mQuestUnlock;
    }
    set {
      mQuestUnlock = value;
    }
  }

  protected int mTierOffset;
  public int TierOffset {
    get {
      return mTierOffset;
    }
    set {
      mTierOffset = value;
    }
  }

  protected int mHiddenTier;
  public int HiddenTier {
    get {
      return mHiddenTier;
    }
    set {
      mHiddenTier = value;
    }
  }

  public bool LoadXml(XmlElement root) {
    mPrereqs = new List<FUpgrade>();
    mChildren = new List<FUpgrade>();

    mPrereqNames = new List<string>();
    mEffects = new List<FBuffEffect>();
    mValidHeroes = new List<int>();

    mName = root.GetAttribute("Name");
    mVisibleName = root.GetAttribute("VisibleName");
    mDetails = root.GetAttribute("Details");
    mShortDetails = root.GetAttribute("ShortDetails");
    mUpgradeDetails = root.GetAttribute("UpgradeDetails");
    mIcon = root.GetAttribute("Icon");
    mForceBackground = root.GetAttribute("ForceBackground");
    
    // A missing or unparsable Cost defaults to 1, not 0, so Free is true only when the data writes
    // Cost="0".
    if (Int32.TryParse(root.GetAttribute("Cost"), out mCost) == false) {
      mCost = 1;
    }

    // A missing Limit defaults to 1, so by default an upgrade can be bought once.
    if (Int32.TryParse(root.GetAttribute("Limit"), out mLimit) == false) {
      mLimit = 1;
    }
    
    if (Int32.TryParse(root.GetAttribute("Count"), out mCount) == false) {
      mCount = 0;
    }
    // This snapshot of the loaded count is what later comparisons use to tell whether anything
    // changed during the scene.
    mInitialCount = mCount;

	// Purchaseable, Visible and HiddenIfLocked all default to true when absent or unparsable.
	if (Boolean.TryParse(root.GetAttribute("Purchaseable"), out mPurchaseable) == false) {
      mPurchaseable = true;
    }
    if (Boolean.TryParse(root.GetAttribute("Visible"), out mVisible) == false) {
      mVisible = true;
    }
	if (Boolean.TryParse(root.GetAttribute("HiddenIfLocked"), out mHiddenIfLocked) == false) {
      mHiddenIfLocked = true;
    }

    if (Int32.TryParse(root.GetAttribute("TierOffset"), out mTierOffset) == false) {
      mTierOffset = 0;
    }
    if (Int32.TryParse(root.GetAttribute("HiddenTier"), out mHiddenTier) == false) {
      mHiddenTier = 0;
    }

    // Handle currency.
    {
      string curString = root.GetAttribute("Currency");
      if (string.IsNullOrEmpty(curString) == false) {
	// Only enum member names are accepted here. An unknown name is logged and falls back to Coin,
	// and so does an absent attribute.
	if (Enum.IsDefined(typeof (FPlayerData.Currency), curString) == true) {
	  mCurrency = (FPlayerData.Currency)Enum.Parse(typeof (FPlayerData.Currency), curString);
	}
	else {
	  Debug.LogError("Invalid currency specified for Upgrade '" + mName + "'.");
	  mCurrency = FPlayerData.Currency.Coin;
	}
      }
      else {
	mCurrency = FPlayerData.Currency.Coin;
      }
    }

    // Pick up initial Prerequisite entries.  We'll parse them all out in a post process.
    string prereqName = root.GetAttribute("Prereq");
    // The Prereq attribute and any Prereq child elements both feed this name list. Names are
    // resolved later in LinkPrereq because the referenced upgrade may not be loaded yet.
    if ((prereqName != null) && (prereqName.Length > 0)) {
      mPrereqNames.Add(prereqName);
    }

    // Pick up optional sortkey entry.
    mSortKey = root.GetAttribute("SortKey");

    // Build a default sortkey parameter.
    if (string.IsNullOrEmpty(mSortKey) == true) {
      // The cost is zero-padded to nine digits so that string order matches numeric order, e.g.
      // cost 250 gives "000000250", which sorts before 1200 ("000001200").
      mSortKey = string.Format("{0:000000000}", mCost); 
    }


    // Optional text description of a quest to unlock it.
    mQuestUnlock = root.GetAttribute("QuestUnlock");

    // Assume we don't force a single floor.
	mSingleFloor = false;

    // Parse our children.
    foreach (XmlNode node in root.ChildNodes) {
      if (node.NodeType != XmlNodeType.Element) {
		continue;
      }
      else if (node.Name == "Prereq") {
		prereqName = ParsePrereqNode(node as XmlElement);
	
		// Add this prereq to our list.
		if ((prereqName != null) && (prereqName.Length > 0)) { 
		  mPrereqNames.Add(prereqName);
		}
      }

      else if (node.Name == "Effect") {
		FBuffEffect e = new FBuffEffect();
		if (e.ParseEffectNode(node as XmlElement) == true) {
		  mEffects.Add(e);
		  // One effect with Floor set is enough to mark the whole upgrade as single-floor.
		  if (e.Floor == true) {
		    mSingleFloor = true;
		  }
		}
      }

      else if (node.Name == "Hero") {
		string name = ParseHeroNode(node as XmlElement);
		if ((name != null) && (name.Length > 0)) {
		  // Hero names are resolved during loading, so FApp.HeroManager must already be available.
		  // Unknown names are logged and skipped.
		  FHeroDefinition heroDef = FApp.HeroManager.GetHeroByName(name);
		  if (heroDef != null) {
		    mValidHeroes.Add(heroDef.ID);
		  }
		  else {
		    Debug.Log("Update '" + mName + "' has invalid Hero node.");
		  }
		}
      }
    }

    // Always returns true; bad attributes fall back to defaults and bad child nodes are logged or
    // skipped.
    return true;
  }
  
  private string ParsePrereqNode(XmlElement root) {
    return root.GetAttribute("Name");
  }

  private string ParseHeroNode(XmlElement root) {
    return root.GetAttribute("Name");
  }

  // Link up our prerequisites.
  public void LinkPrereq(FUpgradeManager um) {
    // Each call appends to both this list and the prerequisite's Children, so this must run only
    // once per loaded set. Calling it again would duplicate the links.
    if (mPrereqNames.Count <= 0) {
      return;
    }

    foreach (string prename in mPrereqNames) {
      FUpgrade pre = um.GetUpgrade(prename);
      if (pre != null) {
	mPrereqs.Add(pre);
	// The child list is filled only from the child's side, so Children stays empty until every
	// upgrade has been linked.
	pre.Children.Add(this);
      }
      else {
	Debug.LogError("Invalid prereq (" + prename + ") on upgrade: " + mName);
      }
    }
  }

  /// <summary>
  /// The checks run in this order: purchaseable flag, every prerequisite owned at least once, count
  /// below limit, then quest. A quest blocks only if it exists and is incomplete. A missing quest
  /// manager or an unknown quest name does not block.
  /// </summary>
  public bool ReadyToPurchase() {
    if (Purchaseable == false) {
      return false;
    }

    // Do we have all prereqs?
    if (mPrereqs != null) {
      foreach (FUpgrade up in mPrereqs) {
	if (up.Count <= 0) {
	  return false;
	}
      }
    }

    if (mCount >= mLimit) {
      return false;
    }
    else {
      // Check for any pending quest.  We only include listed quests that have not yet been completed.  This behavior
      // can be changed.
      if (string.IsNullOrEmpty(mQuestUnlock) == false) {
	if (FApp.QuestManager != null) {
	  FQuest quest = FApp.QuestManager.GetQuest(mQuestUnlock);
	  if (quest != null) {
	    if (quest.Complete == false) {
	      return false;
	    }
	  }
	}
      }
      return true;
    }
  }

  public bool ValidForHero(FHero hero) {
    if (hero == null) {
      return false;
    }

    return ValidForHero(hero.HDID);
  }

  public bool ValidForHero(int id) {
    // An empty hero list means the upgrade is valid for every hero.
    if (mValidHeroes.Count <= 0) {
      return true;
    }

    // If our test hero is in our list of valid heroes, return true.
    if (mValidHeroes.Contains(id) == true) {
      return true;
    }

    return false;
  }

  public void DumpState(string indent="") {
    FApp.Log(indent + "Upgrade:  " + Name + ", VisName='" + VisibleName + "'.");
    FApp.Log(indent + "  Count=" + Count + ", InitialCount=" + InitialCount + ", Limit=" + Limit);
    FApp.Log(indent + "  Cost=" + Cost + ", ReadyToPurchase=" + ReadyToPurchase());
    FApp.Log(indent + "  Purchaseable=" + Purchaseable + ", HiddenIfLocked=" + HiddenIfLocked + ", Visible=" + Visible + ", Hide=" + HideData);

    FApp.Log(indent + "  Prereqs:  " + mPrereqs.Count);
    foreach (FUpgrade up in mPrereqs) {
      // Recurses through the whole prerequisite chain, always with a fixed four-space indent.
      up.DumpState("    ");
    }
  }

  /// <summary>
  /// Sums the owned counts of the children, not the number of children. Children owning 2 and 1
  /// give 3.
  /// </summary>
  public int GetActiveChildCount() {
    int count = 0;
    for (int i = 0; i < mChildren.Count; i++) {
      count += mChildren[i].Count;
    }
    return count;
  }

  public bool HasVisiblePrereqs() {
    for (int i = 0; i < mPrereqs.Count; i++) {
      if (mPrereqs[i].Visible) {
	return true;
      }
    }
    return false;
  }

  // Does this upgrade have any parent/child relationships with other upgrades?
  public bool HasUpgradeLevels() {
    if (mPrereqs.Count > 0) {
      if (this.HasVisiblePrereqs()) {
	return true;
      }
    }
    if (mChildren.Count > 0) {
      return true;
    }
    return false;
  }

  public int GetUpgradeLevel() {
    // Follows only the first prerequisite. For a chain A <- B <- C, C is level 2 and A is level 0.
    if ((mPrereqs.Count <= 0) || (mPrereqs[0] == null)) {
      return 0;
    }
    return mPrereqs[0].GetUpgradeLevel() + 1;
  }

  public bool HasAncestor(FUpgrade u) {
    // Searches depth-first through every prerequisite, not just the first.
    for (int i = 0; i < mPrereqs.Count; i++) {
      if (mPrereqs[i] == u) {
	return true;
      }
      if (mPrereqs[i].HasAncestor(u) == true) {
	return true;
      }
    }
    return false;
  }

  public bool CanPayCost() {
    // Uses the same discounted cost as BuyUpgrade, so the affordability count matches what a
    // purchase would charge.
    int discountedCost = FApp.CurrentPlayerData.GetDiscountedCost(this, mCost);
    return FApp.CurrentPlayerData.CanPayCost(mCurrency, discountedCost);
  }
}

public class FUpgradeManager {
  protected bool mChanged;
  protected string mFilename;

  public Dictionary<string,FUpgrade> Upgrades = new Dictionary<string,FUpgrade>();

  public FUpgradeManager() {
  }

  public bool Changed {
    get {
      return mChanged;
    }
    set {
      mChanged = value;
    }
  }

  public static FUpgradeManager CreateFromXmlFile(string filename) {
    FUpgradeManager fum = new FUpgradeManager();
    // Links are built only after a successful load, because linking needs every name already in
    // the dictionary.
    if (fum.LoadXml(filename) == true) {
      fum.LinkPrereqs();
    }
    return fum;
  }

  // Assume we're pulling the upgrades from an XML file based on a TextAsset file.
  public bool LoadXml(string filename) {
    mFilename = filename;  // saved off for later use.

    XmlDocument xmlDoc = new XmlDocument();
    try {
      // Resources.Load takes the path without extension. Any load or parse failure, including a
      // missing asset, is caught and logged, and false is returned.
      TextAsset textAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
      xmlDoc.LoadXml(textAsset.text);
      XmlElement root = xmlDoc.DocumentElement;
      if (root == null) {
	Debug.LogError("Failed to load/parse Upgrades file A.");
      }
      else {
	return LoadXml(root);
      }
    }
    catch {
      Debug.LogError("Failed to load/parse Upgrades file B.");
    }
    return false;
  }

  public bool LoadXml(XmlElement root) {
    bool ret = true;  // assume success.
    foreach (XmlNode node in root.ChildNodes) {
      if (node.NodeType != XmlNodeType.Element) {
	continue;
      }

      FUpgrade up = new FUpgrade();
      bool res = up.LoadXml(node as XmlElement);
      if (res == true) {
	// Add to our dictionary.
	if (Upgrades.ContainsKey(up.Name) == true) {
	  Debug.LogError("Duplicate Upgrade name: " + up.Name);
	  continue;
	}
	Upgrades.Add(up.Name, up);
      }
      else {
	ret = false;
      }
    }

    return ret;
  }

  // An optimized loader for track recording, where we simply unload and reload upgrades from the file.
  public void ClearAll() {
    Debug.Log("Clearing Upgrades and reloading with '" + mFilename + ".xml'.");

    // The reload creates new FUpgrade objects, so references held elsewhere point at the old ones.
    // Counts return to the file values; saved counts are not reapplied here.
    Upgrades.Clear();
    if (LoadXml(mFilename) == true) {
      LinkPrereqs();
    }
    mChanged = true;
  }


  public FUpgrade GetUpgrade(string name) {
    if (name == null) {
      return null;
    }

    FUpgrade up = null;
    if (Upgrades.TryGetValue(name, out up) == true) {
      return up;
    }
    return null;
  }

  public int GetUpgradeCount(string name) {
    if (name == null) {
      return 0;
    }

    FUpgrade up = null;
    if (Upgrades.TryGetValue(name, out up) == true) {
      return up.Count;
    }
    return 0;
  }

  public FUpgrade GetUpgradeByIcon(string icon) {
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      // With several matches, which one is returned depends on Dictionary enumeration order, which
      // is not guaranteed.
      if (kvp.Value.Icon == icon) {
	return kvp.Value;
      }
    }
    return null;
  }


  // This call is needed to set up all the prereq Lists.
  public void LinkPrereqs() {
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      kvp.Value.LinkPrereq(this);
    }
  }

  public bool BuyUpgrade(string name) {
    FUpgrade up = GetUpgrade(name);
    if (up == null) {
      return false;
    }

    // Only the limit is checked here. Prerequisites, the Purchaseable flag and quest gates are
    // left to the caller.
    if (up.Count >= up.Limit) {
      return false;
    }

    // set up our analytic variables
    string oldCoins = FApp.CurrentPlayerData.BucketedCoins;
    string oldTokens = FApp.CurrentPlayerData.BucketedTokens;

    int cost = FApp.CurrentPlayerData.GetDiscountedCost(up, up.Cost);
    if (FApp.CurrentPlayerData.PayCost(up.Currency, cost, true) == false) {
      return false;
    }

    // The count is raised only after payment succeeded, so a failed payment leaves the upgrade
    // unchanged.
    up.Count++;
    
    int numUpgrades = 0;
    int totalUpgrades = 0;
    FApp.UpgradeManager.GetNumberUpgrades(FApp.CurrentPlayerData.HeroDefinition.ID, out numUpgrades, out totalUpgrades);
    
    // Ok, we purchased the item.
    FFlurry.LogEvent("BuyUpgrade", 
		     new string[]{ "Upgrade", name,
                                   "CoinsBeforePurchase", oldCoins,
                                   "TokensBeforePurchase", oldTokens,
                                   "UpgradeCount", numUpgrades.ToString() } );

    FGoogleAnalytics.TrackEvent("Upgrade", "BuyUpgrade", name, numUpgrades);

    
    mChanged = true;  // we changed, thru the magic of mutability!
    return true;
  }

  // Another method to buy more upgrades that is normally used by the Loot screen.
  // We also clamp the count at the upgrade limit.
  public bool AddUpgrade(string name, int count) {
    FUpgrade up = GetUpgrade(name);
    if (up == null) {
      return false;
    }
    
    // If we have the upgrade, add the new count.
    up.Count += count;
    
    // Clamp the count.
    if (up.Count >= up.Limit) {
      // Grants without payment. E.g. count 1 plus 3 with limit 2 ends at 2.
      up.Count = up.Limit;
    }
    return true;
  }


  public void GetBonusScreenUpgrades(int heroID, List<String> upgrades) {
    // Upgrades with no parent or child links are always listed. In a chain, a parent is dropped
    // once any child is owned, and an unowned child is dropped while it has a visible
    // prerequisite.
    foreach (KeyValuePair<string,FUpgrade> kvp in FApp.UpgradeManager.Upgrades) {
      FUpgrade up = kvp.Value;
      if (up.ValidForHero(heroID) == false) {
	continue;
      }
      if (up.Visible == false) {
	continue;
      }
      
      // Handle case where this is a two level upgrade and the bonus screen should not display the parent upgrade.
      if ((up.Children.Count <= 0) && (up.Prereqs.Count <= 0)) {
	upgrades.Add(up.Name);
      }
      else if (up.GetActiveChildCount() > 0) {
	continue;
      }
      else if ((up.Count <= 0) && (up.Prereqs.Count > 0) && (up.HasVisiblePrereqs() == true)) {
	continue;
      }
      else {
	upgrades.Add(up.Name);
      }
    }
  }

  public void GetValidUpgrades(FHero hero, List<String> upgrades) {
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      if (kvp.Value.ValidForHero(hero) == false) {
	continue;
      }
      if (kvp.Value.Visible == false) {
	continue;
      }
      
      // Count must be non-zero
      if (kvp.Value.Count <= 0) {
	continue;
      }

      // Handle case where this is a two level upgrade and the bonus screen should not display the parent upgrade.
      if (kvp.Value.GetActiveChildCount() > 0) {
	continue;
      }
      else {
	// Add this upgrade to our return set.
	for (int i = 0; i < kvp.Value.Count; i++) {
	  // Each upgrade is added once per owned count, so a count of 3 yields three entries.
	  upgrades.Add(kvp.Value.Name);
	}
      }
    }
  }

  public void Save() {
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      // Counts are saved under the upgrade Name, so renaming an upgrade in the data loses its
      // saved count.
      PreviewLabs.PlayerPrefs.SetInt(kvp.Value.Name, kvp.Value.Count);
    }
  }


  public void Load() {
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      int count = PreviewLabs.PlayerPrefs.GetInt(kvp.Value.Name, 0);
      // Saved counts above the current limit are trimmed, so lowering a Limit in data also caps
      // old saves. A missing key loads as 0. InitialCount is not updated here.
      if (count > kvp.Value.Limit) {
	count = kvp.Value.Limit;
      }

      kvp.Value.Count = count;
    }
  }


  public void DumpState() {
    FApp.Log("UpgradeManager state: " + Upgrades.Count + ".");
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      kvp.Value.DumpState();
    }
  }

  // Determines the number of upgrades that are visible AND where count > 0;
  public void GetNumberUpgrades(int heroID, out int ownedUpgrades, out int totalUpgrades) {
    ownedUpgrades = 0;
    totalUpgrades = 0;
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      if (kvp.Value.ValidForHero(heroID) == false) {
	continue;
      }
      if (kvp.Value.Visible == false) {
	continue;
      }

      // Don't include the placeholder when doing our upgrade counts!
      if (kvp.Value.Name == "GetCoinsPlaceholder") {
	continue;
      }

      totalUpgrades++;

      if (kvp.Value.Count > 0) {
	ownedUpgrades++;
      }
    }
  }

  // Determine # Of Affordable Upgrades.
  public int GetNumberAffordableUpgrades(int heroID) {
    int affordableUpgrades = 0;
    foreach (KeyValuePair<string,FUpgrade> kvp in Upgrades) {
      if (kvp.Value.ValidForHero(heroID) == false) {
	continue;
      }
      if (kvp.Value.Visible == false) {
	continue;
      }

      // Skip upgrade if the count is greater than zero.
      if (kvp.Value.Count > 0) {
	continue;
      }

      // Skip upgrade if can't currently pay for it.
      if (kvp.Value.CanPayCost() == false) {
	continue;
      }
      
      // Skip upgrade unless ready to purchase it.
      if (kvp.Value.ReadyToPurchase() == false) {
	continue;
      }

      // Don't include the placeholder when doing our upgrade counts!
      if (kvp.Value.Name == "GetCoinsPlaceholder") {
	continue;
      }

      affordableUpgrades++;
    }
    
    // And we are done!
    return affordableUpgrades;
  }
}
