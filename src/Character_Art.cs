/*
 * Builds and drives the visual rig for one character. SetCharacterAppearance picks a front-facing
 * and back-facing bone-animation pair by body type and instantiates both under _art. It attaches a
 * hair sprite to each rig's head bone and tints bones and hair from a Character_Info. Both rigs
 * exist at once: SetSpriteDirection and the idle case of PlayAnimation choose which rig and hair
 * are visible, and facing is mirrored by flipping the sign of _art's X scale.
 * SetCharacterAppearance must run before any other method here, since the others use the rigs,
 * renderers and hair it creates.
 */
using SmoothMoves;
using UnityEngine;

public class Character_Art : MonoBehaviour
{
    [SerializeField]
    private Color[] _pantsColor;
    [SerializeField]
    private Color[] _shirtColor;

    /// <summary>
    /// Parent of both instantiated rigs; the sign of its X scale is what SetSpriteDirection flips
    /// to mirror the character.
    /// </summary>
    [SerializeField]
    private Transform _art;
    /// <summary>
    /// Template cloned twice per character, once per rig; the clones become _hairFront and
    /// _hairBack.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _hairPrefab;
    private SpriteRenderer _hairFront;
    private SpriteRenderer _hairBack;

    /// <summary>
    /// Front/back prefab pairs: the "1" pair is used when bodyType is 1, the "2" pair for every
    /// other bodyType value.
    /// </summary>
    [SerializeField]
    private BoneAnimation _boneAnimationFront1;
    [SerializeField]
    private BoneAnimation _boneAnimationFront2;
    [SerializeField]
    private BoneAnimation _boneAnimationBack1;
    [SerializeField]
    private BoneAnimation _boneAnimationBack2;

    /// <summary>
    /// Clones created by SetCharacterAppearance; null until it runs.
    /// </summary>
    private BoneAnimation _boneAnimationFront;
    private BoneAnimation _boneAnimationBack;

    /// <summary>
    /// Renderers of the two clones; enabling one and disabling the other is how the visible facing
    /// is switched.
    /// </summary>
    private SkinnedMeshRenderer _rendererFront;
    private SkinnedMeshRenderer _rendererBack;

