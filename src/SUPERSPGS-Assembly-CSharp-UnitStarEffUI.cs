/*
 * Shows star slots: all are enabled, then back stars from _max and filled stars from _star onward
 * are hidden. Star must be at least as long as BackStar.
 */
using UnityEngine;

public class UnitStarEffUI : MonoBehaviour {

	public GameObject[]			BackStar;
	public GameObject[]			Star;

	void Start() {
	}

	void Update() {
	}

	public void SetStar( int _max, int _star ) {

		for( int i = 0 ; i < BackStar.Length ; ++i ) {
			BackStar[i].SetActive( true );
			Star[i].SetActive( true );
		}

		for( int i = _max ; i < BackStar.Length ; ++i ) {
			BackStar[i].SetActive( false );
		}

		for( int i = _star ; i < Star.Length ; ++i ) {
			Star[i].SetActive( false );
		}
	}

	public void SetStar( UnitData _unit ) {
		SetStar( _unit.table.maxStar, _unit.starNum );
	}
}
