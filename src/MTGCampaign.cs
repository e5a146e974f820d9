/*
 * A serializable ad campaign record whose fields are all strings, with a wrapper class that holds
 * many of them as one object.
 */
using UnityEngine;

[System.Serializable]
public class MTGCampaign
{
	/** The ad id. */
	public string adId;

	/** The package name. */
	public string packageName;

	/** The app name. */
	public string appName;

	/** The app desc. */
	public string appDesc;

	/** The app size. */
	public string appSize;

	/** The icon url. */
	public string iconUrl;

	/** The image url. */
	public string imageUrl;

	/** The ad call. */
	public string adCall;

	/** The type. */
	public string type;

	/** The timestamp. */
	public string timestamp;

	/** The data template. */
	public string dataTemplate;
    
	/** The index. */
	public string index;
}

[System.Serializable]
public class MTGCampaignArrayWrapper
{
	/// <summary>
	/// Holds the campaign list in one serializable field.
	/// </summary>
	public MTGCampaign[] objects;
}
