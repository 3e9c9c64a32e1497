/*
 * Shows a random fragment character's icon on this object's Image and keeps that character's
 * fragment ID in _mID.
 */
using UnityEngine;
using UnityEngine.UI;

public class FragmentScript : MonoBehaviour
{
    [HideInInspector]
    public FRAGMENT_ID _mID;

    public void SetUpFragment()
    {
        CharacterData fragmentChar = CharacterDataHandler.instance.GetRandomFragmentChar();
        _mID = fragmentChar.mFragmentID;
        GetComponent<Image>().sprite = fragmentChar.mFragmentIconSprite;
    }
}
