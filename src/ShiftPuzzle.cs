using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Serialization;

[RequireComponent(typeof(BoxCollider2D))]
public class ShiftPuzzle : MonoBehaviour, IPointerDownHandler
{
    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent
    { }


    // Parameters
    public int columns;
    public int rows;
    public float tileSpacing;
    public AnimationCurve animationCurve;
    public float animationDuration = 0.2f;


    //protected variables
    protected int gap;									//position of empty tile
    protected List<ShiftPuzzleTile> tiles = new List<ShiftPuzzleTile>();
    protected Vector2 topLeft = Vector2.zero;			// behaves like (0,0)
    [HideInInspector]
    public string editorMessage;
    protected bool _completed;
    public bool completed { get { return _completed; } }

    #region Events

    // Events
    [SerializeField]
    [FormerlySerializedAs("onComplete")]
    protected TriggerEvent m_onComplete = new TriggerEvent();
    public TriggerEvent onComplete
    {
        get { return m_onComplete; }
        set { this.m_onComplete = value; }
    }

    [SerializeField]
    [FormerlySerializedAs("onTileMove")]
    protected TriggerEvent m_onTileMove = new TriggerEvent();
    public TriggerEvent onTileMove
    {
        get { return m_onTileMove; }
        set { this.m_onTileMove = value; }
    }
    #endregion

    void Awake()
    {
        Init();
    }

    void OnValidate()
    {
        Init();
    }

    /// <summary>
    /// Initialize puzzle board:
    /// Find tiles, calculate position, set initial/final positions
    /// call this function on map (or game) start
    /// </summary>
    public void Init()
    {

        GetComponent<BoxCollider2D>().enabled = false;
        tiles.Clear();

        //get all child tiles
        tiles.AddRange(GetComponentsInChildren<ShiftPuzzleTile>());

        // On a wrong tile count the collider stays disabled, so the board ignores taps until Init
        // succeeds.
        if (tiles.Count != (columns * rows) - 1)
        {	//1 empty space in the puzzle
            editorMessage = "Wrong number of tiles in ShifPuzzle. " + ((columns * rows) - 1) + " tiles expected.";
            return;
        }

        //preprocess puzzle
        topLeft.x = -(columns * tileSpacing - tileSpacing) * 0.5f;
        topLeft.y = (rows * tileSpacing - tileSpacing) * 0.5f;

        List<int> finalPositions = new List<int>();
        for (int i = 0; i < tiles.Count; i++)
        {
            // Each tile needs a distinct target cell, otherwise completion could never be checked
            // reliably.
            if (finalPositions.Contains(tiles[i].finalPosition))
            {
                editorMessage = "Conflict of finalPositions in ShifPuzzle tiles. " + tiles[i].finalPosition + " is already used.";
                return;
            }
            finalPositions.Add(tiles[i].finalPosition);
            tiles[i].transform.localPosition = new Vector3(
                topLeft.x + (tileSpacing * (Mathf.Repeat(i, columns))),
                topLeft.y - (tileSpacing * (Mathf.Floor(i / columns))),
                0);
            // Tiles are laid out in child order, so the shuffle is whatever order the children
            // have in the hierarchy.
            tiles[i].position = tiles[i].newPosition = i;
        }

        editorMessage = string.Empty;
        // Assumes every child is a tile, so with columns*rows-1 children the gap starts at the
        // last cell. Example: 3x3 board has 8 children, gap = 8.
        gap = transform.childCount;
        Vector2 colSize = Vector2.zero;
        GetComponent<BoxCollider2D>().offset = Vector2.zero;
        colSize.x = columns * tileSpacing;
        colSize.y = rows * tileSpacing;
        GetComponent<BoxCollider2D>().size = colSize;
        GetComponent<BoxCollider2D>().enabled = true;

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector3 pos = eventData.pressEventCamera.ScreenToWorldPoint(eventData.pressPosition) - transform.position;

        for (int i = 0; i < (columns * rows); i++)
        {
            // Hit test against each cell's half-spacing square; a tap on the gap cell also matches
            // and is ignored by TileClicked.
            if (pos.x < (topLeft.x + (tileSpacing * Mathf.Repeat(i, columns))) + (tileSpacing * 0.5f) &&
                pos.x > (topLeft.x + (tileSpacing * Mathf.Repeat(i, columns))) - (tileSpacing * 0.5f) &&
                pos.y < (topLeft.y - (tileSpacing * (Mathf.Floor(i / columns)))) + (tileSpacing * 0.5f) &&
                pos.y > (topLeft.y - (tileSpacing * (Mathf.Floor(i / columns)))) - (tileSpacing * 0.5f))
            {
                TileClicked(i);
                break;
            }
        }
    }

