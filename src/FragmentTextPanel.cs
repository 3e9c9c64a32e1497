/*
 * Each setup call increments fragCount, never reset and regardless of id, and shows that count
 * beside the given fragment's icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FragmentTextPanel : MonoBehaviour {
    public TextMeshProUGUI myText;
    public Image myFragmentImage;
    private int fragCount;

    public void SetUpFragmentText(FRAGMENT_ID id) {
        fragCount++;
        myFragmentImage.sprite = CharacterDataHandler.instance.GetFragmentIcon (id);
        myText.text = fragCount.ToString ();
    }
}
