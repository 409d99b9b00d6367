/*
 * Shows a player's name and HP gauge. set_MaxHp starts a fill-up animation; once it finishes, the
 * trailing preHpBar eases toward the live hpBar to show recent damage.
 */
using UnityEngine;

public class BattleUserInfo : MonoBehaviour {
	public tk2dUIProgressBar hpBar;
	public tk2dUIProgressBar preHpBar;
	public TextMesh userNick;
	public tk2dSpriteFromTexture userIcon;
	
	float totalHp;
	float currentHp;
	
	float m_fGaugeVelocity = 0.0f;
	float m_fSmoothTime = 0.7f;
	
	bool bMaxHpAni;
	
	public void set_UserInfo ( BattleUserData userData ) {
		userNick.text = userData.userName;
	}
	
	public void set_MaxHp(int maxTotalHp ) {
		totalHp = maxTotalHp;
		currentHp = totalHp;
		
		bMaxHpAni = true;
		hpBar.Value = 0.0f;
		preHpBar.Value = 0.0f;
	}
	
	/// <summary>
	/// set_MaxHp must run first. For example, hp 300 of 1000 gives 0.3, while a totalHp of 0 would
	/// divide by zero.
	/// </summary>
	public void update_Hp(int hp) {
		currentHp = hp;
		hpBar.Value = currentHp/totalHp;
	}
	
	// Update is called once per frame
	void Update () {
		if( bMaxHpAni ) {
			hpBar.Value = Mathf.SmoothDamp (hpBar.Value, 1.0f, ref m_fGaugeVelocity, m_fSmoothTime);
			
			if( hpBar.Value >= 1.0f ) {
				hpBar.Value = 1.0f;
				preHpBar.Value = 1.0f;
				bMaxHpAni = false;
			}
		} else {
			preHpBar.Value = Mathf.SmoothDamp (preHpBar.Value, hpBar.Value, ref m_fGaugeVelocity, m_fSmoothTime);
		}
	}
}
