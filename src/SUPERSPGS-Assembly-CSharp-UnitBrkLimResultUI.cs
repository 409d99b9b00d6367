/*
 * Shows the result of raising a unit's level cap, using GameData.selectUnitData. BringIn plays a
 * sound, hides the top bar, spawns effects and fills in the old and new caps. Update counts
 * DelayTimer down and then lets any tap close the screen and bring back the previous menu.
 */
using UnityEngine;

public class UnitBrkLimResultUI : UIBase {
    public tk2dTextMesh OldMaxLevel_Text;
    public tk2dTextMesh NewMaxLevel_Text;
    public UnitStarEffUI m_pStartEff;

    UnitData data;

    float DelayTimer = 1f;
    void Start() {
    }

    void Update() {
        if (DelayTimer>0f) {
            DelayTimer -= Time.deltaTime;
        }

        TouchScreen();
    }

    public override void BringIn() {
        base.BringIn();

        SoundManager.instance.playFxSound(SoundIndex.unit_success1);

        UIManager.instance.hide_TopUI(true);

        data = GameData.selectUnitData;

		// The old cap is taken as the new one minus 10, so a max level of 60 shows 50 and 60.
		OldMaxLevel_Text.text = ( data.maxLevel - 10 ).ToString();
        NewMaxLevel_Text.text = data.maxLevel.ToString();
        NewMaxLevel_Text.scale = Vector3.one * 1.5f;

        UnitEffect.CreateUnitEffect(data, this.transform);
        GameObject pOb = EffectManager.instance.make_PangPangEffect(this.transform);
        pOb.transform.localPosition = new Vector3(320f, 512f, 0f);

        m_pStartEff.SetStar(data);
    }

    public override void backPopUp() {
        base.backPopUp();

        UIManager.instance.hide_TopUI(false);

    }


    void TouchScreen() {
        // Taps are ignored until DelayTimer, which starts at one second, has run out.
        if (DelayTimer>0f) return;

        if (Input.GetMouseButtonDown(0)) {
            UIManager.instance.release_UI();
            UIManager.instance.BringIn_UI(true);
        }

    }

}
