/*
 * Pans and zooms a tk2dCamera over a 2D world map from touch input. One finger drags, two fingers
 * pinch-zoom, and after release the last drag delta decays so the map coasts to a stop. The
 * transform position is the corner of the visible area, whose centre lies half a screen away.
 * Every move is clamped between the min values and map size minus visible size. init must run
 * first to load the world's map sizes and derive the zoom range and screen compensation.
 * reset_Scale then recomputes visible size and limits on each zoom change.
 */
using UnityEngine;

public class WorldMapFollowTrackingCamera : MonoBehaviour
{
    public tk2dCamera MainCamera;
    
    private bool m_bInputMouse = false;
    private bool m_bLock = false;

    public bool m_bSelect;
    public bool m_bZoomMouse = false;

    private bool m_bZoomEnable = true;

    private Vector3 touchBeganPos;
    private Vector3 touchMovePos;
    private Vector3 moveDeltaPos;
    public float moveLen;

    private Vector3 targetPos;

    /// <summary>
    /// Current zoom, mirrored to MainCamera.ZoomFactor; visible world size is reference size plus
    /// extra divided by it.
    /// </summary>
    float m_Scale = 1;
    float m_MinX = 0;
    float m_MinY = 0;

    float m_MapWid = 1280;
    float m_MapHei = 12288;

    /// <summary>
    /// Default zoom range 0.625 to 1; init can raise both.
    /// </summary>
    float m_MinZoom = 5 * 0.125f;
    float m_MaxZoom = 1f;
    float m_ScreenWid = 640;
    float m_ScreenHei = 1024;

    float m_OriScreenWid = 640;
    float m_OriScreenHei = 1024;

    float m_MaxX = 640;
    float m_MaxY = 11264;

    float moveSpeed = 5;

    /// <summary>
    /// Converts screen-pixel drags into reference-resolution units.
    /// </summary>
    float moveScale = 1;
    float minScreenW;
    float minScreenH;

    Vector3 centerPos = Vector3.zero;

    public float screenHei
    {
        get { return m_ScreenHei; }
    }

    public float maxX
    {
        get { return m_MaxX; }
    }

    public float maxY
    {
        get { return m_MaxY; }
    }

    public float minX
    {
        get { return m_MinX; }
    }

    public float minY
    {
        get { return m_MinY; }
    }

    void Awake ()
    {
    }

    public void init(int worldIndex)
    {
        float scrW = 640;
        float scrH = 1024;

        // Worlds 1 to 3 map to indices 0 to 2; any other value is logged and falls back to index
        // 0.
        if (worldIndex <= 0 || worldIndex > 3)
        {
            Debug.LogError("worldIndex Over Value Error:" + worldIndex);
            worldIndex = 0;
        }
        else
        {
            worldIndex--;
        }

        scrW = Screen.width;

        scrH = Screen.height;

        m_MaxX = DefineClass.WORLDMAP_MAX_SIZE[worldIndex].x;
        m_MaxY = DefineClass.WORLDMAP_MAX_SIZE[worldIndex].y;

        m_MapWid = DefineClass.WORLDMAP_SIZE[worldIndex].x;
        m_MapHei = DefineClass.WORLDMAP_SIZE[worldIndex].y;

        set_ZoomMinMax();

        float x_Scale = m_OriScreenWid / scrW;
        float y_Scale = m_OriScreenHei / scrH;
        
        // The larger factor keeps one axis at reference size and adds room on the other. Example:
        // a 1280x1920 screen gives 0.5 and 0.533, so minScreenW is 42.67 and minScreenH 0.
        float maxScale = x_Scale > y_Scale ? x_Scale : y_Scale;
        moveScale = maxScale;

        minScreenW = scrW * maxScale - m_OriScreenWid;
        minScreenH = scrH * maxScale - m_OriScreenHei;

        m_Scale = MainCamera.ZoomFactor;

        // If the visible width at minimum zoom would exceed the map width, minimum zoom rises so
        // they match and maximum becomes 0.5 above it.
        if ((minScreenW + m_OriScreenWid) / m_MinZoom > DefineClass.WORLDMAP_SIZE[worldIndex].x)
        {
            m_MinZoom = (minScreenW + m_OriScreenWid) / DefineClass.WORLDMAP_SIZE[worldIndex].x;
            m_MaxZoom = m_MinZoom + 0.5f;
        }

        reset_Scale();
    }

