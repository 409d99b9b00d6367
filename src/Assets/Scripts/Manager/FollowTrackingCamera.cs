/*
 * Moves the battle camera each frame in one of several modes chosen by Update. One is a foreground
 * move toward a point above the zoomed-out centre. Another orbits the player's raid hero. A skill
 * close-up follows a target given to setTarget, and the default mode frames every live unit.
 * Manual pan and zoom through setMove and setZoom both clamp through checkMoveMinMax, whose x and
 * z limits narrow linearly as the camera drops below ZoomOutY, using slopes computed in Start;
 * zoomResult carries the last clamped position between them. A shake timer pulses GameCameara's
 * field of view in every mode, and pauseMoveCamera freezes everything, including the shake.
 */
using UnityEngine;

public class FollowTrackingCamera : MonoBehaviour
{
    public Transform target;
    
    public Vector3 CameraStartPos;
    public float ZoomInY;
    public float ZoomOutY;
    public float ZoomInLeftX;
    public float ZoomInRightX;
    public float ZoomOutLeftX;
    public float ZoomOutRightX;
    public float ZoomInTopZ;
    public float ZoomInBottomZ;
    public float ZoomOutTopZ;
    public float ZoomOutBottomZ;
    public float zoomStepHeight = 5.0f;
    public float zoomStepDistance = 0.001f;

    public float focusBackSpeed = 3;

    /// <summary>
    /// Per-unit-of-height change of each bound between the zoomed-out and zoomed-in limits; they
    /// stay 0 if Start returned early, leaving the zoom-out bounds fixed.
    /// </summary>
    private float x1;
    private float x2;
    private float z1;
    private float z2;
    private float zoomGap;

    public bool doZoom = false;

    public float TestFloat_1 = 0.289f;
    public float TestFloat_2 = 0.8f;
    public float TestFloat_3 = 0.3f;

    private Vector3 wantedPos;

    float zoomCnt = 0f;
    /// <summary>
    /// Cap, in accumulated fixedDeltaTime, on the skill approach before it counts as complete even
    /// if not yet within 1 unit.
    /// </summary>
    const float maxZoomCnt = 0.7f;
    Vector3 zoomResult;

    float TargetFocusY;
    float TargetFocusZ;

    SkillAttackData m_pSkillAniData;

    /// <summary>
    /// False while the skill camera approaches its target; once true, m_nRunTime counts toward the
    /// skill data's cameraBackTime.
    /// </summary>
    bool m_bTargetMoveCom = false;

    float m_nRunTime = 0f;

    bool m_bPause = false;

    bool m_bRunForeGround = false;

    /// <summary>
    /// Hold time near the foreground point and the lerp rate toward it, both set by
    /// set_MoveForeGround.
    /// </summary>
    float m_nForeViewTime = 0f;
    float m_nForeMoveSpeed = 0f;
    
    Vector3 foreGroundPos;

    //흔들리는 카메라
    public Camera GameCameara;

    private Vector3 devicePos = new Vector3();
    //카메라 이동범위
    //좌측
    float LeftCheck = 0;
    //우측
    float RightCheck = 0;
    //상단
    float TopCheck = 0;
    //하단
    float BottomCheck = 0;
    Vector3 _endPos = new Vector3();

    public float CamearaTest_1;
    public float CamearaTest_2;

    public float CameraTest_3;

    /// <summary>
    /// Runs from 1 down to 0 after SetShakeCameara; 0 means no shake.
    /// </summary>
    float ShakeTimer = 0;

    void Start()
    {
        foreGroundPos = new Vector3((ZoomOutLeftX + ZoomOutRightX) / 2, ZoomOutY, ZoomOutBottomZ);
        
        initMoveCamera();

        zoomGap = ZoomOutY - ZoomInY;

        if (zoomGap <= 0)
        {
            Debug.LogError("-----------------------------------zoomGap is zoomGap <= 0 Error -----------------------------------");
            return;
        }

        // Example: ZoomOutY 200, ZoomInY 100 gives zoomGap 100; ZoomOutLeftX -50 and ZoomInLeftX
        // -20 give x1 = 0.3, so at height 150 the left bound is -50 + 50 * 0.3 = -35.
        x1 = (ZoomInLeftX - ZoomOutLeftX) / zoomGap;
        x2 = (ZoomInRightX - ZoomOutRightX) / zoomGap;
        z1 = (ZoomInTopZ - ZoomOutTopZ) / zoomGap;
        z2 = (ZoomInBottomZ - ZoomOutBottomZ) / zoomGap;
    }