    public void SetCharacterAppearance(Character_Info info)
    {
        Color hairColor = info.hairColor;
        Color skinColor = info.skinColor;
        var pantColor = info.pantColor;
        var shirtColor = info.shirtColor;

        // Any bodyType other than 1, including 0 or negative values, falls through to the second
        // prefab pair.
        if (info.bodyType == 1)
        {
            _boneAnimationFront = Instantiate(_boneAnimationFront1);
            _boneAnimationBack = Instantiate(_boneAnimationBack1);
        }
        else
        {
            _boneAnimationFront = Instantiate(_boneAnimationFront2);
            _boneAnimationBack = Instantiate(_boneAnimationBack2);
        }

        // Assigning Transform.parent keeps the world transform, so local scale and position are
        // reset afterwards to put the rig exactly at _art's origin, where it inherits _art's scale
        // and mirroring.
        _boneAnimationFront.transform.parent = _art;
        _boneAnimationFront.transform.localScale = Vector3.one;
        _boneAnimationFront.transform.localPosition = Vector3.zero;
        _rendererFront = _boneAnimationFront.GetComponent<SkinnedMeshRenderer>();

        _hairFront = Instantiate(_hairPrefab);
        // The hair is parented to the rig's head bone so it follows that bone while the rig
        // animates; the front and back rigs use their own offsets.
        _hairFront.transform.parent = _boneAnimationFront.GetBoneTransform("head");
        _hairFront.transform.localPosition = new Vector3(-0.06f, 0.12f, 0f);
        _hairFront.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        _boneAnimationBack.transform.parent = _art;
        _boneAnimationBack.transform.localScale = Vector3.one;
        _boneAnimationBack.transform.localPosition = Vector3.zero;
        _rendererBack = _boneAnimationBack.GetComponent<SkinnedMeshRenderer>();

        _hairBack = Instantiate(_hairPrefab);
        _hairBack.transform.parent = _boneAnimationBack.GetBoneTransform("head");
        _hairBack.transform.localPosition = new Vector3(0.1f, 0.15f, 0f);
        _hairBack.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        // Both rigs get identical clothing and skin tints, so switching facing never changes the
        // colours shown.
        SetBoneAnimation(_boneAnimationFront, shirtColor, pantColor, skinColor);
        SetBoneAnimation(_boneAnimationBack, shirtColor, pantColor, skinColor);


        _hairFront.color = hairColor;
        _hairBack.color = hairColor;

        // Hair sprites are read in adjacent pairs: the front uses index hairType and the back uses
        // hairType + 1, so hairType 4 gives sprites 4 and 5. hairSprites needs at least hairType +
        // 2 entries, or the back lookup throws an out-of-range exception.
        _hairFront.sprite = GameManager.instance.hairSprites[info.hairType];
        _hairBack.sprite = GameManager.instance.hairSprites[info.hairType + 1];

        // All four renderers share one sorting layer, so the orders set by SetSortingDepth are
        // compared among them.
        _rendererFront.sortingLayerName = "Player";
        _rendererBack.sortingLayerName = "Player";
        _hairFront.sortingLayerName = "Player";
        _hairBack.sortingLayerName = "Player";

        // Unity's gameObject.layer applies only to that object, not its children; each rig
        // additionally receives SyncLayer with the same value.
        _boneAnimationBack.gameObject.layer = 10;
        _boneAnimationFront.gameObject.layer = 10;
        _hairFront.gameObject.layer = 10;
        _hairBack.gameObject.layer = 10;
        _boneAnimationFront.SyncLayer(10);
        _boneAnimationBack.SyncLayer(10);
    }

    /// <summary>
    /// Tints named bones of one rig at full strength 1f: five lower-body bones take pantColor, four
    /// torso and arm bones take shirtColor, and the rest take skinColor. upperArmL and upperArmR
    /// are tinted only when GetBoneTransform finds them; the other names are set without a check.
    /// </summary>
    public void SetBoneAnimation(BoneAnimation boneAnimation, Color shirtColor, Color pantColor, Color skinColor)
    {
        boneAnimation.SetBoneColor("waist", pantColor, 1f);
        boneAnimation.SetBoneColor("legR", pantColor, 1f);
        boneAnimation.SetBoneColor("shinR", pantColor, 1f);
        boneAnimation.SetBoneColor("legL", pantColor, 1f);
        boneAnimation.SetBoneColor("shinL", pantColor, 1f);

        boneAnimation.SetBoneColor("bodyR", shirtColor, 1f);
        boneAnimation.SetBoneColor("bodyL", shirtColor, 1f);
        boneAnimation.SetBoneColor("armR", shirtColor, 1f);
        boneAnimation.SetBoneColor("armL", shirtColor, 1f);

        if (boneAnimation.GetBoneTransform("upperArmL") != null)
        {
            boneAnimation.SetBoneColor("upperArmL", skinColor, 1f);
        }
        if (boneAnimation.GetBoneTransform("upperArmR") != null)
        {
            boneAnimation.SetBoneColor("upperArmR", skinColor, 1f);
        }
        boneAnimation.SetBoneColor("lowerArmL", skinColor, 1f);
        boneAnimation.SetBoneColor("handL", skinColor, 1f);
        boneAnimation.SetBoneColor("neck", skinColor, 1f);
        boneAnimation.SetBoneColor("head", skinColor, 1f);
        boneAnimation.SetBoneColor("lowerArmR", skinColor, 1f);
        boneAnimation.SetBoneColor("handR", skinColor, 1f);
    }

    /// <summary>
    /// Hair is drawn one order above the body; with depth 5, both body renderers get order 5 and
    /// both hair sprites get 6. SetCharacterAppearance must have run first.
    /// </summary>
    public void SetSortingDepth(int depth)
    {
        _rendererFront.sortingOrder = depth;
        _rendererBack.sortingOrder = depth;

        _hairFront.sortingOrder = depth + 1;
        _hairBack.sortingOrder = depth + 1;
    }

