/*
 * Defines a score entry holding a name, a score, an image and the service it came from (Facebook
 * or GameCircle), set only in the constructor and exposed through read-only properties.
 */
using UnityEngine;

public enum FScoreEntryTypes
{
	Facebook,
	GameCircle
}

public class FScoreEntry
{
	protected string mName;
	protected int mScore;
	protected FScoreEntryTypes mType;
	protected Texture2D mImage;

	public FScoreEntry(string name, int score, FScoreEntryTypes type, Texture2D image)
	{
		mName = name;
		mScore = score;
		mType = type;
		mImage = image;
	}

	public string Name
	{
		get { return mName; }
	}

	public int Score
	{
		get { return mScore; }
	}

	public FScoreEntryTypes Type
	{
		get { return mType; }
	}

	public Texture2D Image
	{
		get { return mImage; }
	}
}
