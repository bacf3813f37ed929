/*
 * Drives a two-page character creator. Page one collects name, pronoun and occupation; page two
 * collects body type, hairstyle and four colours, all shown live on a preview rig. SetPanel must
 * run before the other methods, since it clones both body rigs and the hair sprites that every
 * other setter writes to. Toggle and input callbacks store each choice and then check whether the
 * Next or Submit button may appear. Colours go through the picker: OnColorChange previews a colour
 * and SetColor commits it. Submit builds a Character_Info from the stored fields, saves it as
 * "player" and switches the start UI to team selection.
 */
using System;
using DG.Tweening;
using SmoothMoves;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Panel_PlayerCreation : MonoBehaviour
{
    /// <summary>
    /// Which colour group the open picker edits. It is None when no picker is open, and both
    /// OnColorChange and SetColor branch on it.
    /// </summary>
    private ColorSelecting _selectingColor;
    
    [SerializeField]
    private UIPanel _panel;

    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }
    
    [SerializeField]
    private UIWidget _playerCreationPanel1;
    [SerializeField]
    private UIWidget _playerCreationPanel2;
    
    //Public Character Stuff
    private bool _set = false;

    /// <summary>
    /// Reports whether SetPanel has finished at least once.
    /// </summary>
    public bool set
    {
        get
        {
            return _set;
        }
    }
    
    //Private Character Stuff
    private bool _skinSet = false;
    /// <summary>
    /// These flags, with _skinSet, record which page-two choices are committed. CheckSubmitButton
    /// and Submit need all five to be true.
    /// </summary>
    private bool _pantSet = false;
    private bool _hairSet = false;
    private bool _shirtSet = false;
    private bool _bodySet = false;

    /// <summary>
    /// These start as prefab references. The first SetPanel call replaces each with its own clone,
    /// so all later code works on the clones.
    /// </summary>
    [SerializeField]
    private BoneAnimation _bodyType1;
    [SerializeField]
    private BoneAnimation _bodyType2;
    /// <summary>
    /// Cloned once per rig in SetPanel. Each clone is tinted and swapped by the hair setters.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _hairPrefab;
    /// <summary>
    /// Hair clones parented to each rig's head bone. SetBodyType enables only the one on the shown
    /// rig.
    /// </summary>
    private SpriteRenderer _hairBody1;
    private SpriteRenderer _hairBody2;

    /// <summary>
    /// The last colour the picker reported. SetColor commits it and then resets it to white.
    /// </summary>
    private Color _currentSelectingColor;

    /// <summary>
    /// Shows page one, returns both rigs to their default colouring and hides both buttons. It also
    /// clears the submit guard, so a later Submit can save again.
    /// </summary>
    public void SetPanel()
    {
        _submitted = false;
        // Needs at least as many occupation toggles as GameManager has occupations, because toggle
        // i shows occupation i.
        for (int i = 0; i < GameManager.instance.occupations.Count; i++)
        {
            _occupationToggles[i].SetOccupation(GameManager.instance.occupations[i]);
        }

        // The options are built on the first call only, so setting the panel up again adds none.
        if (!_set)
        {
            // Steps by two, so only even sprite indices get an option. With 6 sprites, options 0,
            // 2 and 4 are made, and each passes its index to SetHairStyle when chosen.
            for (int i = 0; i < GameManager.instance.hairSprites.Length; i += 2)
            {
                var hairstyleOption = Instantiate(_hairstylePrefab);
                // The scale is reset to one after reparenting under the grid.
                hairstyleOption.transform.parent = _hairGrid.transform;
                hairstyleOption.transform.localScale = Vector3.one;
                hairstyleOption.SetOption(i);
                // Option 0 starts toggled on so one hairstyle is always selected.
                if (i == 0)
                {
                    hairstyleOption.GetComponent<UIToggle>().Set(true);
                }
            }
        }
        
        // Lays out the grid again on every call, including calls that add no options.
        _hairGrid.Reposition();

        //Set the Start Page UI
        _playerCreationPanel1.alpha = 1;
        // Page one starts fully opaque and page two hidden; NextPage fades from this state.
        _playerCreationPanel1.gameObject.SetActive(true);
        _playerCreationPanel2.alpha = 0;
        _playerCreationPanel2.gameObject.SetActive(false);
        
        //Set the Character Stuff
        // The rigs and their hair are cloned from the prefabs on the first call only; setting the
        // panel up again resets these same ones below.
        if (!_set)
        {
            // The clones replace the serialized references, so after this the fields point at
            // scene instances under _characterParent, placed at (0, -260, -1) and scaled by 300.
            _bodyType1 = Instantiate(_bodyType1);
            _bodyType1.transform.parent = _characterParent;
            _bodyType1.transform.localPosition = new Vector3(0, -260, -1);
            _bodyType1.transform.localScale = new Vector3(300, 300, 300);
            _bodyType2 = Instantiate(_bodyType2);
            _bodyType2.transform.parent = _characterParent;
            _bodyType2.transform.localPosition = new Vector3(0, -260, -1);
            _bodyType2.transform.localScale = new Vector3(300, 300, 300);

            _hairBody1 = Instantiate(_hairPrefab);
            // Each hair clone is a child of its rig's head bone, so it follows the head as the rig
            // animates, slightly offset from the bone.
            _hairBody1.transform.parent = _bodyType1.GetBoneTransform("head");
            _hairBody1.transform.localPosition = new Vector3(-0.05f, 0.11f, 0);
            _hairBody2 = Instantiate(_hairPrefab);
            _hairBody2.transform.parent = _bodyType2.GetBoneTransform("head");
            _hairBody2.transform.localPosition = new Vector3(-0.05f, 0.11f, 0);
        }
        
        // Every clothing and skin bone on both rigs returns to translucent black (alpha 0.75), the
        // look before any colour is chosen. The colour setters later overwrite these same bone
        // groups.
        _bodyType1.SetBoneColor("waist", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("legR", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("shinR", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("legL", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("shinL", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("bodyR", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("bodyL", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("armR", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("armL", new Color(0, 0, 0, .75f));
        // The upper-arm bones are coloured only when GetBoneTransform finds them on the rig. The
        // same check guards SetSkinColor.
        if (_bodyType1.GetBoneTransform("upperArmL") != null)
        {
            _bodyType1.SetBoneColor("upperArmL", new Color(0, 0, 0, .75f));
        }

        if (_bodyType1.GetBoneTransform("upperArmR") != null)
        {
            _bodyType1.SetBoneColor("upperArmR", new Color(0, 0, 0, .75f));
        }

        _bodyType1.SetBoneColor("lowerArmL", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("handL", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("neck", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("head", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("lowerArmR", new Color(0, 0, 0, .75f));
        _bodyType1.SetBoneColor("handR", new Color(0, 0, 0, .75f));
        
        _bodyType2.SetBoneColor("waist", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("legR", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("shinR", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("legL", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("shinL", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("bodyR", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("bodyL", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("armR", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("armL", new Color(0, 0, 0, .75f));
        if (_bodyType2.GetBoneTransform("upperArmL") != null)
        {
            _bodyType2.SetBoneColor("upperArmL", new Color(0, 0, 0, .75f));
        }

        if (_bodyType2.GetBoneTransform("upperArmR") != null)
        {
            _bodyType2.SetBoneColor("upperArmR", new Color(0, 0, 0, .75f));
        }

        _bodyType2.SetBoneColor("lowerArmL", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("handL", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("neck", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("head", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("lowerArmR", new Color(0, 0, 0, .75f));
        _bodyType2.SetBoneColor("handR", new Color(0, 0, 0, .75f));

        // Body type 2 is shown by default until SetBodyType picks one.
        _bodyType1.gameObject.SetActive(false);
        _bodyType2.gameObject.SetActive(true);
        
        // Both rig meshes go on the "UI" sorting layer and both hair clones on Unity's layer 5,
        // the built-in UI layer.
        _bodyType1.GetComponent<SkinnedMeshRenderer>().sortingLayerName = "UI";
        _bodyType2.GetComponent<SkinnedMeshRenderer>().sortingLayerName = "UI";
        
        _hairBody1.gameObject.layer = 5;
        _hairBody2.gameObject.layer = 5;
        
        // The hair is scaled to 0.3 and turned black, matching the rigs' dark default.
        _hairBody1.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        _hairBody2.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        _hairBody1.color = Color.black;
        _hairBody2.color = Color.black;
        
        // One above the rig's sorting order, so each hair sprite draws over its own body.
        _hairBody1.sortingOrder = _bodyType1.GetComponent<SkinnedMeshRenderer>().sortingOrder + 1;
        _hairBody2.sortingOrder = _bodyType2.GetComponent<SkinnedMeshRenderer>().sortingOrder + 1;

        //Set the Color Picker
        _selectingColor = ColorSelecting.None;
        
        //Disable Buttons
        _nextButton.SetActive(false);
        _submitButton.SetActive(false);

        // Marks setup as done, so a later call builds no second set of options, rigs or hair.
        _set = true;
    }

    //Panel One
    [SerializeField] 
    private Panel_PlayerCreation_Occupation[] _occupationToggles;
    
    /// <summary>
    /// Selects the palette in OpenColorSelect, and the target bones or sprite in OnColorChange and
    /// SetColor.
    /// </summary>
    public enum ColorSelecting
    {
        None,
        Hair,
        Skin,
        Pant,
        Shirt
    }
    
    /// <summary>
    /// Toggle callback that acts only when value is true, mapping the label text to a pronoun. Any
    /// other text keeps the previous pronoun but still re-checks Next.
    /// </summary>
    public void SetPronoun(UILabel selectedLabel, bool value)
    {
        if (value)
        {
            switch (selectedLabel.text)
            {
                case "He/Him":
                    _pronoun = Pronouns.He;
                    break;
                case "She/Her":
                    _pronoun = Pronouns.She;
                    break;
                case "They/Them":
                    _pronoun = Pronouns.They;
                    break;
            }
            CheckNextButton();
        }
    }

    /// <summary>
    /// Called by an occupation toggle when it switches on.
    /// </summary>
    public void SetProfession(Occupation occupation)
    {
        _occupation = occupation;
        CheckNextButton();
    }

    /// <summary>
    /// Splits at spaces: "Ada Lovelace" gives first "Ada" and last "Lovelace", and any words past
    /// the second are dropped. A single word gives an empty last name, which is not null and so
    /// counts as set for the Next check.
    /// </summary>
    public void SetName(string input)
    {
        if (input.Contains(" "))
        {
            string[] names = input.Split(' ');
            _firstName = names[0];
            _lastName = names[1];
        }
        else
        {
            _firstName = input;
            _lastName = "";
        }
        
        CheckNextButton();
    }
    
    //Color Picker
    [SerializeField] private Panel_PlayerCreation_ColorPicker _colorPicker;
    
    //Panel Two
    //Body Type
    [SerializeField] private Transform _characterParent;
    private int _bodyType = 0;
    /// <summary>
    /// Toggle callback. "Type 1" or "Type 2" shows only the matching rig and its hair, and records
    /// 1 or 2 for Submit. _bodySet becomes true before the match.
    /// </summary>
    public void SetBodyType(string bodyType, bool value)
    {
        if (value)
        {
            _bodySet = true;
            switch (bodyType)
            {
                case "Type 1":
                    _bodyType = 1;
                    _bodyType1.gameObject.SetActive(true);
                    _bodyType2.gameObject.SetActive(false);
                    _hairBody1.enabled = true;
                    _hairBody2.enabled = false;

                    break;
                case "Type 2":
                    _bodyType = 2;
                    _bodyType2.gameObject.SetActive(true);
                    _bodyType1.gameObject.SetActive(false);
                    _hairBody2.enabled = true;
                    _hairBody1.enabled = false;
                    break;
            }
            CheckSubmitButton();
        }
    }

    [SerializeField] private Panel_PlayerCreation_Hairstyle _hairstylePrefab;
    [SerializeField] private UIGrid _hairGrid;
    private int _hairType = 0;

    /// <summary>
    /// Shows the sprite at hairStyle on both hair clones, so switching body type keeps the style.
    /// The index must lie inside hairSprites. Choosing a style does not set _hairSet; only
    /// committing a hair colour does.
    /// </summary>
    public void SetHairStyle(int hairStyle)
    {
        _hairType = hairStyle;
        _hairBody1.sprite = GameManager.instance.hairSprites[hairStyle];
        _hairBody2.sprite = GameManager.instance.hairSprites[hairStyle];
        CheckSubmitButton();
    }

    [SerializeField] private UICenterOnChild _center;

    /// <summary>
    /// Swaps page two for the picker, loaded with the palette for select. spriteColor is the swatch
    /// that SetColor recolours when the choice is committed.
    /// </summary>
    public void OpenColorSelect(ColorSelecting select, UI2DSprite spriteColor)
    {
        _selectingColor = select;
        _selectingColorSprite = spriteColor;
        _playerCreationPanel2.gameObject.SetActive(false);
        _colorPicker.gameObject.SetActive(true);
        Color[] colors = null;

        switch (select)
        {
            case ColorSelecting.Hair:
                colors = GameManager.instance.hairColors;
                break;
            case ColorSelecting.Pant:
                colors = GameManager.instance.pantsColors;
                break;
            case ColorSelecting.Shirt:
                colors = GameManager.instance.shirtColors;
                break;
            case ColorSelecting.Skin:
                colors = GameManager.instance.skinColors;
                break;
        }
        
        _colorPicker.SetColorPicker(colors);
    }
    
    /// <summary>
    /// Colours the arm, hand, neck and head bones on both rigs, so the choice still shows after a
    /// body-type switch.
    /// </summary>
    public void SetSkinColor(Color selectedSkinColor)
    {
        if (_bodyType1.GetBoneTransform("upperArmL") != null)
        {
            _bodyType1.SetBoneColor("upperArmL", selectedSkinColor);
        }

        if (_bodyType1.GetBoneTransform("upperArmR") != null)
        {
            _bodyType1.SetBoneColor("upperArmR", selectedSkinColor);
        }

        _bodyType1.SetBoneColor("lowerArmL", selectedSkinColor);
        _bodyType1.SetBoneColor("handL", selectedSkinColor);
        _bodyType1.SetBoneColor("neck", selectedSkinColor);
        _bodyType1.SetBoneColor("head", selectedSkinColor);
        _bodyType1.SetBoneColor("lowerArmR", selectedSkinColor);
        _bodyType1.SetBoneColor("handR", selectedSkinColor); 
        
        if (_bodyType2.GetBoneTransform("upperArmL") != null)
        {
            _bodyType2.SetBoneColor("upperArmL", selectedSkinColor);
        }

        if (_bodyType2.GetBoneTransform("upperArmR") != null)
        {
            _bodyType2.SetBoneColor("upperArmR", selectedSkinColor);
        }

        _bodyType2.SetBoneColor("lowerArmL", selectedSkinColor);
        _bodyType2.SetBoneColor("handL", selectedSkinColor);
        _bodyType2.SetBoneColor("neck", selectedSkinColor);
        _bodyType2.SetBoneColor("head", selectedSkinColor);
        _bodyType2.SetBoneColor("lowerArmR", selectedSkinColor);
        _bodyType2.SetBoneColor("handR", selectedSkinColor); 
    }
    
    /// <summary>
    /// Tints both hair clones, whichever is shown.
    /// </summary>
    public void SetHairColor(Color selectedHairColor)
    {
        _hairBody1.color = selectedHairColor;
        _hairBody2.color = selectedHairColor;
    }
    
    /// <summary>
    /// Colours the body and arm bones on both rigs.
    /// </summary>
    public void SetShirtColor(Color selectedShirtColor)
    {
        _bodyType1.SetBoneColor("bodyR", selectedShirtColor);
        _bodyType1.SetBoneColor("bodyL", selectedShirtColor);
        _bodyType1.SetBoneColor("armR", selectedShirtColor);
        _bodyType1.SetBoneColor("armL", selectedShirtColor);
        _bodyType2.SetBoneColor("bodyR", selectedShirtColor);
        _bodyType2.SetBoneColor("bodyL", selectedShirtColor);
        _bodyType2.SetBoneColor("armR", selectedShirtColor);
        _bodyType2.SetBoneColor("armL", selectedShirtColor);
    }

    /// <summary>
    /// Colours the waist, leg and shin bones on both rigs.
    /// </summary>
    public void SetPantColor(Color selectedPantsColor)
    {
        _bodyType1.SetBoneColor("waist", selectedPantsColor);
        _bodyType1.SetBoneColor("legR", selectedPantsColor);
        _bodyType1.SetBoneColor("shinR", selectedPantsColor);
        _bodyType1.SetBoneColor("legL", selectedPantsColor);
        _bodyType1.SetBoneColor("shinL", selectedPantsColor);
        _bodyType2.SetBoneColor("waist", selectedPantsColor);
        _bodyType2.SetBoneColor("legR", selectedPantsColor);
        _bodyType2.SetBoneColor("shinR", selectedPantsColor);
        _bodyType2.SetBoneColor("legL", selectedPantsColor);
        _bodyType2.SetBoneColor("shinL", selectedPantsColor);
    }

    /// <summary>
    /// Live preview from the picker: it paints the rigs and stores the colour, but the choice
    /// counts toward Submit only after SetColor. With None, nothing is painted and only
    /// _currentSelectingColor changes.
    /// </summary>
    public void OnColorChange(HSBColor color)
    {
        switch (_selectingColor)
        {
            case ColorSelecting.Hair:
                _hairColor = color.ToColor();
                SetHairColor(color.ToColor());
                break;
            case ColorSelecting.Pant:
                _pantsColor = color.ToColor();
                SetPantColor(color.ToColor());
                break;
            case ColorSelecting.Shirt:
                _shirtColor = color.ToColor();
                SetShirtColor(color.ToColor());
                break;
            case ColorSelecting.Skin:
                _skinColor = color.ToColor();
                SetSkinColor(color.ToColor());
                break;
        }

        _currentSelectingColor = color.ToColor();
    }

    /// <summary>
    /// Commits the picker's last colour for the open group, marks that group as set and paints its
    /// page-two swatch. It then closes the picker and shows page two again. If no OnColorChange
    /// arrived since the previous SetColor, the reset white is what gets committed.
    /// </summary>
    public void SetColor()
    {
        switch (_selectingColor)
        {
            case ColorSelecting.Hair:
                _hairColor = _currentSelectingColor;
                _hairSet = true;
                break;
            case ColorSelecting.Pant:
                _pantsColor = _currentSelectingColor;
                _pantSet = true;
                break;
            case ColorSelecting.Shirt:
                _shirtColor = _currentSelectingColor;
                _shirtSet = true;
                break;
            case ColorSelecting.Skin:
                _skinColor = _currentSelectingColor;
                _skinSet = true;
                break;
        }

        // Needs the swatch passed to OpenColorSelect. It is cleared afterwards so the next picker
        // session sets its own.
        _selectingColorSprite.color = _currentSelectingColor;
        _selectingColorSprite = null;
        _currentSelectingColor = Color.white;
        _selectingColor = ColorSelecting.None;
        _playerCreationPanel2.gameObject.SetActive(true);
        _colorPicker.gameObject.SetActive(false);
        CheckSubmitButton();
    }

    /// <summary>
    /// The committed colours handed to Character_Info; each stays white until chosen.
    /// </summary>
    private Color _hairColor = Color.white;
    private Color _skinColor = Color.white;
    private Color _pantsColor = Color.white;
    private Color _shirtColor = Color.white;
    
    /// <summary>
    /// The swatch of the group being edited, set by OpenColorSelect.
    /// </summary>
    private UI2DSprite _selectingColorSprite;

    //Next Button
    [SerializeField] private GameObject _nextButton;
    [SerializeField] private GameObject _submitButton;

    //Buttons
    private Occupation _occupation;
    /// <summary>
    /// Null until SetName runs, which both Next checks rely on.
    /// </summary>
    private string _firstName;
    private string _lastName;
    private Pronouns _pronoun;

    /// <summary>
    /// Only ever shows the Next button; nothing here hides it again.
    /// </summary>
    private void CheckNextButton()
    {
        if (_firstName != null && _lastName != null && _pronoun != Pronouns.None && _occupation != null)
        {
            _nextButton.SetActive(true);
        }
    }

    /// <summary>
    /// Shows Submit once all five page-two flags are true. Like CheckNextButton, it never hides the
    /// button.
    /// </summary>
    private void CheckSubmitButton()
    {
        if (_hairSet && _skinSet && _pantSet && _shirtSet && _bodySet)
        {
            _submitButton.SetActive(true);
        }
    }

    /// <summary>
    /// Logs the stored fields, then cross-fades to page two over 0.5 s under the same conditions as
    /// CheckNextButton. Page two is activated before it fades in, and page one is deactivated only
    /// when its fade-out completes.
    /// </summary>
    public void NextPage()
    {
        Debug.Log(_firstName);
        Debug.Log(_lastName);
        Debug.Log(_pronoun);
        Debug.Log(_occupation);
        if (_firstName != null && _lastName != null && _pronoun != Pronouns.None && _occupation != null)
        {
            _playerCreationPanel2.gameObject.SetActive(true);
            DOTween.To(() => _playerCreationPanel2.alpha, x => _playerCreationPanel2.alpha = x, 1,
                0.5f).Play();
            DOTween.To(() => _playerCreationPanel1.alpha, x => _playerCreationPanel1.alpha = x, 0,
                0.5f).OnComplete(() =>
            {
                _playerCreationPanel1.gameObject.SetActive(false);
            }).Play();
        }
    }

    /// <summary>
    /// Stops repeated Submit calls from saving twice; SetPanel clears it.
    /// </summary>
    private bool _submitted;
    /// <summary>
    /// Builds the character from the stored choices, passing four fixed values of 20 after the body
    /// and hair indices. It then saves it under "player" and opens team selection.
    /// </summary>
    public void Submit()
    {
        if (!_submitted && _hairSet && _skinSet && _pantSet && _shirtSet && _bodySet)
        {
            _submitted = true;
            Character_Info info = new Character_Info(_firstName, _lastName, _occupation, _pronoun, _hairColor,
                _skinColor, _shirtColor, _pantsColor, _bodyType, _hairType, 20, 20, 20, 20);
            SaveManager.instance.SaveTeamMember(info, "player");
            UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.TeamSelect);
        }
    }
}