    /// <summary>
    /// Determines if tile can be moved, and moves it if so. Checks puzzle completion afterwards.
    /// </summary>
    /// <param name="tile">index of clicked tile</param>
    public void TileClicked(int tile)
    {
        int tileRow = Mathf.FloorToInt(tile / columns);
        int tileColumn = tile - tileRow * columns;

        int gapRow = Mathf.FloorToInt(gap / columns);
        int gapColumn = gap - gapRow * columns;

        // A tile moves only when it shares a row or column with the gap; taps on the gap itself or
        // off-line cells do nothing.
        if (gapRow > tileRow && gapColumn == tileColumn)
        {
            // Offsets point from the tile toward the gap. Example: tile row 0, gap row 2 gives
            // rowOffset 2, so two tiles shift down.
            MoveTiles(tile, gapRow, gapColumn, gapRow - tileRow, 0);
        }
        else if (gapRow < tileRow && gapColumn == tileColumn)
        {
            MoveTiles(tile, gapRow, gapColumn, gapRow - tileRow, 0);
        }
        else if (gapColumn < tileColumn && gapRow == tileRow)
        {
            MoveTiles(tile, gapRow, gapColumn, 0, gapColumn - tileColumn);
        }
        else if (gapColumn > tileColumn && gapRow == tileRow)
        {
            MoveTiles(tile, gapRow, gapColumn, 0, gapColumn - tileColumn);
        }
    }

    /// <summary>
    /// Moves the tiles specified by the offset parameters to empty row, column. Then calls CheckCompletion()
    /// </summary>
    /// <param name="tile">source tile</param>
    /// <param name="row">target row</param>
    /// <param name="column">target column</param>
    /// <param name="rowOffset">number of tiles to move (and direction) vertically</param>
    /// <param name="columnOffset">number of tiles to move (and direction) horizontaly</param>
    public void MoveTiles(int tile, int row, int column, int rowOffset, int columnOffset)
    {
        if (rowOffset == 0)
        {		//horizontal movement
            // Starts at the tapped cell and walks toward the gap, each tile moving one step
            // further on. All lookups use the old position, so the order does not overwrite moves.
            for (int i = 0; i < Mathf.Abs(columnOffset); i++)
            {
                MoveTile(
                    tile + (i * (int)Mathf.Sign(columnOffset)),
                    (tile + (i * (int)Mathf.Sign(columnOffset))) + (int)Mathf.Sign(columnOffset));
            }
        }
        else
        {					//vertical movement
            for (int i = 0; i < Mathf.Abs(rowOffset); i++)
            {
                MoveTile(tile + (i * columns * (int)Mathf.Sign(rowOffset)),
                    (tile + (i * columns * (int)Mathf.Sign(rowOffset))) + ((int)Mathf.Sign(rowOffset) * columns));
            }
        }

        // The tapped cell is now empty, since its tile stepped toward the old gap.
        gap = tile;
        //update position
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].position = tiles[i].newPosition;
        }

        m_onTileMove.Invoke();
        CheckCompletion();
    }

    /// <summary>
    /// Moves a single tile fo tile position
    /// </summary>
    /// <param name="tile">source tile</param>
    /// <param name="newTile">target tile</param>
    private void MoveTile(int tile, int newTile)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].position == tile)
            {
                int newRow = Mathf.FloorToInt(newTile / columns);
                int newColumn = newTile - newRow * columns;

                // Taps are blocked while the tween runs; the first finishing tween re-enables
                // them.
                GetComponent<BoxCollider2D>().enabled = false;
                Go.to(tiles[i].transform, animationDuration, new GoTweenConfig().onComplete(OnMovementEnded).setEaseCurve(animationCurve).localPosition(new Vector3(
                        topLeft.x + (tileSpacing * newColumn),
                        topLeft.y - (tileSpacing * newRow),
                        0),
                    false));
                tiles[i].newPosition = newTile;
                break;
            }
        }
    }

    /// <summary>
    /// Also fires after Complete, and then leaves the collider of the finished puzzle disabled.
    /// </summary>
    private void OnMovementEnded(AbstractGoTween tween)
    {
        GetComponent<BoxCollider2D>().enabled = !_completed;
    }

    /// <summary>
    /// Checks if all tiles are at correct final position. if so, calls Complete()
    /// </summary>
    /// <returns></returns>
    public bool CheckCompletion()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].position != tiles[i].finalPosition)
            {
                return false;
            }
        }

        Complete();
        return true;
    }

    /// <summary>
    /// A successfully completed puzzle
    /// </summary>
    public void Complete()
    {
        Debug.Log("ShiftPuzzle completed");
        // Disables further taps once solved; the tween callbacks leave it disabled.
        GetComponent<BoxCollider2D>().enabled = false;
        this._completed = true;
        m_onComplete.Invoke();
    }
}
