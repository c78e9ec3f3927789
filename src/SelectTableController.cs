/*
 * Fills a scrollable NGUI table with selectable cells for the ally, skill or item tab and scrolls
 * it with two arrow buttons. AddCells removes the old cells, chooses a prefab and configuration
 * for the tab, creates one cell per definition and sizes the table to at most two rows. A clicked
 * cell is passed to the caller's handler and then locked, and the lock helpers change every cell
 * in cellList. Start must run before AddCells, because it creates cellList and caches the table
 * transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTableController : MonoBehaviour
{

    /// <summary>
    /// Set on each AddCells call and invoked from HandlerCellClicked; it may be null.
    /// </summary>
    public SelectTableCell.ClickCellHandler clickHandler;

    [SerializeField]
    private UIDraggablePanel itemDragPanel;
    [SerializeField]
    private UIButtonEventDispatcher leftArrowButton;
    [SerializeField]
    private UIButtonEventDispatcher rightArrowButton;
    [SerializeField]
    private UITable itemTable;
    [SerializeField]
    private GameObject allyCellPrefab;
    [SerializeField]
    private GameObject skillCellPrefab;
    [SerializeField]
    private GameObject itemCellPrefab;

    private GameObject targetCellPrefab;
    public List<SelectTableCell> cellList;
    public List<int> cellQtyList;
    private Transform itemTableTrans;

    // Use this for initialization
    void Start()
    {
        cellList = new List<SelectTableCell>();
        itemTableTrans = itemTable.transform;
    }

    public void OnEnable()
    {
        // Removing the handler before adding it keeps one subscription per arrow, even when the
        // object is enabled more than once.
        if (this.leftArrowButton != null)
        {
            this.leftArrowButton.ClickHandler -= this.HandleLeftClicked;
            this.leftArrowButton.ClickHandler += this.HandleLeftClicked;
        }
        if (this.rightArrowButton != null)
        {
            this.rightArrowButton.ClickHandler -= this.HandleRightClicked;
            this.rightArrowButton.ClickHandler += this.HandleRightClicked;
        }
    }

    #region Cell Operation
    public void AddCells(SelectionTab currentTab, List<Definition> defList, SelectTableCell.ClickCellHandler clickDelegate)
    {
        this.clickHandler = clickDelegate;
        // Old cells are destroyed before the tab check, so an unhandled tab returns with an empty
        // table.
        this.RemoveAllCells();
        Configuration cellConfig = Manager.ArmyUnitConfig;
        switch (currentTab)
        {
            case SelectionTab.Ally:
                this.itemTable.padding = new Vector2(5, 5);
                this.targetCellPrefab = allyCellPrefab;
                cellConfig = Manager.ArmyUnitConfig;
                break;
            case SelectionTab.Skill:
                this.itemTable.padding = new Vector2(5, 5);
                this.targetCellPrefab = skillCellPrefab;
                cellConfig = Manager.SpConfig;
                break;
            case SelectionTab.Item:
            // The PVPItem tab uses the same item prefab and configuration as Item.
            case SelectionTab.PVPItem:
            this.itemTable.padding = new Vector2(5, 5);
                this.targetCellPrefab = itemCellPrefab;
                cellConfig = Manager.ItemConfig;
                break;
            default:
                return;
        }
        for (int c = 0; c < defList.Count; c++)
        {
            GameObject go = (GameObject)Instantiate(this.targetCellPrefab);
            Transform cellTrans = go.transform;
            cellTrans.parent = this.itemTableTrans;
            cellTrans.localScale = Vector3.one;
            // Every cell starts at the table origin and is placed by the repositionNow request
            // after the loop.
            cellTrans.localPosition = Vector3.zero;
            SelectTableCell newCell = go.GetComponentInChildren<SelectTableCell>();
            // Each cell receives its index in defList and a callback to HandlerCellClicked, not
            // the caller's delegate directly.
            newCell.SetupCell(cellConfig, defList[c], c, this.HandlerCellClicked);
            this.cellList.Add(newCell);
        }

        // The column count is half the definition count rounded up, with a minimum of 2, giving at
        // most two rows. For example, 7 definitions give 4 columns (rows of 4 and 3), while 3
        // definitions give 2 columns.
        this.itemTable.columns = (int)Mathf.Max(2f, (float)System.Math.Ceiling(defList.Count / 2.0f));
        this.itemTable.repositionNow = true;
    }

    public void RemoveAllCells()
    {
        foreach (SelectTableCell c in this.cellList)
        {
            Destroy(c.gameObject);
        }
        this.cellList.Clear();
    }

    /// <summary>
    /// Returns the first cell whose Def compares equal to def with ==, or null.
    /// </summary>
    public SelectTableCell FindCellWithDef(Definition def)
    {
        foreach (SelectTableCell c in this.cellList)
        {
            if (c.Def == def)
            {
                return c;
            }
        }
        return null;
    }

    public void LockAllCells()
    {
        foreach (SelectTableCell c in this.cellList)
        {
            c.LockCell(true);
        }
    }

    /// <summary>
    /// Clears the lock on every cell in cellList.
    /// </summary>
    public void UnlockAllUnselectedCells()
    {
        foreach (SelectTableCell c in this.cellList)
        {
            c.LockCell(false);
        }
    }
    #endregion    

    private void HandlerCellClicked(SelectTableCell sender)
    {
        if (clickHandler != null)
        {
            clickHandler(sender);
        }
        // The cell is locked after the handler runs, so it can't be clicked again until the lock
        // is cleared.
        sender.LockCell(true);
    }

    private void HandleLeftClicked(GameObject sender)
    {
        // Left moves the panel by +0.1 on x and right by -0.1, each as a fixed step per click.
        this.itemDragPanel.MoveAbsolute(new Vector3(0.1f, 0.0f, 0.0f));
    }

    private void HandleRightClicked(GameObject sender)
    {
        this.itemDragPanel.MoveAbsolute(new Vector3(-0.1f, 0.0f, 0.0f));
    }
}
