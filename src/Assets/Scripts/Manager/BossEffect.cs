/*
 * Plays the boss spawn presentation. Start looks up the boss unit's table data and reads the
 * effect type and start size from the battle manager. It then requests the unit asset with
 * unitLoadComDel as the completion callback and pins a warning effect in front of the show camera.
 * The callback spawns the boss, moves the main camera to an anchor on it and starts the spawn
 * clip. Update waits for that clip to stop, growing the boss for the Scale type. It then notifies
 * the battle manager, releases the asset and destroys both objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//보스유닛 떙!하고 나오는 에니메이션 시퀀스
public class BossEffect : MonoBehaviour
{
    public Camera m_showCamera;

    private GameObject m_bossObj;
    private Animation m_ani;
    /// <summary>
    /// Set only when the spawned boss has an Animation, so Update does nothing until the load
    /// callback has found one.
    /// </summary>
    private bool m_playAni;
    private string unitAssetName;
    private GameObject m_BossEffect;
    private BossEffectType m_BossEffectType;
    /// <summary>
    /// Length in seconds of the clip named TextData.Unit_AniName[8]; stays 0 if no animation state
    /// has that name.
    /// </summary>
    private float aniEndTime;

    /// <summary>
    /// oriScale is the prefab's own scale, captured before it is overridden; startScale is the size
    /// the boss begins at for the Scale effect type.
    /// </summary>
    private Vector3 oriScale;
    private Vector3 startScale;

    private UnitTableData m_pData;

    float aniRunTime;
    void Start ()
    {
        m_pData = TableDataManager.instance.get_UnitTableData(BattleManager.instance.bossTableID);
        unitAssetName = m_pData.assetID.ToString();

        m_BossEffectType = BattleManager.instance.bossEffectType;
        
        startScale = BattleManager.instance.bossStartSize;

        AssetManager.instance.LoadUnit(unitAssetName, unitLoadComDel);
        
        m_BossEffect = EffectManager.instance.make_BossWarningEffect();
        // Parenting to the show camera keeps the warning effect at a fixed offset in front of it
        // wherever the camera moves.
        m_BossEffect.transform.parent = m_showCamera.transform;
        m_BossEffect.transform.localPosition = new Vector3(0, 8.5f, 100);

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_playAni)
        {
            aniRunTime += Time.deltaTime;

            if (!m_ani.isPlaying)
            {
                // The battle manager is told first; then the asset is released and both the
                // warning effect and this object are destroyed, so this branch runs once.
                BattleManager.instance.endBossEffect();

                AssetManager.instance.ReleaseAsset(unitAssetName);
                Destroy(m_BossEffect);
                Destroy(gameObject);
            }
            else
            {
                if (m_BossEffectType == BossEffectType.Scale)
                {
                    // Growth happens only in the clip's last second. Example: a 3 s clip at 2.5 s
                    // elapsed leaves 0.5, so t is 0.5, halfway from startScale to oriScale; Lerp
                    // clamps t, so the end value is oriScale.
                    if(aniEndTime - aniRunTime <= 1)
                    {
                        float t = (1f - (aniEndTime - aniRunTime));

                        m_bossObj.transform.localScale = Vector3.Lerp(startScale, oriScale, t);
                    }
                }
            }
        }
    }

    void unitLoadComDel(string _name)
    {
        m_bossObj = Instantiate(AssetManager.instance.getAssetPrefab(_name), BattleManager.instance.bossPos, Quaternion.Euler(new Vector3(0,180,0))) as GameObject;
        NavMeshAgent ag = m_bossObj.GetComponent<NavMeshAgent>();
        ag.enabled = false;
        m_bossObj.transform.parent = transform;
        
        if (m_BossEffectType == BossEffectType.Scale)
        {
            // The prefab scale must be saved before startScale replaces it, or Update would have
            // nothing to grow back to.
            oriScale = m_bossObj.transform.localScale;
            m_bossObj.transform.localScale = startScale;
        }

        BossCameraTrans cam = m_bossObj.GetComponent<BossCameraTrans>();
        Transform camtf = null;

        // With no BossCameraTrans or no camera transform, a dummy anchor 50 up and 70 back from
        // the boss is tilted to 345 degrees and parented to the boss, and the recall ground effect
        // always spawns; otherwise that effect appears only when ShowGround is set.
        if (cam == null || cam.CameraTrans == null)
        {
            GameObject go = new GameObject("CameraDummy");
            camtf = go.transform;
            camtf.position = BattleManager.instance.bossPos + new Vector3(0, 50, -70);
            camtf.parent = m_bossObj.transform;
            camtf.localRotation = Quaternion.Euler(new Vector3(345, 0, 0));

            GameObject eft = Instantiate(Resources.Load(TextData.EtcEffectPath("Boss_recall")), BattleManager.instance.bossPos, Quaternion.identity) as GameObject;
            eft.transform.parent = m_bossObj.transform;
        }
        else
        {
            camtf = cam.CameraTrans;

            if (cam.ShowGround)
            {
                GameObject eft = Instantiate(Resources.Load(TextData.EtcEffectPath("Boss_recall")), BattleManager.instance.bossPos, Quaternion.identity) as GameObject;
                eft.transform.parent = m_bossObj.transform;
            }
        }

        CameraManager.instance.moveMainCameraBossSpwanPos(camtf);

        m_ani = m_bossObj.GetComponentInChildren<Animation>();
        if (m_ani != null)
        {
            m_ani.Play(TextData.Unit_AniName[8]);

            m_playAni = true;

            // Walks every animation state to find the played clip's length; if several share the
            // name, the last one wins.
            IEnumerator it = m_ani.GetEnumerator();
            while (it.MoveNext())
            {
                AnimationState state = (AnimationState)it.Current;
                if (state.clip.name == TextData.Unit_AniName[8])
                {
                    aniEndTime = state.clip.length;
                }
            }
        }
        else
        {
            Debug.LogError("ani null");
        }

        //sound
        SoundManager.instance.playUnitFxSound(m_pData.m_selectSnd[0], 1f);
    }
}
