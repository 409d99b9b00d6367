/*
 * Keeps a horizontal, scrollable list of unit items with one selected item, and shows that item's
 * unit name in a text field. Subclasses fill UnitListObj through DrawCharList, and BringIn then
 * selects the first entry. Items sit 300 units apart, and the selection follows the scroll offset.
 * After a drag ends and the list settles, a small state machine eases the scroll value onto the
 * selected item's normalized position, where index i of n maps to i/(n-1).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 캐릭터 보유현황 정보 위에 캐릭터 이름 띄어주는거
/// </summary>
public class UnitListBase : UIBase {

    public UnitUiObjData SelectItemUi;
    public TextMesh SelectUnitName;

    public tk2dUIScrollableArea ScrollList;
    public GameObject UnitListItemPrefab;
    public Transform ListParent;

    protected List<UnitUiObjData> UnitListObj = new List<UnitUiObjData>();

    /// <summary>
    /// NONE while touched, FIND while waiting for the drag to settle, MOVE while easing, and END
    /// once it is aligned. END stays until the next touch resets the state.
    /// </summary>
    private CenterState MoveCenterState = CenterState.NONE;
    private float SaveScorollPos = 0;
    private float CenterEndPos = -1;

    private enum CenterState
    {
        NONE,
        FIND, 
        MOVE, 
        END
    }

    public UnitData SelectUnitData
    {
        get
        {
            if (SelectItemUi == null)
            {
                return null;
            }
            return SelectItemUi.data;
        }
    }


    

    void Start()
    {

    }

    void Update()
    {
    }

    public override void BringIn()
    {
        base.BringIn();

        DrawCharList();
        SetUnitSelect(0);

        
    }
    
    public virtual void DrawCharList()
    {

    }

    /// <summary>
    /// Out-of-range indices and reselecting the current item do nothing. For example, an empty list
    /// at BringIn leaves the selection unchanged.
    /// </summary>
    public virtual void SetUnitSelect(int _selectindex)
    {
        if (_selectindex < 0 || _selectindex >= UnitListObj.Count)
            return;

        var select = UnitListObj[_selectindex];

        if (select == SelectItemUi)
            return;

        if (select != null)
            select.SelectUnit(true);

        if (SelectItemUi != null)
            SelectItemUi.SelectUnit(false);

        
        SelectItemUi = select;
        SelectUnitName.text = select.data.unitName;
        
    }

    
    public void setListPosition()
    {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
            // Item i sits at x = 300 + 300*i, so three items land at 300, 600 and 900.
            var x = 300 + 300 * i;
            var y = -203;
            var pos = new Vector3(x, y, 0);

            UnitListObj[i].SetMovePos(pos);
        }
        SetScrollSize();
    }

    public void SetScrollSize()
    {
        // Keeps one 300-unit slot beyond the items. For example, 4 items give a length of 1500.
        ScrollList.ContentLength = 300 * UnitListObj.Count + 300;
    }

    public  void SetUnitSelect(UnitData _UnitData)
    {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
            if (_UnitData == UnitListObj[i].data)
            {
                SetUnitSelect(i);
                return;
            }
        }
        // If no item holds the given unit, the call is repeated with null, which selects an item
        // whose data is null if there is one.
        if (_UnitData != null)
            SetUnitSelect(null);
    }

    /// <summary>
    /// Matches on the unit's unitIndex, not its list position, and returns the first match or null.
    /// </summary>
    public UnitUiObjData GetUnitObj(int _unitIndex)
    {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
            if (_unitIndex == UnitListObj[i].data.unitIndex)
            {
                return UnitListObj[i];
            }
        }
        return null;
    }

    #region 스크롤 가운데로 정렬
    public void ListCenterUnitCheck()
    {
        var startPos = ScrollList.contentContainer.transform.localPosition;

        // The content moves left as the list scrolls, so its x is negated to get an index. An x of
        // -610 rounds to -2 and selects item 2.
        var unitindex = Convert.ToInt32( Mathf.Round(startPos.x / 300));
        SetUnitSelect(unitindex * -1);

        CentMoveRePosition();
    }

    private void CentMoveRePosition()
    {
        var Objpos = ScrollList.contentContainer.transform.localPosition;

        // Any touch or held mouse button cancels centering. Release starts a new FIND phase.
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            MoveCenterState = CenterState.NONE;
        }
        else if (MoveCenterState == CenterState.NONE)
        {
            MoveCenterState = CenterState.FIND;
        }

        switch (MoveCenterState)
        {
            //멈춘 시점을 찾는다.
            case CenterState.FIND:

                var xpos = Objpos.x; 

                // The list counts as stopped when x moved less than 20 units since the previous
                // call. This relies on SaveScorollPos set at the end.
                if (Mathf.Abs(SaveScorollPos - xpos) < 20)
                {
                    CenterEndPos = GetMoveScrollPos(SelectUnitData);
                    MoveCenterState = CenterState.MOVE;
                }
                break;

            case CenterState.MOVE:
                // GetMoveScrollPos returns -1 for a unit not in the list, which leaves the state
                // in MOVE without scrolling.
                if(CenterEndPos >= 0)
                {
                    // Step per call in normalized units. With 5 items and a 0.02 s frame, the step
                    // is 0.02/5*5 = 0.02.
                    var movevalue = Time.deltaTime / UnitListObj.Count * 5;

                    if (ScrollList.Value > CenterEndPos)
                    {
                        ScrollList.Value = ScrollList.Value - (movevalue);

                        if (ScrollList.Value <= CenterEndPos)
                        {
                            ScrollList.Value = CenterEndPos;
                            MoveCenterState = CenterState.END;
                        }
                    }
                    else
                    {
                        //왼쪽으로 가야한다.
                        ScrollList.Value = ScrollList.Value + (movevalue);

                        if (ScrollList.Value >= CenterEndPos)
                        {
                            ScrollList.Value = CenterEndPos;
                            MoveCenterState = CenterState.END;
                        }
                    }
                }
                break;
        }

        SaveScorollPos = Objpos.x;

    }
#endregion


    private void MoveScrollPos(int _index)
    {
        // Setting END stops any pending centering motion from overriding this direct jump.
        MoveCenterState = CenterState.END;
        ScrollList.Value = GetMoveScollPos(_index);
    }

    private float GetMoveScollPos(int _index)
    {
        // With zero or one item, the division by Count-1 is avoided and the position is 0.
        if (UnitListObj.Count <= 1)
            return 0f;
        return _index / (UnitListObj.Count - 1f);
    }

    public void MoveScrollPos(UnitData _unit)
    {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
            var unitobj = UnitListObj[i];
            if (unitobj.data == _unit)
            {
                MoveScrollPos(i);
                break;
            }
        }
    }

    public float GetMoveScrollPos(UnitData _unit)
    {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
            var unitobj = UnitListObj[i];
            if (unitobj.data == _unit)
            {
                return GetMoveScollPos(i);
            }
        }
        return -1f;
    }

}
