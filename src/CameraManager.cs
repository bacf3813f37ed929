using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Runs the main camera: the zoom of each scene, moves to points of interest, and the player's
/// drag, pan and zoom. The camera's centre never leaves the drag constraints.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    #region enums
    public enum CameraSpeeds
    {
        VeryFast
    }
    #endregion

    #region Variables

    [SerializeField]
    private float               _officeZoom = 3.0f;
    [SerializeField]
    private float               _digSiteZoom = 5.0f;
    /// <summary>
    /// Where the camera may look in the office, whose world sets no constraints of its own; it
    /// starts at the centre. The default spans the 5x5 room of 0.78 tiles as Tile projects it.
    /// </summary>
    [SerializeField]
    private Rect                _officeBounds = new Rect(-2.8f, 0.0f, 5.6f, 2.75f);
    [SerializeField]
    private float               _minZoom = 2.0f;
    [SerializeField]
    private float               _maxZoom = 8.0f;
    /// <summary>
    /// World units a second for panning, orthographic size a second for zooming.
    /// </summary>
    [SerializeField]
    private float               _panSpeed = 5.0f;
    [SerializeField]
    private float               _zoomSpeed = 5.0f;
    /// <summary>
    /// Seconds a zoom tween takes, and a move for each CameraSpeeds member in its order.
    /// </summary>
    [SerializeField]
    private float               _zoomTime = 0.5f;
    [SerializeField]
    private float[]             _moveTimes = { 0.33f };

    private Camera              _mainCamera;
    private float               _sceneZoom;

    private bool                _canDrag;
    private bool                _dragging;
    private Vector3             _dragOrigin;

    private float               _minX = -Mathf.Infinity;
    private float               _maxX = Mathf.Infinity;
    private float               _minY = -Mathf.Infinity;
    private float               _maxY = Mathf.Infinity;

    private SpriteRenderer      _background;
    private Vector3             _backgroundScale;
    private float               _backgroundZoom;

    private Tweener             _moveTween;
    private Tweener             _zoomTween;

    #endregion

    #region Properties

    public Camera               mainCamera                                      { get { return _mainCamera; } }

    #endregion

    #region CameraManager

    /// <summary>
    /// The camera is kept across scenes with the managers; drag stays off until a gameplay scene
    /// sets the camera up.
    /// </summary>
    public IEnumerator InitCameraManager()
    {
        instance = this;
        _mainCamera = GetComponent<Camera>();
        DontDestroyOnLoad(gameObject);
        ToggleCameraDrag(false);

        yield return null;
    }

    /// <summary>
    /// Sets the scene's zoom and constraints. The office is framed here; the dig site world sets
    /// its own constraints once its tiles are laid out, and GameManager places the camera.
    /// </summary>
    public void SetCameraManager(string scene)
    {
        _moveTween.Kill();
        _zoomTween.Kill();

        switch (scene)
        {
            case Welbevio.officeScene:
                _sceneZoom = _officeZoom;
                SetDragConstraints(_officeBounds.x, _officeBounds.x + _officeBounds.width, _officeBounds.y, _officeBounds.y + _officeBounds.height);
                SetCameraPos(_officeBounds.center);
                break;

            case Welbevio.digScene:
                _sceneZoom = _digSiteZoom;
                SetDragConstraints(-Mathf.Infinity, Mathf.Infinity, -Mathf.Infinity, Mathf.Infinity);
                break;
        }

        _mainCamera.orthographicSize = _sceneZoom;
        ToggleCameraDrag(true);
    }

    public void SetDragConstraints(float minX, float maxX, float minY, float maxY)
    {
        _minX = minX;
        _maxX = maxX;
        _minY = minY;
        _maxY = maxY;
    }

    /// <summary>
    /// The background is kept centred behind the camera and grows and shrinks with the zoom, so
    /// it always fills the view it filled when it was set.
    /// </summary>
    public void SetBackground(SpriteRenderer background)
    {
        _background = background;
        _backgroundScale = background.transform.localScale;
        _backgroundZoom = _mainCamera.orthographicSize;
    }

    /// <summary>
    /// Dragging off also drops a drag in progress.
    /// </summary>
    public void ToggleCameraDrag(bool enabled)
    {
        _canDrag = enabled;
        if (!enabled)
            _dragging = false;
    }

    #endregion

    #region Movement

    /// <summary>
    /// Places the camera at once, stopping any move in progress.
    /// </summary>
    public void SetCameraPos(Vector2 position)
    {
        _moveTween.Kill();
        transform.position = ClampPosition(position);
    }

    public void MoveToPoint(Vector3 point, CameraSpeeds speed)
    {
        _moveTween.Kill();
        _moveTween = transform.DOMove(ClampPosition(point), _moveTimes[(int)speed]);
        _moveTween.Play();
    }

    public void GoToSceneZoom()
    {
        ZoomCamera(_sceneZoom);
    }

    public void ZoomCamera(float size)
    {
        _zoomTween.Kill();
        _zoomTween = DOTween.To(() => _mainCamera.orthographicSize, x => _mainCamera.orthographicSize = x, size, _zoomTime);
        _zoomTween.Play();
    }

    /// <summary>
    /// The camera keeps its own depth; only x and y follow the point.
    /// </summary>
    private Vector3 ClampPosition(Vector3 point)
    {
        return new Vector3(Mathf.Clamp(point.x, _minX, _maxX), Mathf.Clamp(point.y, _minY, _maxY), transform.position.z);
    }

    /// <summary>
    /// The player's own movement takes over from any move the game started.
    /// </summary>
    private void MoveBy(Vector3 offset)
    {
        _moveTween.Kill();
        transform.position = ClampPosition(transform.position + offset);
    }

    #endregion

    #region Input

    /// <summary>
    /// While drag is on: the pointer drags the world along with it (a press over the UI does not
    /// start a drag), the pan actions move the camera and the zoom actions change its size
    /// within the zoom limits.
    /// </summary>
    private void Update()
    {
        if (_canDrag)
        {
            if (Input.GetMouseButtonDown(0) && !UICamera.isOverUI)
            {
                _dragging = true;
                _dragOrigin = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }

            if (!Input.GetMouseButton(0))
                _dragging = false;

            if (_dragging)
            {
                Vector3 offset = _dragOrigin - _mainCamera.ScreenToWorldPoint(Input.mousePosition);
                offset.z = 0;
                if (offset != Vector3.zero)
                    MoveBy(offset);
            }

            CharacterActions actions = GameManager.instance.characterActions;

            Vector3 pan = Vector3.zero;
            if (actions.Up.IsPressed) pan.y += 1;
            if (actions.Down.IsPressed) pan.y -= 1;
            if (actions.Right.IsPressed) pan.x += 1;
            if (actions.Left.IsPressed) pan.x -= 1;
            if (pan != Vector3.zero)
                MoveBy(pan * _panSpeed * Time.deltaTime);

            float zoom = 0;
            if (actions.In.IsPressed) zoom -= 1;
            if (actions.Out.IsPressed) zoom += 1;
            if (zoom != 0)
            {
                _zoomTween.Kill();
                _mainCamera.orthographicSize = Mathf.Clamp(_mainCamera.orthographicSize + zoom * _zoomSpeed * Time.deltaTime, _minZoom, _maxZoom);
            }
        }

        // The background belongs to the scene and goes with it.
        if (_background != null)
        {
            _background.transform.position = new Vector3(transform.position.x, transform.position.y, _background.transform.position.z);
            _background.transform.localScale = _backgroundScale * (_mainCamera.orthographicSize / _backgroundZoom);
        }
    }

    #endregion
}
