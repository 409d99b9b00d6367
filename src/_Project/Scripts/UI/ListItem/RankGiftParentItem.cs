/*
 * Builds a rank panel that grows as gift rows are added. set_RankData sets the rank icon and texts
 * for ranks 1 to 6. Each add_RankText call loads a RankGiftItem prefab as a child and fills it. It
 * then stacks that row below the previous ones, makes the background taller by one row and moves
 * the line decoration down by the same amount.
 */
using UnityEngine;

public class RankGiftParentItem : MonoBehaviour
{
    public tk2dSprite rankIcon;
    public TextMesh rankText;
    public TextMesh rankInfoText;

    public tk2dSlicedSprite backImg;
    public tk2dSprite lineDecoImg;

    private int giftCount = 0;
    private float backDefaultHei = 110;
    private float startY = -100;
    private float listItemHei = 55;
    private float backImgWid = 530;

    public void set_RankData(int rankNum)
    {
        // Values outside 1 to 6 match no case and keep the current icon.
        switch (rankNum)
        {
            case 6:
                rankIcon.SetSprite("CommonIcon_Arank");
                break;
            case 5:
                rankIcon.SetSprite("CommonIcon_Brank");
                break;
            case 4:
                rankIcon.SetSprite("CommonIcon_Crank");
                break;
            case 3:
                rankIcon.SetSprite("CommonIcon_Drank");
                break;
            case 2:
                rankIcon.SetSprite("CommonIcon_Erank");
                break;
            case 1:
                rankIcon.SetSprite("CommonIcon_Frank");
                break;
        }
        rankText.text = TextData.RankText[rankNum];
        rankInfoText.text = TextData.RankText[7];
    }

    public void add_RankText(string _rankText, string _blackText, string _goldText)
    {
        GameObject temp = Instantiate(Resources.Load("K_UI/ListItem/RankGiftItem")) as GameObject;
        temp.transform.parent = transform;
        // Rows step down from startY by listItemHei, so rows 0, 1 and 2 sit at y -100, -155 and
        // -210.
        temp.transform.localPosition = new Vector3(0,startY + -listItemHei * giftCount,-1);
        temp.GetComponent<RankGiftItem>().set_RankGiftData(_rankText,_blackText,_goldText);
        giftCount++;

        // giftCount is already incremented, so after two rows the height is 110 + 55 × 2 = 220.
        backImg.dimensions = new Vector2(backImgWid, backDefaultHei + listItemHei * giftCount);
        // The shift adds to the current position, so each call moves the decoration another 55
        // down.
        lineDecoImg.transform.localPosition += new Vector3(0, -listItemHei, 0);
    }

    public void set_ActiveLine(bool bActive)
    {
        lineDecoImg.gameObject.SetActive(bActive);
    }


    void Start()
    {
    }

    void Update()
    {
    }
}
