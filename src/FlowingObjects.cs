/*
 * Fills the CreateRect box with a grid of random prefab copies. Each copy gets a flowingChild that
 * bobs on a sine wave and drifts sideways at speed, wrapping around the box width. Rows are laid
 * from the top down. With notScale false, row spacing grows toward WaveGap.y. Children read speed,
 * waveHeight and wavePeriod from the parent every frame, so changes take effect live. Ticking
 * refresh rebuilds everything on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowingObjects : MonoBehaviour
{
	public class flowingChild : MonoBehaviour
	{
		private FlowingObjects parent;

        private float WaveTime;
        private float MoveTime;

        private Vector3 orignPos;
        public void Init( FlowingObjects p)
        {
            parent = p;
            MoveTime = 0;
            // A random phase from 0 to 99.9 keeps neighbours from bobbing in step.
            WaveTime = UnityEngine.Random.Range(0, 1000) * 0.1f;
            orignPos = this.transform.localPosition;
        }

        public void Pulse()
        {
            // MoveTime grows without limit. Wrapping moves the origin rather than resetting time.
            this.WaveTime += Time.deltaTime;
            this.MoveTime += Time.deltaTime;
            Vector3 curPos = orignPos;
            curPos.y += Mathf.Sin(this.WaveTime * parent.wavePeriod) * parent.waveHeight;
            curPos.x += this.MoveTime * parent.speed;
            this.transform.localPosition = curPos;

            float width = this.parent.CreateRect.size.x * 0.5f;
            // With a box width of 10, a child reaching x = -5.1 has its origin moved by +10, so it
            // reappears near 4.9 on the next frame.
            if (this.transform.localPosition.x < -width)
            {
                orignPos.x += width * 2.0f;
            }
            if (this.transform.localPosition.x > width)
            {
                orignPos.x -= width * 2.0f;
            }

        }
    }
        
	[SerializeField]
    public float speed;
    
    [SerializeField]
    public float waveHeight;
    
    [SerializeField]
    public float wavePeriod;

    [SerializeField]
    private Vector2 WaveGap = new Vector2();

    /// <summary>
    /// Jitter of up to about half this range each way, since Random.Range(-50, 50) returns -50 to
    /// 49.
    /// </summary>
    [SerializeField]
    private Vector2 randomRange = new Vector2();

    [SerializeField]
    public BoxCollider2D CreateRect;

    [SerializeField]
    private bool refresh;

    [SerializeField]
    private List<GameObject> flowingPrefabs = new List<GameObject>();

    [SerializeField]
    private bool notScale = true;
    
    private List<flowingChild> flowingLists = new List<flowingChild>();

    void Start()
    {
        this.RefreshMap();
    }
    void TerminateFlow()
    {
        foreach (flowingChild child in flowingLists)
        {
            GameObject.Destroy(child.gameObject);
        }
        flowingLists.Clear();
    }
    void RefreshMap()
    {
        this.TerminateFlow();
        float width = this.CreateRect.size.x * 0.5f;
        float height = this.CreateRect.size.y * 0.5f;
        float tmpWaveGapy= this.WaveGap.y;

        if (!this.notScale)
        {
            tmpWaveGapy = this.WaveGap.y * 0.2f;
        }
        
        // With notScale false and WaveGap.y of 1, the spacing is raised to 0.4 before the first
        // step. Gaps then run 0.4, 0.6, 0.8, 1, 1, and so on. z is i × 0.1, so higher rows get
        // larger z.
        for (float i = this.CreateRect.size.y; i>0; i -= tmpWaveGapy)
        {
            for (float j = 0; j < this.CreateRect.size.x; j += this.WaveGap.x)
            {
                Vector3 pos = new Vector3(j - width, i - height, i * 0.1f);

                float rate = tmpWaveGapy / WaveGap.y;
                pos.x += UnityEngine.Random.Range(-50, 50) * 0.01f * this.randomRange.x;
                pos.y += UnityEngine.Random.Range(-50, 50) * 0.01f * this.randomRange.y;
                CreateFlow(pos, this.ChosePrefab(), 1.0f);
                
            }

            if (!this.notScale)
            {
                tmpWaveGapy += this.WaveGap.y * 0.2f;
                if (tmpWaveGapy > WaveGap.y)
                {
                    tmpWaveGapy = WaveGap.y;
                }
            }
        }
    }
    GameObject ChosePrefab()
    {
        // flowingPrefabs must not be empty, since index 0 of an empty list throws.
        int n = UnityEngine.Random.Range(0, flowingPrefabs.Count);
        return flowingPrefabs[n];
    }
    void CreateFlow(Vector3 pos, GameObject wavePrefab, float s)
    {
        
        GameObject newObj = GameObject.Instantiate(wavePrefab) as GameObject;
        // The parent is set first, so pos is in this object's local space.
        newObj.transform.parent = this.transform;
        newObj.transform.localPosition = pos;
        Vector3 scale = newObj.transform.localScale;
        scale.y *= s;
        scale.x *= s;
        newObj.transform.localScale = scale;
        newObj.SetActive(true);

        flowingChild fc = newObj.AddComponent<flowingChild>();
        // Init records the current local position as the origin, so it must come after
        // positioning.
        fc.Init(this);
        this.flowingLists.Add(fc);
    }

    void Update()
    {
        if (this.refresh)
        {
            this.RefreshMap();
            this.refresh = false;
        }
        for (int i = 0; i < flowingLists.Count; i++)
        {
            this.flowingLists[i].Pulse();
        }
    }
}
