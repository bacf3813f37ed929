using UnityEngine;

/// <summary>
/// The base ui class for all inherited ui types
/// </summary>
public abstract class AbstractUI : MonoBehaviour {
    #region Entrypoint

    /// <summary>
    /// System.Enum lets each subclass pass its own panel-state enum.
    /// </summary>
    public abstract void EnablePanel(System.Enum panelState);
    public abstract void DisablePanel(System.Enum panelState);
    public abstract void SetUI();
    public abstract void StartUI();

    #endregion
}
