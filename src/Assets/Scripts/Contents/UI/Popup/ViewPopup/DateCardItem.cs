/*
 * One selectable card in a card-picking popup coordinated by DateConControl. A tap moves the card
 * between SelectList and NoSelectList, only while TouchFlag is 0 and with at most
 * MissionManager.DateConCount selections. SetCardMoveStart fills the reward icon and count and
 * stores the card's index, which staggers the reveal coroutines. The card whose index equals the
 * end index shows the OK button and sets TouchFlag to 2.
 */
using UnityEngine;
using System.Collections;

public class DateCardItem : MonoBehaviour {
    
    public tk2dUIItem CardTouch;
    public GameObject CheckImage;
    public tk2dSprite MoneyIcon;
    public TextMesh MoneyCntText;

    private bool MoveStartFlag;
    private float DelayMove;
    
    public GameObject DarkObject;
    int MoveIndex;

    int EndPointIndex;

	void Start () 
    {
        CardTouch.OnClick += TouchCardSelect;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (MoveStartFlag)
        {
            DelayMove -= Time.deltaTime;

            if(DelayMove <= 0.0f)
            {
                DelayMove = 0.0f;
                MoveStartFlag = false;
            }
        }
	}

    private void TouchCardSelect()
    {
        // Any nonzero TouchFlag blocks selection.
        if(DateConControl.instance.TouchFlag != 0)
        {
            return;
        }

        bool Active = !CheckImage.activeSelf;
        
        //갯수 넘어가면,
        if (Active && MissionManager.instance.DateConCount <= DateConControl.instance.SelectList.Count)
        {
            return;
        }
        SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
        CheckImage.SetActive(Active);
        //NO입력시.
        if (Active)
        {
            DateConControl.instance.NoSelectList.Remove(this.gameObject);
            DateConControl.instance.SelectList.Add(this.gameObject);
        }
        else
        {
            DateConControl.instance.NoSelectList.Add(this.gameObject);
            DateConControl.instance.SelectList.Remove(this.gameObject);
        }
    }

    public void SetCardMoveStart(int _index, int _end, MoneyType _MoneyType, int _MoneyCnt)
    {
        MoveStartFlag = true;

        MoneyIcon.SetSprite(UserMain.instance.GetSpriteName(_MoneyType));
        MoneyCntText.text = _MoneyCnt.ToString();

        MoveIndex = _index;

        EndPointIndex = _end;
    }

    public void NoChoiceAnimaionStart()
    {
        SoundManager.instance.playFxSound(SoundIndex.result_look);
        StartCoroutine(MoveUpdateNoChoice(MoveIndex, EndPointIndex));
    }
    IEnumerator MoveUpdateNoChoice(int _index, int _end)
    {
        // Unchosen cards turn 1 s after the base delay plus 0.1 s per index, e.g. index 4 waits
        // 1.4 s.
        yield return new WaitForSeconds(0.1f * _index + 1.0f);
        CheckImage.SetActive(false);
        DarkObject.SetActive(true);
        // Turn back to zero rotation over 1 s.
        iTween.RotateTo(this.gameObject, new Vector3(0.0f, 0.0f, 0.0f), 1.0f);
    }
    
    
    public void AnimaionStart()
    {
        SoundManager.instance.playFxSound(SoundIndex.result_look);
        StartCoroutine(MoveUpdate(MoveIndex, EndPointIndex));
    }

    IEnumerator MoveUpdate(int _index, int _end)
    {
        // Chosen cards start 0.3 s apart by index, e.g. index 2 starts at 0.6 s.
        yield return new WaitForSeconds(0.3f * _index);
        CheckImage.SetActive(false);
        iTween.RotateTo(this.gameObject, new Vector3(0.0f, 0.0f, 0.0f), 1.0f);
        yield return new WaitForSeconds(2.0f);
        // Only the card whose index equals the end index enables OK, 2 s after its turn begins.
        if(_index == _end)
        {
                    
            DateConControl.instance.OkBtn.gameObject.SetActive(true);
            DateConControl.instance.TouchFlag = 2;
        }
    }




}
