/*
 * Animates a progress bar, a sliding icon and a percentage text toward a target fraction given to
 * updateUI, stepping the shown value upward once per frame until it reaches the target.
 */
using UnityEngine;

public class MonsterKillProgressBar : MonoBehaviour 
{
	public tk2dUIProgressBar monsterBar;
	public Transform slimeIcon;
	public tk2dTextMesh clearPerText;

	private float m_nCurrentValue = 0;
	private float m_nUIValue = 0;
	private float speed = 0;

	Vector3 arrowPos = Vector3.zero;
	float arrowStartX = -100;
	float arrowTotalWid = 210;  


	void Start () 
	{
		arrowPos.z = -1;
		refreshProgress( m_nUIValue );
	}

	public void updateUI( float _value ) 
	{
		m_nCurrentValue = _value;
		// The step is a fixed 5% of the gap at call time, so the bar arrives in about 20 frames;
		// for example, 0 to 0.4 moves 0.02 per frame. A lower target does not animate, because
		// Update only advances upward.
		speed = (m_nCurrentValue - m_nUIValue) * 0.05f;
	}

	void Update() 
	{
		if( m_nUIValue < m_nCurrentValue ) 
		{
			m_nUIValue += speed;
			if( m_nUIValue > m_nCurrentValue ) 
			{
				m_nUIValue = m_nCurrentValue;
			}  
			refreshProgress( m_nUIValue );
		}
	}
	
	void refreshProgress( float _value )  
	{
		monsterBar.Value = _value;  
		
		// The icon x runs from -100 at 0 to 110 at 1; for example, 0.5 puts it at 5.
		arrowPos.x = arrowStartX + arrowTotalWid * _value;  
		slimeIcon.localPosition = arrowPos;  
		
		clearPerText.text = string.Format( TextData.GlovalText[9], (int)(_value * 100) );
	}
		
}
