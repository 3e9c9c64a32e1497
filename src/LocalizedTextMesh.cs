using UnityEngine;

/// <summary>
/// Awake reads the TextMesh on this object, so the attribute makes sure one is always present.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour {
    public string keyValue;

    public LocalizedTextMesh() {
    }

    public void Awake() {
        LocalizeTextMesh(this.keyValue);
    }

    /// <summary>
    /// A null or empty key logs an error and leaves the current text as it is.
    /// </summary>
    public void LocalizeTextMesh(string keyValue) {
        if(string.IsNullOrEmpty(keyValue)) {
            Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
            return;
        }
        gameObject.GetComponent<TextMesh>().text = Language.Get(keyValue);
    }
}