    /// <summary>
    /// crouch_standup and idle play only on the front rig, and idle also makes the front rig and
    /// hair the visible pair. basicWalk plays differently named clips on each rig. Any other name
    /// is played on both rigs, so both need a clip with that name.
    /// </summary>
    public void PlayAnimation(string anim)
    {

        switch (anim)
        {
            case "crouch_standup":
                _boneAnimationFront.Play(anim, PlayMode.StopAll);
                return;
            case "idle":
                _rendererFront.enabled = true;
                _rendererBack.enabled = false;

                _hairFront.enabled = true;
                _hairBack.enabled = false;

                _boneAnimationFront.Play(anim, PlayMode.StopAll);
                return;
            case "basicWalk":
                // Walk clips run at speed 1.3 when the scene type equals Welbevio.digScene and at
                // 1.2 in every other scene.
                if (Welbevio.sceneType == Welbevio.digScene)
                {
                    _boneAnimationFront["basicWalk_forward"].speed = 1.3f;
                    _boneAnimationBack["basicWalk_back"].speed = 1.3f;
                }
                else
                {
                    _boneAnimationFront["basicWalk_forward"].speed = 1.2f;
                    _boneAnimationBack["basicWalk_back"].speed = 1.2f;
                }

                // Both walk clips start together, so whichever rig SetSpriteDirection shows is
                // already walking.
                _boneAnimationFront.Play("basicWalk_forward", PlayMode.StopAll);
                _boneAnimationBack.Play("basicWalk_back", PlayMode.StopAll);
                return;
            default:
                _boneAnimationBack.Play(anim, PlayMode.StopAll);
                _boneAnimationFront.Play(anim, PlayMode.StopAll);
                break;
        }
    }

    public void StopAnimation()
    {
        _boneAnimationFront.Stop();
        _boneAnimationBack.Stop();
    }

    /// <summary>
    /// Top directions show the back rig and hair; bottom directions show the front ones. TopLeft
    /// and BottomRight give X a negative sign, while TopRight and BottomLeft make it positive.
    /// Mathf.Abs keeps the magnitude, so repeated calls never compound: a scale of 2 only ever
    /// becomes -2 or 2. A value matching none of the four cases changes nothing.
    /// </summary>
    public void SetSpriteDirection(IsoDirections newDirection)
    {
        switch (newDirection)
        {
            case IsoDirections.TopLeft:
                _art.localScale = new Vector3(-Mathf.Abs(_art.transform.localScale.x), _art.transform.localScale.y, _art.transform.localScale.z);
                _rendererFront.enabled = false;
                _rendererBack.enabled = true;

                _hairFront.enabled = false;
                _hairBack.enabled = true;
                return;
            case IsoDirections.TopRight:
                _art.localScale = new Vector3(Mathf.Abs(_art.transform.localScale.x), _art.transform.localScale.y, _art.transform.localScale.z);
                _rendererFront.enabled = false;
                _rendererBack.enabled = true;

                _hairFront.enabled = false;
                _hairBack.enabled = true;
                return;
            case IsoDirections.BottomLeft:
                _art.localScale = new Vector3(Mathf.Abs(_art.transform.localScale.x), _art.transform.localScale.y, _art.transform.localScale.z);
                _rendererFront.enabled = true;
                _rendererBack.enabled = false;

                _hairFront.enabled = true;
                _hairBack.enabled = false;
                return;
            case IsoDirections.BottomRight:
                _art.localScale = new Vector3(-Mathf.Abs(_art.transform.localScale.x), _art.transform.localScale.y, _art.transform.localScale.z);
                _rendererFront.enabled = true;
                _rendererBack.enabled = false;

                _hairFront.enabled = true;
                _hairBack.enabled = false;
                return;
        }
    }


}