    void set_ZoomMinMax()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bLock)
        {
            update_WorldMapCamera();
        }

        if (!m_bInputMouse)
        {
            // setMove stores the decayed delta back, so coasting shrinks by a 6 * deltaTime
            // fraction each frame.
            moveDeltaPos = Vector3.Lerp(moveDeltaPos, Vector3.zero, Time.deltaTime * 6f);

            setMove(moveDeltaPos);
        }
    }

    void update_WorldMapCamera()
    {
        switch (Input.touchCount)
        {
            case 0:

                m_bZoomMouse = false;

                break;

            case 1:

                // A pinch flag blocks one-finger drags until every finger lifts, so lifting one
                // pinch finger cannot start a drag.
                if (!m_bZoomMouse)
                {
                    if (Input.touches[0].phase== TouchPhase.Began)
                    {
                        if (!CameraManager.instance.checkUIEvent(Input.mousePosition))
                        {
                            initMoveCarmera();
                        }
                    }
                    else if (m_bInputMouse && Input.touches[0].phase == TouchPhase.Moved)
                    {

                        if (m_bInputMouse)
                        {
                            touchMovePos = Input.touches[0].position;

                            // Start minus current makes the map follow the finger; moveLen adds up
                            // total drag distance.
                            setMove((touchBeganPos - touchMovePos) / m_Scale * moveScale);
                            moveLen += Vector2.Distance(touchBeganPos, touchMovePos);

                            touchBeganPos = touchMovePos;
                        }
                    }
                    else if (Input.touches[0].phase == TouchPhase.Ended)
                    {
                        m_bInputMouse = false;
                    }
                }

                break;

            case 2:

                if(!m_bZoomMouse)
                {
                    m_bZoomMouse = true;
                    // The view centre is captured once per pinch; reset_Scale recentres on it
                    // every step, so zoom pivots there.
                    centerPos = transform.position + new Vector3(m_ScreenWid * 0.5f, m_ScreenHei * 0.5f, 0);
                }
                if (m_bZoomEnable)
                {
                    m_bZoomMouse = true;
                    m_bInputMouse = false;

                    Touch t0 = Input.GetTouch(0);
                    Touch t1 = Input.GetTouch(1);

                    Vector2 touchDelta = t0.position - t1.position;
                    Vector2 prevDelta = (t0.position - t0.deltaPosition) - (t1.position - t1.deltaPosition);
                    // Example: fingers spreading from 300 to 350 pixels give (300 - 350) * -0.004
                    // = +0.2 zoom.
                    float delta = (prevDelta.magnitude - touchDelta.magnitude) * -0.004f;
                    
                    set_Scale(delta);
                }

                break;
        }


        if (m_bSelect)
        {
            move_Target();
        }
    }

    public void MouseEventUpdate()
    {
        touchMovePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, MainCamera.transform.position.z);

        setMove((touchBeganPos - touchMovePos) / m_Scale * moveScale);
        moveLen += Vector3.Distance(touchBeganPos, touchMovePos);

        touchBeganPos = touchMovePos;
    }

    void setMove(Vector3 delta)
    {
        moveDeltaPos = delta;
        transform.position += delta;
        transform.position = checkMoveMinMax(transform.position);
    }

    public void set_StagePosDirect(Vector3 pos)
    {
        transform.position = new Vector3(pos.x - m_ScreenWid * 0.5f, pos.y - m_ScreenHei * 0.5f, MainCamera.transform.position.z);
        transform.position = checkMoveMinMax(transform.position);
    }

    public void set_StagePos(Vector3 pos)
    {
        m_bSelect = true;
        targetPos = new Vector3(pos.x - m_ScreenWid * 0.5f, pos.y - m_ScreenHei * 0.5f, MainCamera.transform.position.z);
        targetPos = checkMoveMinMax(targetPos);
    }

    void reset_Pos()
    {
        transform.position = checkMoveMinMax(transform.position);
    }

    void move_Target()
    {
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * moveSpeed);

        // The glide stops once within 0.5 units; a new drag clears m_bSelect as well.
        if (Vector3.Distance(transform.position, targetPos) < 0.5f)
        {
            m_bSelect = false;
        }
    }

    void set_Scale(float delta)
    {
        m_Scale += delta;

        reset_Scale();
    }

    void reset_Scale()
    {
        if (m_Scale < m_MinZoom)
        {
            m_Scale = m_MinZoom;
        }
        else if (m_Scale > m_MaxZoom)
        {
            m_Scale = m_MaxZoom;
        }


        // Example: extra 42.67 at zoom 1 gives visible width 682.67, so m_MaxX is map width minus
        // 682.67.
        m_ScreenWid = (m_OriScreenWid + minScreenW) / m_Scale;
        m_ScreenHei = (m_OriScreenHei + minScreenH) / m_Scale;

        m_MaxX = m_MapWid - m_ScreenWid;
        m_MaxY = m_MapHei - m_ScreenHei;

        MainCamera.ZoomFactor = m_Scale;

        set_StagePosDirect(centerPos);
    }

    Vector3 checkMoveMinMax(Vector3 pos)
    {
        if (pos.x < minX)
        {
            pos.x = minX;
        }
        else if (pos.x > maxX)
        {

            pos.x = maxX;
        }

        if (pos.y < minY)
        {
            pos.y = minY;
        }
        else if (pos.y > maxY)
        {
            pos.y = maxY;
        }

        return pos;
    }

    public void set_Lock(bool _bLock)
    {
        m_bLock = _bLock;
    }

    public void set_Active(bool _bActive)
    {
        // Hiding also locks input so Update stops reading touches.
        set_Lock(!_bActive);

        gameObject.SetActive(_bActive);
    }

    public void initMoveCarmera()
    {

        moveLen = 0;
        m_bSelect = false;

        m_bInputMouse = true;

        // Reads the first touch, so it must only run while a touch exists.
        touchBeganPos = Input.touches[0].position;
        touchMovePos = touchBeganPos;
    }
}