    void Update()
    {
        if (m_bPause)
            return;

        if (m_bRunForeGround)
        {
            transform.position = Vector3.Lerp(transform.position, foreGroundPos, Time.fixedDeltaTime * m_nForeMoveSpeed);
            
            if (Vector3.Distance(transform.position, foreGroundPos) < 1.0f)
            {
                // While hold time remains, endMainUnitSkillCameraMove is called on every frame
                // spent within 1 unit; with the default hold time of 0 it is never called and the
                // mode ends on the first such frame.
                if (m_nForeViewTime > 0)
                    BattleManager.instance.endMainUnitSkillCameraMove();

                m_nForeViewTime -= Time.fixedDeltaTime;
                
                if (m_nForeViewTime <= 0)
                {
                    m_bRunForeGround = false;
                    CameraManager.instance.setMainCameraState(MainCameraState.None);
                }
                    
            }

            CamearaDefaultAngle();
        }
        else
        {
            // Priority: a raid with a living hero, then a skill target when the option is on
            // outside raids, otherwise default framing.
            if(RaidCameraMoveCheck())
            {
                RaidCameraMove();
            }
            else if (target && UserMain.instance.optionData.SkillCameraOption && !BattleManager.instance.bRaidBattle)
            {
                SkillCamearaMove();
            }
            else
            {
                DefaultMoveCameara();
                CamearaDefaultAngle();
            }
        }


        ShakeCameara();
    }

    public void initMoveCamera()
    {
        transform.position = CameraStartPos;

        transform.localEulerAngles = new Vector3(
            45,
            0,
            0
            );

        wantedPos = transform.position;
        zoomResult = wantedPos;

        m_nRunTime = 0;
    }

    public void pauseMoveCamera(bool bPause)
    {
        m_bPause = bPause;
    }
    
    public void setMove(Vector3 delta)
    {
        transform.position += delta;
        transform.position = checkMoveMinMax(transform.position);
        // Keeping zoomResult in step lets a later setZoom start from the panned spot instead of
        // jumping back.
        zoomResult = transform.position;
    }

    /// <summary>
    /// Maps a 2D input delta onto world x and z, leaving height unchanged.
    /// </summary>
    public void setMove(Vector2 delta)
    {
        devicePos.x = delta.x;
        devicePos.y = 0;
        devicePos.z = delta.y;
        transform.position += devicePos;

        transform.position = checkMoveMinMax(transform.position);
        zoomResult = transform.position;
    }

    public void setMainCharSkillPos()
    {

    }
    
    public void setTarget(Transform _target, SkillAttackData pData)
    {
        if (!UserMain.instance.optionData.SkillCameraOption)
            return;

        target = _target;

        // A null target leaves the previous skill data in place and no skill move starts.
        if (target == null)
            return;

        m_pSkillAniData = pData;

        TargetFocusY = m_pSkillAniData.cameraFocusY;
        // The table's focus z gets a further 30 units added.
        TargetFocusZ = m_pSkillAniData.cameraFocusZ + 30f;
        focusBackSpeed = pData.cameraBackSpeed;


        m_nRunTime = 0;

        focusBackSpeed *= 0.5f;

        m_bTargetMoveCom = false;

        zoomCnt = 0;
    }

    public bool targetMoveComplete
    {
        get { return m_bTargetMoveCom; }
    }

    public void setZoom(float delta)
    {
        doZoom = true;

        zoomResult.y += zoomStepHeight * delta;

        // Height always changes by zoomStepHeight * delta, but z is pulled back only while the
        // height is between 60 and the start height; example: delta 1 with defaults moves y by 5
        // and z by -0.001, then the result is clamped.
        if ((60.0f <= zoomResult.y) && (zoomResult.y <= CameraStartPos.y))
        {
            zoomResult.z -= zoomStepDistance * delta;
        }

        zoomResult = checkMoveMinMax(zoomResult);

        transform.position = zoomResult;
    }

    Vector3 checkMoveMinMax(Vector3 pos)
    {
        // How far the position is below the zoom-out height; positions above it count as 0, so the
        // widest limits apply.
        float off = ZoomOutY - pos.y;

        if (off < 0)
            off = 0;

        pos.x = Mathf.Clamp(pos.x, ZoomOutLeftX + off * x1, ZoomOutRightX + off * x2);
        pos.y = Mathf.Clamp(pos.y, ZoomInY, ZoomOutY);
        // The lower z bound uses the bottom slope z2 and the upper bound the top slope z1.
        pos.z = Mathf.Clamp(pos.z, ZoomOutBottomZ + off * z2, ZoomOutTopZ + off * z1);

        return pos;
    }

