/*
 * Shows Dialoguer conversations in an NGUI dialogue box, with text that types out, a speaker
 * portrait and two choice buttons. InitDialogueUI must run first: it builds the tweens that the
 * text phase handler checks, shrinks the boxes and subscribes to Dialoguer's events. After
 * StartDialogue, Dialoguer drives the box through the handlers. The start event opens the box.
 * Each text phase fills in the name, portrait and choices and starts a coroutine that types the
 * text. The end event closes the box. Plain text moves on from Update when the Action button is
 * pressed once the text is fully typed; branched text moves on only through SelectChoice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using InControl;

public class UI_Dialogue : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _dialogueLabel;
    [SerializeField] private Transform _dialogueBox;
    [SerializeField] private UI_Dialogue_Choice _choiceBox1;
    [SerializeField] private UI_Dialogue_Choice _choiceBox2;
    private Tweener _openTween;
    private Tweener _closeTween;
    private Sequence _hideChoicesTween;

    private bool _dialogue;
    private bool _ending;
    private bool _showDialogueBox;
    private bool _isBranchedText;
    private string[] _branchedTextChoices;
    private int _currentChoice;

    private DialoguerDialogues _currentDialogue;
    /// <summary>
    /// The typing coroutine of the current text phase, kept so that a new phase, an end or
    /// OnDestroy can stop it.
    /// </summary>
    private IEnumerator _currentCoroutine;

    /// <summary>
    /// The fully resolved text for the current phase and the part shown so far; when the two are
    /// equal, typing is done, which Update and CalculateText both test.
    /// </summary>
    private string _windowTargetText = string.Empty;
    private string _windowCurrentText = string.Empty;
    private int _textFrames = int.MaxValue;

    [SerializeField] private UI2DSprite _faceSprite;
    [SerializeField] private UI2DSprite _hairSprite;
    [SerializeField] private UI2DSprite _bgSprite;
    [SerializeField] private Sprite _bodyType1Head;
    [SerializeField] private Sprite _bodyType2Head;

    /// <summary>
    /// True from StartDialogue until the dialogue ends; Update moves the dialogue on only while it
    /// is set.
    /// </summary>
    private bool running = false;

    /// <summary>
    /// The placeholders that ReplaceStrings resolves through GetReplacedString, in this order.
    /// </summary>
    private string[] _replaceStrings = new string[] { 
        "[PLAYER]", 
        "[PLAYER FIRSTNAME]",
        "[OCCUPATION]",
        "[ARTIFACT TYPE]", 
        "[TEAM MEMBER FLORA]",
        "[TEAM MEMBER FAUNA]",
        "[TEAM MEMBER MINERAL]",
        "[MOST RECENT SPECIMEN]",
        "[MINERAL LATE PERMIAN]"
    };

    private void Update()
    {
        // Pressing Action while text is still typing does nothing; once the label equals the
        // target, the press continues the dialogue. Branched text is left to the choice buttons.
        if(!_isBranchedText && running && GameManager.instance.characterActions.Action.WasPressed && _windowCurrentText == _windowTargetText)
        {
            Dialoguer.ContinueDialogue();
        }
    }

    /// <summary>
    /// Initialize Dialogue UI and Dialoguer
    /// </summary>
    public void InitDialogueUI()
    {
        running = false;

        // These tweens exist before any text phase, and the text phase handler reads _closeTween.
        _openTween = _dialogueBox.DOScale(1f, 0.33f);
        _closeTween = _dialogueBox.DOScale(0f, 0.33f);

        // Vector2.zero converts to a Vector3 with z 0, so the scale equals Vector3.zero, which is
        // the test the text phase handler uses to reopen the box.
        _dialogueBox.localScale = Vector2.zero;
        _choiceBox1.transform.localScale = Vector2.zero;
        _choiceBox2.transform.localScale = Vector2.zero;

        Dialoguer.Initialize();

        AddDialoguerEvents();

    }

    /// <summary>
    /// Start Dialogue by dialogue
    /// </summary>
    /// <param name="dialogue"></param>
    public void StartDialogue(DialoguerDialogues dialogue)
    {
        _currentDialogue = dialogue;

        Dialoguer.StartDialogue(_currentDialogue);
        running = true;
    }

    public void OpenDialogueBox()
    {
        _dialogueBox.gameObject.SetActive(true);
        // The box is activated before it scales up from its current scale; _dialogue turns true
        // once the 0.33-second scale finishes.
        _openTween = _dialogueBox.DOScale(1f, 0.33f).OnComplete( delegate { _dialogue = true; });

        _openTween.Play();
    }

    public void CloseDialogueBox()
    {
        // The box is deactivated only after it has shrunk to zero.
        _closeTween = _dialogueBox.DOScale(0f, 0.33f).OnComplete(delegate { _dialogueBox.gameObject.SetActive(false); });

        _closeTween.Play();
    }

    public void ShowChoiceBoxes()
    {
        // A hide still running from the last choice is stopped, so it cannot shrink and
        // deactivate these boxes.
        _hideChoicesTween.Kill(false);

        _choiceBox1.gameObject.SetActive(true);
        _choiceBox2.gameObject.SetActive(true);

        Sequence s = DOTween.Sequence();

        // Both boxes grow together from time 0, and each button is enabled only when its own
        // scale-up ends, so a choice can't be clicked mid-animation.
        s.Insert(0, _choiceBox1.transform.DOScale(1f, 0.33f).OnComplete(delegate { _choiceBox1.uiButton.isEnabled = true; }));
        s.Insert(0, _choiceBox2.transform.DOScale(1f, 0.33f).OnComplete(delegate { _choiceBox2.uiButton.isEnabled = true; }));

        s.Play();
    }

    public void HideChoiceBoxes()
    {
        Sequence s = DOTween.Sequence();

        // Each button is disabled as its shrink starts, so a choice can't be submitted twice while
        // the boxes close.
        s.Insert(0, _choiceBox1.transform.DOScale(0f, 0.33f).OnStart(delegate { _choiceBox1.uiButton.isEnabled = false; }).OnComplete(delegate { _choiceBox1.gameObject.SetActive(false); }));
        s.Insert(0, _choiceBox2.transform.DOScale(0f, 0.33f).OnStart(delegate { _choiceBox2.uiButton.isEnabled = false; }).OnComplete(delegate { _choiceBox2.gameObject.SetActive(false); }));

        s.Play();
        _hideChoicesTween = s;
    }

    public void SelectChoice(int choice)
    {
        // The boxes start to hide before the choice index goes to Dialoguer, so a next phase with
        // choices shows them again.
        HideChoiceBoxes();
        Dialoguer.ContinueDialogue(choice);
    }

    #region Dialoguer Callbacks
    /// <summary>
    /// Adds Dialoguer callbacks
    /// </summary>
    private void AddDialoguerEvents()
    {
        // Standard Events
        Dialoguer.events.onStarted += onDialogueStartedHandler;					// STARTED dialogue event
        Dialoguer.events.onEnded += onDialogueEndedHandler;						// ENDED dialogue event
        Dialoguer.events.onInstantlyEnded += onDialogueInstantlyEndedHandler;	// INSTANTLY ENDED dialogue event
                                                                                // Text + Choice Events
        Dialoguer.events.onTextPhase += onDialogueTextPhaseHandler;				// TEXT PHASE dialogue event
        Dialoguer.events.onWindowClose += onDialogueWindowCloseHandler;			// WINDOW CLOSE dialogue event
                                                                                // Message Events
        Dialoguer.events.onMessageEvent += onDialoguerMessageEvent;				// 'MESSAGE' dialogue event
    }
    /// <summary>
    /// Removes Dialoguer callbacks
    /// </summary>
    private void RemoveDialoguerEvents()
    {
        // Standard Events
        Dialoguer.events.onStarted -= onDialogueStartedHandler;					// STARTED dialogue event
        Dialoguer.events.onEnded -= onDialogueEndedHandler;						// ENDED dialogue event
        Dialoguer.events.onInstantlyEnded -= onDialogueInstantlyEndedHandler;	// INSTANTLY ENDED dialogue event
                                                                                // Text + Choice Events
        Dialoguer.events.onTextPhase -= onDialogueTextPhaseHandler;				// TEXT PHASE dialogue event
        Dialoguer.events.onWindowClose -= onDialogueWindowCloseHandler;			// WINDOW CLOSE dialogue event
                                                                                // Message Events
        Dialoguer.events.onMessageEvent -= onDialoguerMessageEvent;				// 'MESSAGE' dialogue event
    }
    /// <summary>
    /// When Dialogue starts 
    /// </summary>
    private void onDialogueStartedHandler()
    {
        // Camera drag stays blocked for the length of the dialogue; both end handlers turn it back
        // on.
        _showDialogueBox = true;

        OpenDialogueBox();

        CameraManager.instance.ToggleCameraDrag(false);
    }
    /// <summary>
    /// When Dialogue ends
    /// </summary>
    private void onDialogueEndedHandler()
    {
        _ending = true;

        // Stops the typing mid-text so the coroutine does not keep writing into a closing box.
        if (_currentCoroutine != null)
        {
            StopCoroutine(_currentCoroutine);
        }

        CloseDialogueBox();

        running = false;

        CameraManager.instance.ToggleCameraDrag(true);
    }

    public void OnDestroy()
    {
        // Unsubscribes so that Dialoguer no longer calls into a destroyed object, then reuses the
        // instant-end cleanup to stop typing and restore camera drag.
        RemoveDialoguerEvents();
        onDialogueInstantlyEndedHandler();
    }
    /// <summary>
    /// When Dialogue instantly ends
    /// </summary>
    private void onDialogueInstantlyEndedHandler()
    {
        if (_currentCoroutine != null)
        {
            StopCoroutine(_currentCoroutine);
        }

        _dialogue = false;
        _showDialogueBox = false;
        // Unlike the normal end, the box snaps to scale zero at once, with no closing tween.
        _dialogueBox.localScale = Vector2.zero;

        running = false;

        CameraManager.instance.ToggleCameraDrag(true);
    }
    /// <summary>
    /// When text is displaying
    /// </summary>
    /// <param name="data"></param>
    private void onDialogueTextPhaseHandler(DialoguerTextData data)
    {
        // A text phase that arrives while the box is closing stops the close, so its end won't
        // deactivate the box, and then reopens it; a box already shrunk to zero is reopened too.
        if(_closeTween.IsPlaying())
        {
            _closeTween.Kill(false);
            OpenDialogueBox();
        }
        else if (_dialogueBox.localScale == Vector3.zero)
        {
            OpenDialogueBox();
        }

        // Stop any old coroutines 
        if (_currentCoroutine != null)
        {
            StopCoroutine(_currentCoroutine);
        }

        // Choices are read for every phase, but only branched text uses them.
        _isBranchedText = data.windowType == DialoguerTextPhaseType.BranchedText;
        _branchedTextChoices = data.choices;
        _currentChoice = 0;

        if(_isBranchedText)
        {
            // Branched text puts the box 50 units higher than the plain text position of -325.
            _dialogueBox.localPosition = new Vector3(0, -275, 0);
            ShowChoiceBoxes();
            // Only the first two choices are shown, with indexes 0 and 1 passed back through
            // SelectChoice, so the list must hold at least two entries.
            _choiceBox1.SetChoice(_branchedTextChoices[0], 0);
            _choiceBox2.SetChoice(_branchedTextChoices[1], 1);
        }
        else
        {
            _dialogueBox.localPosition = new Vector3(0, -325, 0);
        }
        // Set target/current text 
        _windowCurrentText = string.Empty;
        _windowTargetText = data.text;

        string nameText = data.name;

        _windowTargetText = ReplaceStrings(_windowTargetText);

        nameText = ReplaceStrings(nameText);
        
        _dialogueLabel.text = _windowCurrentText;
        _nameLabel.text = nameText;

        // The speaker is found by full name after placeholder substitution, so a name of
        // "[PLAYER]" matches the player character.
        Character character = GameManager.instance.charactersInScene.Find(x => x.info.fullName == nameText);

        if(character != null)
        {
            _bgSprite.gameObject.SetActive(true);
            // Body type 1 uses the first head sprite; every other value uses the second.
            if (character.info.bodyType == 1)
            {
                _faceSprite.sprite2D = _bodyType1Head;
            }
            else
            {
                _faceSprite.sprite2D = _bodyType2Head;
            }
            _faceSprite.color = character.info.skinColor;
            _hairSprite.color = character.info.hairColor;
            // hairType indexes GameManager's hair sprite list.
            _hairSprite.sprite2D = GameManager.instance.hairSprites[character.info.hairType];
            _bgSprite.color = character.info.shirtColor;
        }
        else
        {
            // With no matching character, the portrait background is hidden, while the name and
            // text still show.
            _bgSprite.gameObject.SetActive(false);
            Debug.LogWarning("No character name found for dialogue");
        }

        _showDialogueBox = true;

        // Start coroutine for this 'Text Phase'
        _currentCoroutine = CalculateText();
        StartCoroutine(_currentCoroutine);
    }
    /// <summary>
    /// When window/dialogue closes 
    /// </summary>
    private void onDialogueWindowCloseHandler()
    {
    }

    private void onDialoguerMessageEvent(string message, string metadata)
    {

    }
    /// <summary>
    /// Builds text over time 
    /// </summary>
    private IEnumerator CalculateText()
    {
        // Runs until the shown text equals the target; if the coroutine is stopped from outside,
        // the label is left partly typed.
        while(_windowCurrentText != _windowTargetText)
        {
            // If we have no target text to calculate, wait a frame since we may still be in Dialoguer.BuildSelection()
            if (_windowTargetText == string.Empty || _windowCurrentText == _windowTargetText)
            {
                yield return null;
            }

            // One letter is added per pass. With the 0.017-second wait, a 60-letter line takes at
            // least about one second to type.
            int frames = 1;

            // Build text if not all text is displayed
            if (_windowCurrentText != _windowTargetText)
            {
                for (int i = 1; i <= frames; i++)
                {
                    // If the target is calculated, exit loop and do not calculate further target letters 
                    if (_windowTargetText.Length <= _windowCurrentText.Length)
                    {
                        break;
                    }
                    // Build 
                    _windowCurrentText += _windowTargetText[_windowCurrentText.Length].ToString();
                }
            }

            // Set dialogue 
            _dialogueLabel.text = _windowCurrentText;

            // Wait briefly before adding the next letter 
            yield return new WaitForSeconds(0.017f);
        }
    }
    #endregion

    /// <summary>
    /// Checks for strings to replace
    /// </summary>
    /// <param name="toReplace"></param>
    public string ReplaceStrings(string toReplace)
    {
        // Every placeholder is resolved on each call, even when it does not appear in the text, so
        // each call runs all the GameManager lookups.
        string finalOutput = toReplace;

        for (int i=0; i<_replaceStrings.Length; i++)
        {
            // String.Replace removes a placeholder when its replacement is null, which is what
            // happens to [MOST RECENT SPECIMEN] when no specimens have been collected.
            finalOutput = finalOutput.Replace(_replaceStrings[i], GetReplacedString(_replaceStrings[i]));
            
        }

        return finalOutput;
    }
    /// <summary>
    /// Gets replaced String 
    /// </summary>
    /// <param name="type"></param>
    private string GetReplacedString(string type )
    {
        switch(type)
        {
            case "[PLAYER]":
                return GameManager.instance.playerCharacter.info.fullName;
            case "[PLAYER FIRSTNAME]":
                return GameManager.instance.playerCharacter.info.firstName;
            case "[OCCUPATION]":
                return GameManager.instance.playerCharacter.info.occupation.name.ToLower();
            case "[ARTIFACT TYPE]":
                return GameManager.instance.playerCharacter.info.occupation.recoverableType.ToString().ToLower();
            case "[TEAM MEMBER FLORA]":
                // Takes the first character in the scene whose occupation recovers plants,
                // skipping one named Advisor; if there is none, the placeholder becomes empty. The
                // fauna and mineral cases below follow the same rule.
                Character floraTeamMember = GameManager.instance.charactersInScene.Find(x => x.info.occupation.recoverableType == Specimen.Types.Plant && x.info.fullName != "Advisor");
                if(floraTeamMember != null)
                {
                    return floraTeamMember.info.fullName;
                }
                else
                {
                    return string.Empty;
                }

            case "[TEAM MEMBER FAUNA]":
                Character faunaTeamMember = GameManager.instance.charactersInScene.Find(x => x.info.occupation.recoverableType == Specimen.Types.Animal && x.info.fullName != "Advisor");

                if (faunaTeamMember != null)
                {
                    return faunaTeamMember.info.fullName;
                }
                else
                {
                    return string.Empty;
                }
            case "[TEAM MEMBER MINERAL]":
                Character mineralTeamMember = GameManager.instance.charactersInScene.Find(x => x.info.occupation.recoverableType == Specimen.Types.Rock && x.info.fullName != "Advisor");

                if (mineralTeamMember != null)
                {
                    return mineralTeamMember.info.fullName;
                }
                else
                {
                    return string.Empty;
                }
            case "[MOST RECENT SPECIMEN]":
                if(GameManager.instance.specimensCollectedInExpedition.Count > 0)
                {
                    // The last entry of the expedition's collected list counts as the most recent.
                    return GameManager.instance.specimensCollectedInExpedition[GameManager.instance.specimensCollectedInExpedition.Count - 1].name;
                }
                else
                {
                    return null;
                }
            case "[MINERAL LATE PERMIAN]":
                // The first Rock specimen with some completeness whose span includes LatePermian,
                // as withinPeriod reports it.
                Specimen mineral = GameManager.instance.specimens.Find(x => x.withinPeriod(Periods.LatePermian) && x.completeness > 0 && x.type == Specimen.Types.Rock);

                if (mineral != null)
                {
                    return mineral.name;
                }
                else
                {
                    return string.Empty;
                }



            default:
                // An unknown placeholder resolves to empty text.
                return string.Empty;
        }
    }
}
