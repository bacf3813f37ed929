/*
 * Debug hook that starts a cutscene transition through the Welbevio singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugManager : MonoBehaviour {
    public void LoadCutscene(string cutscene)
    {
        Welbevio.instance.TransitionToCutscene(cutscene);
    }
}
