/*
 * Holds one friend's Facebook id, name, picture state and per-level scores; the constructor
 * replaces a null scores dictionary with an empty one, so levelsScores is never null after
 * construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class WFBUser {

	public string fbID;
	public string fbName;
	public string imageUrl;
	public bool isImageLoaded;
	public Sprite profilePictureSprite;
	public Dictionary<int, int> levelsScores;
	public int maxLevel;

	public WFBUser(string FBID, string FBName, string imageUrl, bool isImageLoaded, Sprite ProfilePictureSprite, Dictionary<int,int> LevelsScores, int maxLevel = 0){
	
		this.fbID = FBID;
		this.fbName = FBName;
		this.imageUrl = imageUrl; 
		this.isImageLoaded = isImageLoaded;
		this.profilePictureSprite = ProfilePictureSprite;
		this.maxLevel = maxLevel;
		if(LevelsScores == null)
		{	
			levelsScores = new Dictionary<int,int>();
		}
		else
		{
			levelsScores = LevelsScores;
		}
	}

}
