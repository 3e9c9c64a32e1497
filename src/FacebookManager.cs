using UnityEngine;

/// <summary>
/// Shares a new character (with its web page) or a game's score and level to the social network.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager instance;

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ShareCharToFacebook(CharacterData _character)
	{
		Services.Share.Post("I got " + _character.mCharName + "!", _character.mCharWebString);
	}

	public void ShareScoreToFacebook(int _score, int _level)
	{
		Services.Share.Post("I scored " + _score + " and reached level " + _level + "!", null);
	}
}