    public void set_MoveForeGround(MainCameraState moveSta)
    {
        // Only the first entry clears the skill target; repeat calls just reset the hold time and
        // speed.
        if(!m_bRunForeGround)
        {
            target = null;

            m_bRunForeGround = true;
        }

        m_nForeViewTime = 0;
        m_nForeMoveSpeed = 3;

        switch(moveSta)
        {
            case MainCameraState.MainCharSkillRun:
                m_nForeViewTime = 0.5f;

                // Moves at 2 / MainCharSkillCameraMoveTime and holds for 0.5 s once within 1 unit.
                m_nForeMoveSpeed = 2f/DefineClass.MainCharSkillCameraMoveTime;
                break;
        }
    }

    bool check_BattleState()
    {
        if (BattleManager.instance.isBattleState())
        {
            return true;
        }

        return false;
    }

    //Camera BackGround Default State
    void DefaultMoveCameara()
    {
        if (!check_BattleState())
            return;

        if (!UserMain.instance.optionData.CameraOption)
            return;

        LeftCheck = 0;
        RightCheck = 0;
        TopCheck = 0;
        BottomCheck = 0; 
        

        // Monsters are scanned first, and if none gives a usable position the camera stays put;
        // heroes then widen the box.
        for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
        {
            PositionCheck(UnitManager.instance.monUnitList[i]);
        }

        if (LeftCheck == 0 && RightCheck == 0 && TopCheck == 0 && BottomCheck == 0)
        {
            return;
        }

        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            PositionCheck(UnitManager.instance.heroUnitList[i]);
        }

        if (LeftCheck == 0 && RightCheck == 0 && TopCheck == 0 && BottomCheck == 0)
        {
            return;
        }

        // 카메라로 볼 위치 구하기
        float EndPosX = LeftCheck + (RightCheck - LeftCheck) * 0.5f;
        float EndPosY = 0;
        float EndPosZ = BottomCheck + (TopCheck - BottomCheck) * 0.5f;


        // Height follows the larger of 1.7 times the x span or the z span, times 1.1, clamped to
        // 110..ZoomOutY. Example: x 40..100 and z 0..50 give 102 versus 50, so the height is
        // 112.2.
        float xlength = (RightCheck - LeftCheck) * 1.7f;
        float zlength = (TopCheck - BottomCheck);

        if (xlength > zlength)
        {
            EndPosY = xlength;
        }
        else
        {
            EndPosY = zlength;
        }

        EndPosY *=  1.1f;

        if (EndPosY < 110)
        {
            EndPosY = 110;
        }
        else if (EndPosY > ZoomOutY)
        {
            EndPosY = ZoomOutY;
        }

        // Target pitch falls 13 degrees per 50 units above height 180; example: height 230 gives
        // cAngle 13 and pitch 20.
        float cAngle = (transform.position.y - 180f) / 50 * 13;
        

