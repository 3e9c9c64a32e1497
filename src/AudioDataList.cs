/*
 * A ScriptableObject asset that holds two AudioObject lists, sfxList and bgmList.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioDataList : ScriptableObject
{
    public List<AudioObject> sfxList;
    public List<AudioObject> bgmList;
}
