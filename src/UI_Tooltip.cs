/*
 * Loads tooltip texts by key from a JSON path and shows one at a time in a label that scales in
 * and out. InitTooltips must finish before SetTooltip is called, because the key table exists only
 * after deserializing. Enabling and disabling share one intro tween field, so each kills a running
 * tween first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UI_Tooltip : MonoBehaviour {

    public string currentTooltip{
        get { return _currentTooltip; }
    }

    [SerializeField] string _tooltipJsonPath;

    private Dictionary<string, string> _tooltips;
    private string _currentTooltip;

    [SerializeField] UILabel _dialogueLabel;
    [SerializeField] Transform tooltipTransform;
    private Tweener _introTween;

    public IEnumerator InitTooltips()
    {
        tooltipTransform.localScale = Vector2.zero;
        yield return DeserializeTooltips();
    }

    public void EnableTooltips()
    {

        if (_introTween != null && _introTween.IsPlaying())
        {
            // Killing a running disable also drops its pending deactivation.
            _introTween.Kill();
        }
        _introTween = tooltipTransform.DOScale(1f, 0.5f);
        _introTween.Play();
    }

    public void DisableTooltips()
    {
        if (_introTween != null && _introTween.IsPlaying())
        {
            _introTween.Kill();
        }
        _introTween = tooltipTransform.DOScale(0f, 0.5f).OnComplete(delegate { gameObject.SetActive(false); });
        _introTween.Play();
    }

    private IEnumerator DeserializeTooltips()
    {
        CoroutineWithData deserialize = new CoroutineWithData(this, _tooltipJsonPath.DeserializeData());
        yield return deserialize.coroutine;
        var returnValue = (Dictionary<string, object>)deserialize.result;

        if (returnValue != null)
        {
            _tooltips = new Dictionary<string, string>();

            foreach (KeyValuePair<string, object> pair in returnValue)
			{
				// Each value is cast to string, so a value in the data that is not a string
				// throws.
				_tooltips.Add(pair.Key,(string) pair.Value);
			}
        }
        else
        {
            Debug.LogError("Tooltip Data Could Not Be Deserialized");
        }
    }

    public void SetTooltip(string tooltip)
    {
        string tooltipString = "";

        // An unknown key leaves the previous text and the current key unchanged.
        if (_tooltips.TryGetValue(tooltip, out tooltipString))
        {
            _currentTooltip = tooltip;
            _dialogueLabel.text = tooltipString;
        }
        else
        {
            Debug.LogWarning("Tooltip Does Not Exist");
        }
    }
}