        Vector3 A = new Vector3(33f - cAngle, 0, 0);
        transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, A, Time.deltaTime);


        // Backward z offset per unit of height, derived from the current pitch: 1.2 at 45 degrees,
        // (45 + 12) / 45 * 1.2 = 1.52 at 33 degrees.
        float cGap = (45f - (transform.localEulerAngles.x - 45)) / (45f) * 1.2f;

        _endPos.x = EndPosX;
        _endPos.y = EndPosY;
        _endPos.z = (EndPosZ) - (EndPosY * cGap);
        // Closes 3 * deltaTime of the remaining gap each frame, easing rather than snapping.
        transform.position += (_endPos - transform.position) * Time.deltaTime * 3f;
    }

    void CamearaDefaultAngle()
    {
        transform.localEulerAngles += (new Vector3(45, 0, 0) - transform.localEulerAngles) * Time.deltaTime * 3;
    }

    void SkillCamearaAngle()
    {
        transform.localEulerAngles += (new Vector3(45, 0, 0) - transform.localEulerAngles) * Time.deltaTime * 3;
    }

    //유닛들의 포지션에 따라 카메라의 이동 범위를 체크해놓는다.
    void PositionCheck(UnitController _data)
    {
        Vector3 pos = _data.get_Pos();

        // A zero position is skipped; zero also marks each bound as unset, so the first usable
        // unit sets all four.
        if (pos == Vector3.zero)
        {
            return;
        }

        //좌측
        if (LeftCheck == 0 || pos.x < LeftCheck)
        {
            LeftCheck = pos.x;
        }
        //우측
        if (RightCheck == 0 || pos.x > RightCheck)
        {
            RightCheck = pos.x;
        }

        //상단
        if (TopCheck == 0 || pos.z > TopCheck)
        {
            TopCheck = pos.z;
        }

        //하단
        if (BottomCheck == 0 || pos.z < BottomCheck)
        {
            BottomCheck = pos.z;
        }
    }

    void SkillCamearaMove()
    {
        wantedPos = target.position;

        wantedPos.y += TargetFocusY;
        wantedPos.z += TargetFocusZ;

        // Eases 10 percent of the way toward the target plus its focus offset each frame,
        // independent of frame time.
        transform.position = Vector3.Lerp(transform.position, wantedPos, 0.1f);

        zoomResult = transform.position;

        if (!m_bTargetMoveCom)
        {

            // Arrival is tested only outside GamePause: within 1 unit, or after maxZoomCnt;
            // endHeroSkill runs on the frame it completes.
            if (TimeManager.instance.get_TimeState() != TimeState.GamePause)
            {
                if (Vector3.Distance(zoomResult, wantedPos) <= 1f)
                {
                    Debug.Log(TextData.Yellow("zoomCnt:" + zoomCnt));

                    m_bTargetMoveCom = true;
                }
                else
                {
                    zoomCnt += Time.fixedDeltaTime;

                    if (zoomCnt >= maxZoomCnt)
                    {
                        Debug.Log(TextData.Blue("zoomCnt:" + zoomCnt));

                        m_bTargetMoveCom = true;
                    }
                }

                if (m_bTargetMoveCom)
                {
                    BattleManager.instance.endHeroSkill();
                }
            }
        }
        else
        {
            m_nRunTime += Time.deltaTime;

            // After cameraBackTime the target is cleared, so the next Update falls back to default
            // framing.
            if (m_nRunTime >= m_pSkillAniData.cameraBackTime)
            {
                target = null;
                CameraManager.instance.endHeroSkillMove();
            }
        }

        SkillCamearaAngle();
    }

    bool RaidCameraMoveCheck()
    {
        if (!BattleManager.instance.bRaidBattle)
            return false;

        // Raid mode lasts only while the player's raid hero has HP above 0.
        return (UnitManager.instance.get_RaidHero(RaidManager.instance.MyUnitIndex).get_UnitHpPer() > 0);
    }

    void RaidCameraMove()
    {
        target = UnitManager.instance.get_RaidHero(RaidManager.instance.MyUnitIndex).get_transform;

        if (target == null)
            return;

        TargetFocusY = 130f;
        TargetFocusZ = -130f;

        if(UnitManager.instance.monUnitList.Count > 0)
        {
            Vector3 monPos = UnitManager.instance.get_RaidMon().get_transform.position;
            Vector3 heroPos = target.position;

            float posY = 186.6f;
            float posXZ = 170f;
            float tarPos_Y = 12f;

            // The camera sits 170 units past the hero on the side away from the monster, 186.6 up,
            // aimed 12 above the hero; example: monster (0,0), hero (0,100) gives angle 0 and
            // camera hero + (0, 186.6, 170).
            float angle = getAngle(monPos.x, monPos.z, heroPos.x, heroPos.z);

            float radin = angle * Mathf.Deg2Rad;
            
            transform.position = heroPos + new Vector3(Mathf.Sin(radin) * posXZ, posY, Mathf.Cos(radin) * posXZ);
            transform.LookAt(target.position + new Vector3(0, tarPos_Y, 0));
        }
        else
        {
            wantedPos = target.position;

            wantedPos.y += TargetFocusY;
            wantedPos.z += TargetFocusZ;

            transform.position = Vector3.Lerp(transform.position, wantedPos, 0.1f);

            zoomResult = transform.position;
        }
    }

    public static float getAngle(float x1, float y1, float x2, float y2)
    {
        float x = x2 - x1;
        float y = y2 - y1;

        // Atan2 with x first measures from +z toward +x; example: (0,0) to (1,0) gives 90.
        double radian = Mathf.Atan2(x, y);

        double degree = radian * 180 / System.Math.PI;

        return (float)degree;
    }

    public void SetShakeCameara()
    {
        // Ignored when the skill camera option is off.
        if (!UserMain.instance.optionData.SkillCameraOption)
            return;

        ShakeTimer = 1f;
    }
    
    void ShakeCameara()
    {
        if (ShakeTimer <= 0f)
            return;

        // Falls by 6 * fixedDeltaTime per frame and is clamped at 0 so the final frame sets the
        // rest value.
        ShakeTimer -= Time.fixedDeltaTime * 6f;
        
        if (ShakeTimer < 0f)
            ShakeTimer = 0f;

        // Field of view eases from 42 at timer 1 (cos 0 = 1) back to 43 at timer 0 (cos of pi/2 =
        // 0).
        float cosValue = Mathf.Cos(Mathf.PI * (1 - ShakeTimer) * 0.5f);
        GameCameara.fieldOfView = 43f + -1f * cosValue;
    }
}
