/*
 * Fills the CreateRect box with a grid of randomly chosen prefab copies. Each copy gets a
 * GroundChild that drifts sideways at speed and wraps around the box width. There is no bobbing,
 * and row spacing stays constant. Children read speed from the parent every frame. Ticking refresh
 * rebuilds the grid on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundObjects : MonoBehaviour
{
	public class GroundChild : MonoBehaviour
	{
		private GroundObjects parent;

        private float MoveTime;

        private Vector3 orignPos;
        public void Init( GroundObjects p)
        {
            parent = p;
            MoveTime = 0;
            orignPos = this.transform.localPosition;
        }

        public void Pulse()
        {
            // MoveTime grows without limit. Wrapping shifts the origin instead.
            this.MoveTime += Time.deltaTime;
            Vector3 curPos = orignPos;
            curPos.x += this.MoveTime * parent.speed;
            this.transform.localPosition = curPos;

            // A child passing one edge has its origin shifted by the full width, so it reappears
            // at the other edge.
            float width = this.parent.CreateRect.size.x * 0.5f;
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
    private Vector2 GroundGap = new Vector2();

    [SerializeField]
    private Vector2 randomRange = new Vector2();

    [SerializeField]
    public BoxCollider2D CreateRect;

    [SerializeField]
    private bool refresh;

    [SerializeField]
    private List<GameObject> flowingPrefabs = new List<GameObject>();

    private List<GroundChild> flowingLists = new List<GroundChild>();

    void Start()
    {
        this.RefreshMap();
    }
    void TerminateFlow()
    {
        foreach (GroundChild child in flowingLists)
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
        float tmpWaveGapy = this.GroundGap.y;
        
        
        // A box of 20 × 4 with GroundGap (5, 2) gives rows at i = 4 and 2. Each row has columns at
        // x -10, -5, 0 and 5, for 8 objects in all.
        for (float i = this.CreateRect.size.y; i > 0; i -= tmpWaveGapy)
        {
            for (float j = 0; j < this.CreateRect.size.x; j += this.GroundGap.x)
            {
                Vector3 pos = new Vector3(j - width, i - height, i * 0.1f);

                float rate = tmpWaveGapy / GroundGap.y;
                pos.x += UnityEngine.Random.Range(-50, 50) * 0.01f * this.randomRange.x;
                // Jitter of up to about half of randomRange each way.
                pos.y += UnityEngine.Random.Range(-50, 50) * 0.01f * this.randomRange.y;
                CreateFlow(pos, this.ChosePrefab(), 1.0f);
                // A zero gap would never advance the loop, so it yields one object per row or a
                // single row.
                if (GroundGap.x == 0)
                {
                    break;
                }
               
            }

            if (GroundGap.y == 0)
            {
                break;
            }
            
        }
    }
    GameObject ChosePrefab()
    {
        int n = UnityEngine.Random.Range(0, flowingPrefabs.Count);
        // flowingPrefabs must hold at least one prefab.
        return flowingPrefabs[n];
    }
    void CreateFlow(Vector3 pos, GameObject wavePrefab, float s)
    {
        
        GameObject newObj = GameObject.Instantiate(wavePrefab) as GameObject;
        newObj.transform.parent = this.transform;
        newObj.transform.localPosition = pos;
        Vector3 scale = newObj.transform.localScale;
        scale.y *= s;
        scale.x *= s;
        newObj.transform.localScale = scale;
        newObj.SetActive(true);

        GroundChild fc = newObj.AddComponent<GroundChild>();
        // Init captures the local position as the drift origin, so it follows positioning.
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
