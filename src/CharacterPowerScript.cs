/*
 * Base for character powers stored as ScriptableObject assets. Each subclass reads its effect
 * value from a table built from perLevelValues and keyed by power level.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CharacterPowerScript : ScriptableObject {

    [HideInInspector]
    public string editorDescription;

    [HideInInspector]
    public string mPowerDescription;

    public CharacterPowerTrigger mPowerType;

    public abstract void ActivatePassive(CharacterID id);
    public abstract void UpdatePowerDescription(CharacterID id);

    public void InitializePower(CharacterID id)
    {
        // The table must be built before UpdatePowerDescription reads it.
        PerformKeyValueAssignation();
        UpdatePowerDescription(id);
    }

    //Unique Public Variabes For Every Power
    public List<float> perLevelValues = new List<float>();
    protected Dictionary<int, float> myDictionary = new Dictionary<int, float>();

    public virtual void PerformKeyValueAssignation()
    {
        for (int i = 0; i < perLevelValues.Count; i++)
        {
            // Keys are list indices, so level 0 reads the first value. The indexer overwrites
            // existing keys on repeat calls instead of throwing.
            myDictionary[i] = perLevelValues[i];
        }
    }
}
