/*
 * Fills in and places the info box that labels the chosen location. Init stores the box's resting
 * local position and rotation. SetLabels writes the location's name and period, tints the
 * background from the period color, and moves the box to one side of the flag.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_LocationSelect_LocationInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _descriptionLabel;
    [SerializeField]
    private UI2DSprite _regionBG;
    [SerializeField]
    private UI2DSprite _pusher;

    private Vector2 _startPos;
    private Vector3 _startRot;

    public Vector2 startPos { get => _startPos; }
    public Vector3 startRot { get => _startRot; }

    

    public void Init()
    {
        _startPos = transform.localPosition;
        _startRot = transform.localRotation.eulerAngles;
    }
    public void SetLabels(Location location, Transform flagPos, bool leftAligned)
    { 
        _titleLabel.text = location.name;
        _descriptionLabel.text = GameManager.instance.GetInfoOfPeriod(location.period).name;
        // The period color passes through ChangeColorBrightness with a factor of 0.85 before it
        // tints the background.
        _regionBG.color = GameManager.instance.GetInfoOfPeriod(location.period).color.ChangeColorBrightness(0.85f);

        // For a flag at local x 100, this branch puts the box at x 120 and the other branch puts
        // it at x -240; the pusher and labels shift to match the side the text reads from.
        if (leftAligned)
        {
            _pusher.transform.localPosition = new Vector2(25, 5);
            _titleLabel.alignment = NGUIText.Alignment.Left;
            _titleLabel.transform.localPosition = new Vector2(45, 30);

            _descriptionLabel.alignment = NGUIText.Alignment.Left;
            _descriptionLabel.transform.localPosition = new Vector2(45, 10);

            transform.localPosition = new Vector3(flagPos.localPosition.x + 20, flagPos.localPosition.y, 0);
        }
        else
        {
            _pusher.transform.localPosition = new Vector3(285, 0);
            _titleLabel.alignment = NGUIText.Alignment.Right;
            _titleLabel.transform.localPosition = new Vector2(20, 30);

            _descriptionLabel.alignment = NGUIText.Alignment.Right;
            _descriptionLabel.transform.localPosition = new Vector2(20, 10);

            transform.localPosition = new Vector3(flagPos.localPosition.x - 340, flagPos.localPosition.y, 0);
        }

    }
}
