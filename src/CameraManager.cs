/*
 * Singleton that moves, zooms and shakes the camera each frame by easing toward targets set
 * through its public methods. Update first advances the current event, terminating it when it
 * returns false, then applies pending IncPos offsets and eases orthographicSize toward
 * orthoDestSize. Next it shakes the parent transform and clamps DestPos to cameraLimit shrunk by
 * the current size. Last, it lerps the camera's x and y toward DestPos, pinning z to posZ. Events
 * steer only through DestPos, orthoDestSize and the desire speed.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour 
{
	public static CameraManager Instance;
    protected Camera mainCamera;
    #region Camera Shake
    public float oscillationTime = 0f;
	private float earthQuaketime = 0;
	public float orthoDestSize = 3;
	public float shakePower = 0.5f;
	#endregion
	public Vector3 DestPos = new Vector3 ();

    [SerializeField]
    private Rect cameraLimit = new Rect();
    private float minz = -120;
    private float maxz = -10;
    public float lookatScale = 0.5f;
   
    private float posZ = -79.1f;

	/// <summary>
	/// Until a destination is set, UpdateDestPos leaves the camera alone and GetIsReachedDesirePos
	/// reports true.
	/// </summary>
	private bool isDesireDestPos = false;
	private bool reachedDesirePos = true;
	private float DesireSpeed = 3.0f;

    private CameraEventInterface curCameraEvent = null;
    public bool IsCamFireEvent = false;

	private Vector3 savePos = Vector3.zero;
	public float saveOrthoSize = 0;

    private Vector3 saveIncPos = Vector3.zero;


    public CameraManager()
    {
        Instance = this;
    }
    
    public static Camera GetMainCamera() { return Instance.CameraGO; }
    /// <summary>
    /// Fetches the Camera component lazily on first use when none has been assigned.
    /// </summary>
    public Camera CameraGO { get { if (mainCamera == null) mainCamera = GetComponent<Camera>(); return mainCamera; } set { mainCamera = value; } }
    public bool GetIsReachedDesirePos()
    {
        if (!isDesireDestPos)
        {
            return true;
        }
        return reachedDesirePos;
    }

	void Awake () 
	{
        oscillationTime = 0;
        if (this.CameraGO == null)
        {
            this.CameraGO = GetComponent<Camera>();
            if (this.CameraGO == null)
            {
                Util.Debug.LogError("Can't find Camera GameObject!");
            }
            else
            {
                orthoDestSize = this.CameraGO.orthographicSize;
            }
        }
	}

    public void SetCameraLimit(Rect r)
    {
        cameraLimit = r;
    }

	void UpdateDestPos()
	{
		if(!isDesireDestPos)
		{
			return;
		}
		
		Vector3 pos = CameraGO.transform.localPosition;
        // Lerp with t = deltaTime × speed moves a fixed fraction of the remaining gap each frame,
        // e.g. speed 3 at 60 fps covers 5% per frame; a t of 1 or more snaps straight there.
        pos.x = Mathf.Lerp(pos.x, DestPos.x, Time.deltaTime * DesireSpeed);
        pos.y = Mathf.Lerp(pos.y, DestPos.y, Time.deltaTime * DesireSpeed);
        pos.z = posZ;
        CameraGO.transform.localPosition = pos;

		Vector3 t_PosDiff = pos - DestPos;
		t_PosDiff.z = 0;
		

		// Counts as reached within 0.8 units in x and y; z is ignored.
		reachedDesirePos = false;
		if(t_PosDiff.magnitude < 0.8f)
		{
			reachedDesirePos =true;
		}
	}
	void UpdateOrthoSize()
	{
        CameraGO.orthographicSize = Mathf.Lerp(CameraGO.orthographicSize, orthoDestSize, Time.deltaTime * 2);
	}
	void UpdateShake()
	{
        // Every 0.02 seconds the parent gets a random offset scaled by remaining time × power, so
        // the shake fades out, e.g. time 1 and power 0.5 starts within ±0.5. Shaking the parent
        // leaves the camera's own position, which DestPos drives, untouched.
        if (oscillationTime > 0)
        {
            oscillationTime -= Time.deltaTime;

            earthQuaketime += Time.deltaTime;
            if (earthQuaketime > 0.02f)
            {
                earthQuaketime -= 0.02f;
                float nX = UnityEngine.Random.Range(-1f, 1f) * oscillationTime * shakePower;
                float nY = UnityEngine.Random.Range(-1f, 1f) * oscillationTime * shakePower;
                if (transform.parent != null)
                {
                    transform.parent.localPosition = new Vector3(nX, nY, 0);
                }
            }
        }
        else
        {
            shakePower = 0;
            if (transform.parent != null)
            {
                transform.parent.localPosition = new Vector3(0, 0, 0);
            }
        }
	}
    
    /// <summary>
    /// The previous event is terminated before it is replaced; passing null just clears it.
    /// </summary>
    public void RegistCameraEvent(CameraEventInterface e)
    {
        if (curCameraEvent != null) { curCameraEvent.Terminate(); curCameraEvent = null; }
        curCameraEvent = e;
    }
    

	void Update () 
	{
        if (curCameraEvent != null)
        {
            if (curCameraEvent.Update() == false) //다끝나면
            {
                curCameraEvent.Terminate();//먼가한다
                curCameraEvent = null; //데이타를 날린다
            }
        }
        UpdateIncPos();
        UpdateOrthoSize();
		UpdateShake ();
        UpdateLimit();
		UpdateDestPos ();
	}
    void UpdateLimit()
    {
        // An all-zero rectangle means no limit is set.
        if (cameraLimit.xMin == 0 && cameraLimit.xMax == 0 && cameraLimit.yMin == 0 && cameraLimit.yMax == 0)
        {
            return;
        }

        Rect newLimit = cameraLimit;
        // Shrinks each side by the ortho size, e.g. x limits 0 to 40 at size 10 clamp DestPos.x to
        // 10 to 30. When the size exceeds half the width, the Max-then-Min order leaves x at xMax.
        newLimit.xMin += this.CameraGO.orthographicSize;
        newLimit.xMax -= this.CameraGO.orthographicSize;     
        newLimit.yMin += this.CameraGO.orthographicSize;
        newLimit.yMax -= this.CameraGO.orthographicSize;
        DestPos.x = Mathf.Max(DestPos.x, newLimit.xMin);
        DestPos.x = Mathf.Min(DestPos.x, newLimit.xMax);
        DestPos.y = Mathf.Max(DestPos.y, newLimit.yMin);
        DestPos.y = Mathf.Min(DestPos.y, newLimit.yMax);
        DestPos.z = Mathf.Max(DestPos.z, minz);
        DestPos.z = Mathf.Min(DestPos.z, maxz);
    }

	public void CameraShake(float time, float power)
	{
		oscillationTime = time;
		shakePower = power;
	}

	/// <summary>
	/// Aims at the midpoint and sizes to 1.5 + distance × lookatScale, at least 2, e.g. points 4
	/// apart with scale 0.5 give 3.5.
	/// </summary>
	public void Lookbetween(Vector2 pos1, Vector2 pos2)
	{
		Vector3 pos = pos1 + pos2; pos *= 0.5f;

		isDesireDestPos = true;
		DestPos = pos;

        Vector3 dist = pos1 - pos2;

        orthoDestSize = 1.5f + dist.magnitude * lookatScale;
        if (orthoDestSize < 2)
        {
            orthoDestSize = 2;
        }
	}
	/// <summary>
	/// Snaps the camera to the size at once, while SetOrthoDestSize only sets the target to ease
	/// toward.
	/// </summary>
	public void SetOrthoSize(float orthoDestSize)
	{ 
        this.orthoDestSize = orthoDestSize; this.CameraGO.orthographicSize = orthoDestSize;
	}
    public void SetOrthoDestSize(float orthoDestSize)
    {
        this.orthoDestSize = orthoDestSize;
    }
    /// <summary>
    /// Pins z to posZ and drops any pending IncPos offset, so the new target is not shifted.
    /// </summary>
    public void SetDesirePos2(Vector2 pos, float speed = 3.0f)
    {
        isDesireDestPos = true;
        DestPos = pos;
        DestPos.z = posZ;
        saveIncPos = Vector3.zero;
        DesireSpeed = speed;
    }
    public void SetDesirePos3(Vector3 pos, float speed = 3.0f)
    {
        isDesireDestPos = true;
        DestPos = pos;
        saveIncPos = Vector3.zero;
        DesireSpeed = speed;
    }
    /// <summary>
    /// Moves the camera at once and makes that spot the destination, so no easing follows; the
    /// desire speed is unchanged.
    /// </summary>
    public void SetPos(Vector2 pos)
    {
        isDesireDestPos = true;

        Vector3 v = pos;
        v.z = posZ;
        DestPos = v;

        CameraGO.transform.localPosition = v;
    }
    
    public Vector3 GetPos() { return CameraGO.transform.localPosition; }

    /// <summary>
    /// Offsets add up until the next Update, which applies them at once instead of easing.
    /// </summary>
    public void IncPos(Vector3 pos)
    {
        saveIncPos += pos;
    }
    /// <summary>
    /// Moves by the accumulated offset, clamps through UpdateLimit, and writes the result to both
    /// camera and DestPos so the lerp has nothing left to do.
    /// </summary>
    private void UpdateIncPos()
    {
        if (saveIncPos == Vector3.zero) return;
        isDesireDestPos = true;
        CameraGO.transform.localPosition = CameraGO.transform.localPosition + saveIncPos;
        DestPos = CameraGO.transform.localPosition;
        UpdateLimit();
        CameraGO.transform.localPosition = DestPos;
        saveIncPos = Vector3.zero;
    }
    public void SaveCurCamera()
    {
        savePos = CameraGO.transform.localPosition;
        saveOrthoSize = CameraGO.orthographicSize;
    }    
    /// <summary>
    /// Terminates the current event and starts a LookMovingLine event in its place.
    /// </summary>
    public void RollbackCurCamera()
    {
        Instance.RegistCameraEvent(null);
        CameraEvent.LookMovingLine a = new CameraEvent.LookMovingLine();
        a.Init();
        Instance.RegistCameraEvent(a);
    }
}
