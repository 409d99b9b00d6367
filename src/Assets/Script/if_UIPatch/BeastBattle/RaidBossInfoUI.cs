/*
 * Shows a raid boss's name, HP text, icon and two HP bars. set_BossInfo fills both bars and starts
 * an async icon load that imgLoadComdel completes. update_Hp snaps the main bar to the new
 * fraction, while Update eases preHpBar toward it with SmoothDamp, so damage appears as a trailing
 * bar. Release frees the loaded image and clears the icon.
 */
using UnityEngine;

public class RaidBossInfoUI : MonoBehaviour 
{
	public tk2dUIProgressBar hpBar;
	public tk2dUIProgressBar preHpBar;

	public TextMesh bossNameText;
	public TextMesh bossHpText;
	
	public tk2dSpriteFromTexture bossIcon;

	float totalHp;
	/// <summary>
	/// These are floats so that the bar fraction divides without truncating; for example,
	/// 2500/10000 gives 0.25.
	/// </summary>
	float currentHp;

	private float m_fSmoothTime = 0.7f;
	/// <summary>
	/// Both SmoothDamp calls in Update share this velocity.
	/// </summary>
	private float m_fGaugeVelocity;

	bool bMaxHpAni;

	string imgName;
	
	public void set_BossInfo(int _bossTableID, string _bossName, int _maxHp )
	{
		bossNameText.text = _bossName;
		totalHp = currentHp = _maxHp;
		
		set_HpText();

		bMaxHpAni = false;

		hpBar.Value 	= 1;
		preHpBar.Value 	= 1;

		imgName = TextData.SmallUnitCardPath ( _bossTableID );
		ImageManager.instance.loadImage( imgName ,imgLoadComdel );
	}

	public void Release()
	{
		if( imgName != null )
		{
			ImageManager.instance.releaseImage( imgName );
		}

		if( bossIcon != null )
		{
			bossIcon.Clear();
			bossIcon = null;
		}
	}

	private void set_HpText()
	{
		bossHpText.text = currentHp.ToString() + "/" + totalHp.ToString();
	}

	public void update_Hp ( int hp )
	{
		if(hp != currentHp)
		{
			currentHp = hp;

			hpBar.Value = currentHp / totalHp;
			set_HpText();
		}
	}

	void imgLoadComdel( string name )
	{
		// 필드에 있는 유닛 아이콘 Texture 교체.
		if(bossIcon != null )
		{
			// The icon is hidden when the image is missing, but Create still runs.
			bossIcon.gameObject.SetActive(ImageManager.instance.getImage(name) != null);

			bossIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),
			                ImageManager.instance.getImage(name) , tk2dBaseSprite.Anchor.MiddleCenter, transform);
		}
		else
		{
			Debug.LogError("m_UnitCardImgTexture is Null");
		}
	}

	void Update()
	{
		if( bMaxHpAni ) 
		{
			hpBar.Value = Mathf.SmoothDamp( hpBar.Value, 1.0f, ref m_fGaugeVelocity, m_fSmoothTime);

			if( hpBar.Value >= 1f ) 
			{
				hpBar.Value 	= 1f;
				preHpBar.Value 	= 1f;

				bMaxHpAni = false;
			}
		}
		else
		{
			// preHpBar trails hpBar, closing the gap over roughly 0.7 seconds.
			preHpBar.Value = Mathf.SmoothDamp( preHpBar.Value, hpBar.Value, ref m_fGaugeVelocity, m_fSmoothTime);
		}
	}

}
