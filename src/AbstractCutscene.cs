/*
 * Base for cutscene components: each subclass names its scene type, loads and deserializes
 * cutscene data through coroutines, and plays it, with a default JSON file name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractCutscene : MonoBehaviour {

    protected string _cutsceneJsonPath = "Cutscene_Data.json";

    public abstract string sceneType { get; }
    public abstract IEnumerator LoadCutscene();
    protected abstract IEnumerator DeserializeCutscene(string cutsceneName);
    public abstract void PlayCutscene();
	
}
