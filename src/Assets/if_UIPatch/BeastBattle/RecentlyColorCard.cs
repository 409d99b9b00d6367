/*
 * Shows the blue or red card sprite for a color given as an enum or an int; any other value,
 * including an out-of-range int, hides the sprite.
 */
using UnityEngine;

public class RecentlyColorCard : MonoBehaviour 
{
	public CardColor cardColor;

	public tk2dSprite colorSp;

	public void set_CardColor( int _color )
	{
		set_CardColor( (CardColor)_color );
	}

	public void set_CardColor( CardColor _color )
	{
		cardColor = _color;

		string imgName = null;
		switch (cardColor)
		{
		case CardColor.Blue:
			imgName = "Gachya_card_blue";
			break;
			
		case CardColor.Red:
			imgName = "Gachya_card_red";
			break;
		}

		if( imgName != null )
		{
			colorSp.SetSprite(  imgName );
		}

		colorSp.gameObject.SetActive( !(imgName == null) );
	}

}
