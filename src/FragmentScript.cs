using UnityEngine;
using UnityEngine.UI;

public class FragmentScript : MonoBehaviour
{
    [HideInInspector]
    public FRAGMENT_ID _mID;

    /// <summary>
    /// Picks a random fragment character and keeps its ID alongside the icon so the two always
    /// match.
    /// </summary>
    public void SetUpFragment()
    {
        CharacterData _data = CharacterDataHandler.instance.GetRandomFragmentChar();
        _mID = _data.mFragmentID;
        GetComponent<Image>().sprite = _data.mFragmentIconSprite;
    }
}
