/*
 * Drives one character on an isometric tile grid. SetCharacter applies appearance and the job icon
 * from the character's info, and SetScenePosition fixes scale, collider and position for the
 * office or dig scene. After that, the MoveCharacter overloads ask the current world for a path
 * and animate along it with a speed-based DOTween path, updating _currentTile at each waypoint and
 * the sorting depth every frame. In the dig scene, PerformWork removes top tiles of stacks in one
 * timed sequence, and the CompleteWork coroutine then returns the character to Move. Movement
 * starts from the tile set by SetScenePosition, so that call must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Character : MonoBehaviour 
{
    /// <summary>
    /// Stored by SetCharacterState. Move, Select and Work change animation or camera, while Recover
    /// and Catalog get no special handling in this class.
    /// </summary>
    public enum CharacterStates
	{
		None,
		Move,
		Select,
		Work,
		Recover,
		Catalog
	}
	[SerializeField]
    private Character_Art _art;
    [SerializeField]
    private SpriteRenderer _jobSprite;
    [SerializeField] 
    private Sprite _floraSprite, _faunaSprite, _mineralSprite;
	
	/// <summary>
	/// Set by SetCharacter. Its occupation decides the job icon, the work zoom and which specimen
	/// type the character may recover.
	/// </summary>
	private Character_Info _info;
	private CharacterStates _state;

	[SerializeField]
	private Transform _transform;
	public CharacterStates state { get { return _state; } }
	public Character_Info info { get { return _info; } }
	public Transform transform { get { return _transform; } }
	/// <summary>
	/// Added to the sorting depth: -10 in the office scene, 14 in the dig scene.
	/// </summary>
	private int _sortingOffset;

	[SerializeField] private BoxCollider2D _col;
	/// <summary>
	/// Updated at each waypoint of a path, so during a walk it holds the last tile reached rather
	/// than the destination.
	/// </summary>
	private Tile _currentTile;
	public Tile currentTile { get { return _currentTile; } }
	private bool _working;
	public bool working { get { return _working; } }
	private bool _canMove;
	public bool canMove { get { return _canMove; } }
	private IsoDirections _direction = IsoDirections.BottomRight;
	public Character_Art art { get { return _art; } }
	public SpriteRenderer jobSprite { get { return _jobSprite; } }

	/// <summary>
	/// Null until the first walk. The branch in MoveCharacter(Vector3) that interacts with a
	/// placeable on the current tile needs a finished tween here.
	/// </summary>
	private Tweener _moveTween;

	/// <summary>
	/// Chosen per scene in SetScenePosition. artPos.y also lifts the select-point marker to the
	/// art's height.
	/// </summary>
	private Vector3 artScale;
	private Vector3 artPos;
	
	private int wayPointIndex;

	private List<Tile> _path;

	/// <summary>
	/// Set only by KillMoveTween and cleared when a path finishes. While it is set, each waypoint
	/// index is moved back by one, clamped at zero, before use.
	/// </summary>
	private bool _killed;

	public bool isMoving { get { return _moveTween != null && _moveTween.IsPlaying(); } }

	/// <summary>
	/// A recoverable type outside the three cases leaves the job sprite unchanged.
	/// </summary>
	public void SetCharacter(Character_Info characterInfo)
	{
		_info = characterInfo;
		art.SetCharacterAppearance(_info);
		switch(_info.occupation.recoverableType)
		{
			case(Specimen.Types.Animal):
				_jobSprite.sprite = _faunaSprite;
				break;
			case(Specimen.Types.Plant):
				_jobSprite.sprite = _floraSprite;
				break;
			case(Specimen.Types.Rock):
				_jobSprite.sprite = _mineralSprite;
				break;
		}
		_transform.name = "Character- " +  _info.fullName;
		_working = false;
	}

	/// <summary>
	/// In the dig scene the tile passed must be a Tile_Stack_DigSite, and the character stands on
	/// its top tile. For other scene types the scale, position and offset fields keep their
	/// previous values.
	/// </summary>
	public void SetScenePosition(Tile startTile)
	{
		_currentTile = startTile;
		
		switch(Welbevio.sceneType)
		{
			case(Welbevio.officeScene):
				artScale = new Vector3(2, 2, 2);
				artPos = new Vector3(0, 1.8f, 0);
				_sortingOffset = -10;
				_jobSprite.enabled = false;
				break;
			case(Welbevio.digScene):
				artScale = new Vector3(1.15f, 1.15f, 1.15f);
				artPos = new Vector3(0, 0.55f, 0);
				_sortingOffset = 14;
				_jobSprite.enabled = true;
				Tile_Stack_DigSite stack = _currentTile as Tile_Stack_DigSite;
				_currentTile = stack.topTile;
				break;
		}
		
		_art.transform.localScale = artScale;
		_art.transform.localPosition = artPos;
		art.PlayAnimation("idle");

		// Scales the collider's current size, so each call multiplies it again. For example, a 1x2
		// size in the dig scene becomes 1.15x2.3, and the offset y becomes 1.15 + 0.55 = 1.7.
		_col.size = new Vector2(_col.size.x * artScale.x, _col.size.y * artScale.y);
		_col.offset = new Vector2(0, (_col.size.y / 2) + artPos.y);

		// Feet go at the tile's collider offset height, the same formula used for path waypoints
		// and the work step, so all placements agree.
		_transform.position = new Vector3(_currentTile.transform.position.x, _currentTile.transform.position.y + _currentTile.col.offset.y, _currentTile.transform.position.z);

		SetDepth();
	}

	/// <summary>
	/// Lower z draws in front. For example, z = 0.25 in the dig scene gives -25 + 14 = -11. Move
	/// tweens call this every update.
	/// </summary>
	public void SetDepth()
	{
		art.SetSortingDepth(-Mathf.RoundToInt(_transform.position.z * 100) + _sortingOffset);
	}

	/// <summary>
	/// Move plays idle in any scene, but Select and Work animations and camera changes happen only
	/// in the dig scene. The state is stored after the animations are chosen.
	/// </summary>
	public void SetCharacterState(CharacterStates state, bool setCamera)
	{
		if(state == CharacterStates.Move)
		{
			art.PlayAnimation("idle");
		}
		
		if(Welbevio.sceneType == Welbevio.digScene)
		{
			if(state == CharacterStates.Select) 
				art.PlayAnimation("crouch_down"); 
			
			if(state == CharacterStates.Work) 
				art.PlayAnimation("crouch_interact"); 
			
			if(setCamera) 
				SetCameraForCharacterState(state);
		}

		_state = state;
	}

	/// <summary>
	/// Select zooms to the occupation's size, centres one unit above the character and locks
	/// dragging. Move restores the scene zoom and unlocks dragging. Work only unlocks dragging, and
	/// other states leave the camera alone.
	/// </summary>
	private void SetCameraForCharacterState(CharacterStates state)
	{
		switch(state)
		{
			case(CharacterStates.Select):
				CameraManager.instance.ZoomCamera(_info.occupation.workCameraOrthographicSize);
				CameraManager.instance.MoveToPoint(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), CameraManager.CameraSpeeds.VeryFast);
			
				CameraManager.instance.ToggleCameraDrag(false);
				break;
			case(CharacterStates.Move):
				CameraManager.instance.GoToSceneZoom();
				CameraManager.instance.ToggleCameraDrag(true);
				break;
			case(CharacterStates.Work):
				CameraManager.instance.ToggleCameraDrag(true);
				break;
		}
	}

	/// <summary>
	/// Marks neighbouring stacks exactly one level higher that are usable. The explicit cast makes
	/// this valid only while _currentTile is a Tile_DigSite.
	/// </summary>
	public void ToggleDiggableTileHighlights(bool value)
	{
		Tile_Stack_DigSite stack = ((Tile_DigSite)_currentTile).stack;
		for(int i = 0; i < stack.connections.Count; i++)
		{
			Tile_Stack_DigSite connectedStack = (Tile_Stack_DigSite)stack.connections[i];
			if(connectedStack.height == stack.height + 1 && connectedStack.isUsable)
			{
				if(value) connectedStack.EnableDiggableSelection();
				else connectedStack.DisableDiggableSelection();
			}
		}
	}

	/// <summary>
	/// The active character's state change goes through GameManager and the UI is refreshed. Other
	/// characters set Work directly with the camera flag on. The character stays in place while
	/// digging.
	/// </summary>
	public void PerformWork(Tile_Stack_DigSite[] workArea)
	{	
		if(this == GameManager.instance.activeCharacter) 
		{
			GameManager.instance.SetActiveCharacterState(CharacterStates.Work);
			UIManager.instance.SetCharacterUI(this);
		}

		else SetCharacterState(CharacterStates.Work, true);

		RemoveTiles(workArea, false);
		
		_working = true;
	}

	/// <summary>
	/// The None state leaves the camera unchanged.
	/// </summary>
	public void CancelWork()
	{
		_working = false;
		_art.PlayAnimation("crouch_standup");
		SetCharacterState(CharacterStates.None, true);
	}

	/// <summary>
	/// Move restores the scene zoom and camera dragging.
	/// </summary>
	public void ReactivateWalkFromCancelledWork()
	{
		ToggleDiggableTileHighlights(true);
		SetCharacterState(CharacterStates.Move, true);

		GameManager.instance.CheckCanSwitchCharacters();
	}

	/// <summary>
	/// Started when the removal sequence ends. The two-second wait lets the stand-up animation play
	/// before Move, and the camera and UI change only for the active character.
	/// </summary>
	public IEnumerator CompleteWork()
	{
		art.PlayAnimation("crouch_standup");
		yield return new WaitForSeconds(2f);
		
		_working = false;

		SetCharacterState(CharacterStates.Move, GameManager.instance.activeCharacter == this);

		if(GameManager.instance.activeCharacter == this)
		{
			UIManager.instance.SetCharacterUI(this);
			ToggleDiggableTileHighlights(true);
		}
	}

	/// <summary>
	/// Stacks are handled one after another on a shared timeline. For example, starting at 0.33
	/// with two diggable stacks, the first shakes from 0.33 to 3.33 and shrinks from 2.33 to 3.33,
	/// and the second starts at 3.33. A refused stack adds only 0.75.
	/// </summary>
	private void RemoveTiles(Tile_Stack_DigSite[] stacks, bool moveCharacter)
	{
		List<Tile_DigSite> removedTiles = new List<Tile_DigSite>();

		Tile_Stack_DigSite[] selectedStacks = null;
		switch(info.occupation.occupationType)
		{
			default:
				selectedStacks = stacks;
				break;
			case(Occupation.Occupations.Geologist):
			case(Occupation.Occupations.Paleontologist):
				selectedStacks = stacks;
				break;
		}
		
		Sequence removeTilesSequence = DOTween.Sequence();
		float duration = 0.33f;
		ParticleSystem particles = WorldManager.instance.digSiteWorld.GetInactiveParticleSystem();
		particles.Clear();

		for(int i = 0; i < selectedStacks.Length; i++)
		{
			// A top tile holding a specimen of another type is not dug. It shakes and briefly
			// shows the specimen sprite instead.
			if(selectedStacks[i].topTile.specimenObj != null && selectedStacks[i].topTile.specimenObj.specimen.type != info.occupation.recoverableType)
			{
				removeTilesSequence.Insert(duration, selectedStacks[i].topTile.transform.DOShakePosition(1f, 0.2f, 20, 90, false, true));
				removeTilesSequence.Insert(duration, selectedStacks[i].topTile.DisplaySpecimenSprite());
				removeTilesSequence.Insert(duration + 0.75f, selectedStacks[i].topTile.ResetSprite());
				duration = duration + 0.75f;
			}
			else
			{
				// If no tile comes off, the stack adds nothing to the sequence.
				Tile_DigSite removed = selectedStacks[i].RemoveTopTile();
				if(removed != null)
				{
					selectedStacks[i].Enable();
					selectedStacks[i].DisableDecorationSprites();
					
					removedTiles.Add(removed);
					removed.stack.DisableHighlight();
					
					removeTilesSequence.Insert(duration + 2f, removed.transform.DOScale(0, 1f));
					removeTilesSequence.Insert(duration, removed.transform.DOShakePosition(3f, 0.05f, 10, 90, false, true)
					.SetEase(Ease.Linear)
					.OnStart(() => 
					{
						particles.transform.position = removed.transform.position + new Vector3(0, 0.3f, 0);
						if(removed.specimenObj != null) 
						{
							removed.specimenObj.gameObject.SetActive(true);
							removed.specimenObj.transform.parent = null;
						}
					})
					.OnComplete(() => 
					{
						// A specimen is revealed. Otherwise the new top tile becomes clickable,
						// and neighbours redraw their edges because this stack's height dropped.
						removed.sprite.enabled = false;

						removed.stack.EnableHighlight();
						if(removed.specimenObj != null) 
						{
							removed.artifactOverlay.enabled = false;
							removed.specimenObj.RevealSpecimen();
						}

						else removed.stack.topTile.col.enabled = true;

						for(int x = 0; x < removed.stack.connections.Count; x++)
						{
							(removed.stack.connections[x] as Tile_Stack_DigSite).SetEdgeSprites();
						}
					}));

					duration = duration + 3f;

					// Steps onto the newly exposed top tile after each removal. PerformWork passes
					// false.
					if(moveCharacter)
					{
						removeTilesSequence.Insert(duration, transform.DOMove(new Vector3(removed.stack.topTile.transform.position.x, removed.stack.topTile.transform.position.y + removed.stack.topTile.col.offset.y, removed.stack.topTile.transform.position.z), 0.33f)
							.SetEase(Ease.Linear)
							.OnUpdate(() => 
							{
								SetDepth();
							})
						);

						duration = duration + 0.33f;
					}
				}
			}
		}
		
		removeTilesSequence.OnStart(() =>
		{
			particles.Play();
		});
		removeTilesSequence.OnComplete(() =>
		{
			// When moving, the current tile becomes the top of the last removed stack. Every stack
			// passed in is disabled, including refused ones, and removed tiles are recycled.
			particles.Stop();
			
			if(moveCharacter) SetWayPointInfo(removedTiles[removedTiles.Count - 1].stack.topTile);
			
			for(int i = 0; i < stacks.Length; i++) stacks[i].Disable();
			for(int i = 0; i < removedTiles.Count; i++) removedTiles[i].Recycle();
			removedTiles.Clear();

			StartCoroutine(CompleteWork());
		});
		removeTilesSequence.Play();
	}

    /// <summary>
    /// Kill(false) skips the tween's OnComplete, so the tile disabled at the start of the path is
    /// not re-enabled here.
    /// </summary>
    public void KillMoveTween()
    {
        if(_moveTween != null && _moveTween.IsPlaying()) 
        {
            _killed = true;
            _moveTween.Kill(false);
        }
    }

	/// <summary>
	/// A zero-direction raycast acts as a point test under the cursor. Returns true when a walk or
	/// an interaction starts. Floor tiles start a walk, and interactables are walked to. A specimen
	/// of the wrong type, or one already clicked, returns false.
	/// </summary>
	public bool MoveCharacter(Vector3 pos)
	{
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, Mathf.Infinity, (int)GameManager.instance.clickLayerMask);
		if(hit.collider != null && !UICamera.isOverUI)
		{
			if(hit.transform.gameObject.layer == LayerMask.NameToLayer("FloorTile"))
			{
				Tile tile = hit.transform.GetComponent<Tile>();
				List<Tile> path = FindPath(tile);
				if(path != null)
				{
					KillMoveTween();	
					art.StopAnimation();
					wayPointIndex = 0;
					FollowPath(path);;

					// The marker is raised by artPos.y to line up with the art.
					GameManager.instance.DisplaySelectPoint(new Vector3(tile.transform.position.x, tile.transform.position.y + tile.col.offset.y + artPos.y, tile.transform.position.z));
					return true;
				}

				return false;
			}
			else if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Interactable"))
			{
				AbstractPlaceable placeable = hit.transform.GetComponent<AbstractPlaceable>();
				if(placeable.attachedTile != _currentTile)
				{
					Placeable_Specimen specimen = placeable as Placeable_Specimen;
					if(specimen != null)
					{
						if(specimen.specimen.type != _info.occupation.recoverableType || specimen.clicked)
						{
							return false;
						}

						specimen.OnClick();
					}

					List<Tile> path = FindPath(placeable.attachedTile);
					if(path != null)
					{
						KillMoveTween();
						art.StopAnimation();
						
						wayPointIndex = 0;
						FollowPath(path, placeable);
						GameManager.instance.DisplaySelectPoint(new Vector3(placeable.attachedTile.transform.position.x, placeable.attachedTile.transform.position.y + placeable.attachedTile.col.offset.y + artPos.y, placeable.attachedTile.transform.position.z));

						return true;
					}
				}
				else
				{
					// A placeable on the current tile is used at once, but only after a finished
					// walk.
					if(_moveTween != null && !_moveTween.IsPlaying())
					{
						placeable.Interact(this);
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Unlike the pointer overload, this one does not set _killed, stop the animation or show the
	/// select point.
	/// </summary>
	public void MoveCharacter(Tile tile)
	{
		List<Tile> path = FindPath(tile);
		if(path != null)
		{
			if(_moveTween != null && _moveTween.IsPlaying()) _moveTween.Kill(false);
			FollowPath(path);
		}
	}

	public void MoveCharacter(Tile tile, IsoDirections faceDir)
	{
		List<Tile> path = FindPath(tile);
		if(path != null)
		{
			if(_moveTween != null && _moveTween.IsPlaying()) _moveTween.Kill(false);
			FollowPath(path, faceDir);
		}
	}

	/// <summary>
	/// Only usable tiles may be walked. A null path, or one of a single tile (already standing on
	/// the end), gives null, so nothing moves.
	/// </summary>
	private List<Tile> FindPath(Tile end)
	{
		if(end)
		{
			List<Tile> path = WorldManager.instance.currentWorld.FindPath(currentTile, end, (Tile tile) => { return tile.isUsable; });

			if(path != null)
			{
				if(path.Count > 1)
				{
					return path;
				}
				else return null;
			}
			else return null;
		}
		else 
		{
			Debug.Log("No Tile");
			return null;
		}
	}

	/// <summary>
	/// Waypoints use the same foot height as SetScenePosition. Highlights and the start tile are
	/// disabled before moving, and the tween runs at 5 units per second, linear and top-down 2D.
	/// </summary>
	private Tweener FollowTween(List<Tile> path)
	{
		Vector3[] pathVectors = new Vector3[path.Count]; ;
		
		for (int i = 0; i < path.Count; i++)
		{
			pathVectors[i] = new Vector3(path[i].transform.position.x, path[i].transform.position.y + path[i].col.offset.y, path[i].transform.position.z);
		}
		
		if(Welbevio.sceneType == Welbevio.digScene)
		{
			ToggleDiggableTileHighlights(false);
		}
		
		currentTile.Disable();
		return transform.DOPath(pathVectors, 5, PathType.Linear, PathMode.TopDown2D, 10, Color.green)
		.SetEase(Ease.Linear)
		.SetSpeedBased(true)
		.OnWaypointChange((int wayPointIndex) => 
		{
			// The upper clamp can reach path.Count, which the next lines handle by using the last
			// tile.
			if(_killed) wayPointIndex = Mathf.Clamp(wayPointIndex - 1, 0, path.Count);

			if(wayPointIndex < path.Count) SetWayPointInfo(path[wayPointIndex]);
			else SetWayPointInfo(path[path.Count - 1]);

			if(wayPointIndex < pathVectors.Length - 1)
			{
				// The grid step to the next tile sets the facing. For example, tPos (2,3) to (2,4)
				// gives (0,1), which is TopLeft.
				Vector2 dirToMove = path[wayPointIndex + 1].tPos - path[wayPointIndex].tPos;
				ChangeDirection(GetPathDirection(dirToMove));
			}

			if(Welbevio.sceneType == Welbevio.digScene)
			{
				if(GameManager.instance.activeCharacter == this)
				{
					Tile_DigSite currentTile = (Tile_DigSite)_currentTile;
					WorldManager.instance.digSiteWorld.DisplayArtifacts(_info.occupation.recoverableType, currentTile.stack);
				}
			}
		})
		.OnUpdate(() =>
		{
			SetDepth();
		});
	}

	/// <summary>
	/// On arrival the tile is re-enabled and idle plays. In the dig scene, when exactly one
	/// neighbour stack is one level higher, the character turns toward it: BottomLeft if that stack
	/// has a higher y or lower x, otherwise BottomRight.
	/// </summary>
	private void FollowPath(List<Tile> path)
	{
		_moveTween = FollowTween(path).OnComplete(() => 
		{
			_killed = false;
			currentTile.Enable();
			art.StopAnimation();
			art.PlayAnimation("idle");

			if(GameManager.instance.activeCharacter == this) 
			{
				GameManager.instance.DisableSelectPoint();
				UIManager.instance.SetCharacterUI(this);
			}

			if(Welbevio.sceneType == Welbevio.digScene)
			{
				List<Tile_Stack_DigSite> potentialTopStacks = new List<Tile_Stack_DigSite>();
				Tile_Stack_DigSite currentStack = ((Tile_DigSite)currentTile).stack;
				for(int i = 0; i < currentStack.connections.Count; i++)
				{
					Tile_Stack_DigSite stack = (Tile_Stack_DigSite)currentStack.connections[i];
					if(stack.height == currentStack.height + 1)
						potentialTopStacks.Add(stack);
				}

				if(potentialTopStacks.Count == 1)
				{
					if(potentialTopStacks[0].tPos.y > currentTile.tPos.y || potentialTopStacks[0].tPos.x < currentTile.tPos.x)
					{
						_art.SetSpriteDirection(IsoDirections.BottomLeft);
					}
					else 
					{
						_art.SetSpriteDirection(IsoDirections.BottomRight);
					}		
				}

				if(GameManager.instance.activeCharacter == this) 
				{
					ToggleDiggableTileHighlights(true);
				}
			}
		})
		.OnStart(() => 
		{
			if(UIManager.instance.currentUI == UIManager.instance.digSiteUI)
			{
				UIManager.instance.digSiteUI.ToggleDigPopup(false);
			}
		});

		art.PlayAnimation("basicWalk");
		_moveTween.Play();
	}
	
	/// <summary>
	/// Turns to the requested direction on arrival, with no dig-scene highlights.
	/// </summary>
	private void FollowPath(List<Tile> path, IsoDirections faceDir)
	{
		_moveTween = FollowTween(path).OnComplete(() => 
		{
			_killed = false;
			currentTile.Enable();
			art.StopAnimation();
			_art.SetSpriteDirection(faceDir);
			art.PlayAnimation("idle");
			
			if(GameManager.instance.activeCharacter == this) 
			{
				GameManager.instance.DisableSelectPoint();
				UIManager.instance.SetCharacterUI(this);
			}

		})
		.OnStart(() => 
		{
			if(UIManager.instance.currentUI == UIManager.instance.digSiteUI)
			{
				UIManager.instance.digSiteUI.ToggleDigPopup(false);
			}
		});

		art.PlayAnimation("basicWalk");
		_moveTween.Play();
	}

	/// <summary>
	/// The placeable pulses to 1.05 times its scale and back over 0.66 seconds. On arrival it is
	/// interacted with and the character faces its faceDir, and idle plays only for the two
	/// bottom-facing directions.
	/// </summary>
	private void FollowPath(List<Tile> path, AbstractPlaceable placeable)
	{
		Sequence spriteClickSequence = DOTween.Sequence();
		Vector3 placeableScale = placeable.transform.localScale;
		spriteClickSequence.Append(placeable.transform.DOScale(placeableScale * 1.05f, 0.33f));
		spriteClickSequence.Append(placeable.transform.DOScale(placeableScale, 0.33f));
		spriteClickSequence.Play();

		
		_moveTween = FollowTween(path).OnComplete(() => 
		{
			_killed = false;
			placeable.Interact(this);
			art.StopAnimation();
			if(placeable.faceDir == IsoDirections.BottomRight || placeable.faceDir == IsoDirections.BottomLeft)
			{
				art.PlayAnimation("idle");
				art.SetSpriteDirection(placeable.faceDir);
			}
			else art.SetSpriteDirection(placeable.faceDir);

			if(GameManager.instance.activeCharacter == this) 
			{
				GameManager.instance.DisableSelectPoint();
			}
		});

		art.PlayAnimation("basicWalk");
		_moveTween.Play();
	}

	public void SetWayPointInfo(Tile currentTile)
	{
		_currentTile = currentTile;
	}

	private void ChangeDirection(IsoDirections newDirection)
	{
		art.SetSpriteDirection(newDirection);
	}

	/// <summary>
	/// Only the four unit grid steps map to directions. Any other delta, including diagonals, gives
	/// BottomRight.
	/// </summary>
	private IsoDirections GetPathDirection(Vector2 direction)
	{
		if(direction.x == 0 && direction.y == 1)
		{
			return IsoDirections.TopLeft;
		}
		else if(direction.x == 0 && direction.y == -1)
		{
			return IsoDirections.BottomRight;
		}
		else if(direction.x == -1 && direction.y == 0)
		{
			return IsoDirections.BottomLeft;
		}
		else if(direction.x == 1 && direction.y == 0)
		{
			return IsoDirections.TopRight;
		}
		else return IsoDirections.BottomRight;
	}
}
