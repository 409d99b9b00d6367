/*
 * Keeps a horizontally scrolled tk2d list snapped to one item. ListCenterUnitCheck turns the
 * content's x offset into an index, reports any change through the callback, and then runs a small
 * state machine. The state is NONE while a finger is down. After release it moves to FIND, waits
 * until the content has moved less than 20 units since the last call, then MOVE eases
 * ScrollArea.Value toward the selected item and stops at END. SetIndex jumps to an index without
 * easing.
 */
using UnityEngine;
using System;

public delegate void ScrollSelectCall(int _selectIndex);

public class ScrollCenterUI{
	tk2dUIScrollableArea	ScrollArea;
	ScrollSelectCall		SelectCallDel;
	int						ListMaxCount;
	/// <summary>
	/// -1 means nothing is selected yet, so selecting index 0 the first time still fires the
	/// callback.
	/// </summary>
	public int				SelectIndex = -1;

	float					CenterEndPos = -1f;
	CenterState				MoveCenterState;
	float					SaveScorollPos;
	float					TabSize;

	public void Set( tk2dUIScrollableArea _scroll, int _ListCount, float _gapSize, ScrollSelectCall _del )
	{
		ScrollArea = _scroll;
		ListMaxCount = _ListCount;
		SelectCallDel = _del;
		TabSize = _gapSize;
	}

	public void ListCenterUnitCheck()
	{
		Vector3 nPos = ScrollArea.contentContainer.transform.localPosition;
		// The offset grows negative as the list scrolls, hence the negation. With TabSize 100 and
		// x = -230, Round(-2.3) = -2, which gives index 2.
		int nSelcectIndex = Convert.ToInt32( Mathf.Round( nPos.x/TabSize ) );

		SetUnitSelect( nSelcectIndex*-1 );
		// 가운데에 위치한 유닛이 맞춰짐
		CentMoveRePosition();
	}

	public void SetUnitSelect( int _selectindex )
	{
		if(_selectindex < 0 )
			_selectindex = 0;
		if(_selectindex >= ListMaxCount)
			_selectindex = ListMaxCount -1;

		// The callback fires only when the clamped index actually changes.
		if ( SelectIndex == _selectindex ) {			
			return;
		} else {
			SelectIndex = _selectindex;
			if( SelectCallDel != null ) SelectCallDel( SelectIndex );
		}
	}
	public void SetIndex(int _index)
	{
		if(_index < 0)
			_index = 0;
		if(_index >= ListMaxCount)
			_index = ListMaxCount -1;
		// The scroll value is index/count. Index 2 of 5 gives 0.4.
		ScrollArea.Value = _index/(float)ListMaxCount;
		SelectIndex = _index;
		if( SelectCallDel != null ) SelectCallDel( SelectIndex );
	}

	private void CentMoveRePosition() {
		if( ScrollArea == null )
			return;

		Vector3 nPos = ScrollArea.contentContainer.transform.localPosition;
			                
		if( Input.touchCount > 0 ){
			MoveCenterState = CenterState.NONE;
		} else {
			if( MoveCenterState == CenterState.NONE )
				MoveCenterState = CenterState.FIND;
		}
				
		switch (MoveCenterState) {
		case CenterState.FIND:
			float _nBetweenPosX = nPos.x;
			float _nDiff = Mathf.Abs( SaveScorollPos - _nBetweenPosX );
						
			if( _nDiff < 20f ){
				CenterEndPos = SelectIndex /(float)ListMaxCount;
				MoveCenterState = CenterState.MOVE;
			}
			break;
		case CenterState.MOVE:
			// CenterEndPos stays -1 until FIND sets a target.
			if( CenterEndPos < 0.0f ) break;
			
			// Moves 5/ListMaxCount of the scroll range per second. With 10 items that is 0.5 per
			// second, and it clamps to the target on overshoot.
			float _nMoveSpeed = Time.deltaTime/ListMaxCount*5;
						
			if(ScrollArea.Value > CenterEndPos) {
				ScrollArea.Value -= _nMoveSpeed;
				if( ScrollArea.Value <= CenterEndPos ) {
					ScrollArea.Value = CenterEndPos;
					MoveCenterState = CenterState.END;
				}
			} else {
				ScrollArea.Value += _nMoveSpeed;
				if( ScrollArea.Value >= CenterEndPos ) {
					ScrollArea.Value = CenterEndPos;
					MoveCenterState = CenterState.END;
				}
			}
			break;
		}

		// Storing x on every call lets FIND measure how far the content moved between calls.
		SaveScorollPos = nPos.x;
	}
}
