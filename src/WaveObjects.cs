/*
 * Builds rows of wave sprites in the CreateRect box, each driven by a waveChild. Each child bobs,
 * stretches vertically and drifts sideways with wrapping. Row spacing and size start at 20% of
 * full at the top and grow by 20% per row up to full. Children read speed, waveHeight and
 * wavePeriod from the parent every frame. Ticking refresh rebuilds on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveObjects : MonoBehaviour
{
	public class waveChild : MonoBehaviour
	{
		private WaveObjects parent;

        private float WaveTime;
        private float MoveTime;

        [SerializeField]
        private Vector3 orignPos;
        private Vector3 orignScale;

        /// <summary>
        /// The row's size rate, which also scales the bob height, so small top rows bob less.
        /// </summary>
        private float myScaleRate = 1f;

        public void Init( WaveObjects p, float s)
        {
            myScaleRate = s;
            parent = p;
            MoveTime = 0;
            // A random phase from 0 to 99.9 keeps waves out of step.
            WaveTime = UnityEngine.Random.Range(0,1000) * 0.1f;
            orignPos = this.transform.localPosition;
            orignScale = this.transform.localScale;
        }

        public void Pulse()
        {
            this.WaveTime += Time.deltaTime;
            this.MoveTime += Time.deltaTime;
            Vector3 curPos = orignPos;
            curPos.y += Mathf.Sin(this.WaveTime * parent.wavePeriod) * parent.waveHeight * myScaleRate;
            curPos.x += this.MoveTime * parent.speed;
            this.transform.localPosition = curPos;

            Vector3 curScale = orignScale;
            // The height factor runs from 0.9 at a sine of -1 to 1.1 at a sine of 1. It shares the
            // bob's phase, so a wave is tallest at its crest.
            curScale.y *= 0.9f + (Mathf.Sin(this.WaveTime * parent.wavePeriod) + 1) * 0.1f;
            this.transform.localScale = curScale;

            float width = this.parent.CreateRect.size.x * 0.5f;
            // A child passing one edge has its origin moved by the full width, so it reappears on
            // the other side.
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

    [SerializeField]
    public BoxCollider2D CreateRect;

    [SerializeField]
    private bool refresh;

    [SerializeField]
    private List<GameObject> wavePrefabs = new List<GameObject>();
    
        
    private List<waveChild> waveLists = new List<waveChild>();

    void Start()
    {
        this.RefreshMap();
    }
    void TerminateWave()
    {
        foreach (waveChild child in waveLists)
        {
            GameObject.Destroy(child.gameObject);
        }
        waveLists.Clear();
    }
    void RefreshMap()
    {
        this.TerminateWave();
        float width = this.CreateRect.size.x * 0.5f;
        float height = this.CreateRect.size.y * 0.5f;
        // The first gap is raised to 40% before use, so spacing runs 0.4, 0.6, 0.8 and then 1
        // times WaveGap.y.
        float tmpWaveGapy= this.WaveGap.y * 0.2f;
        
        
        for (float i = this.CreateRect.size.y; i>0; i -= tmpWaveGapy)
        {
            // One random shift for the whole row, between 0 and WaveGap.x, so rows do not line up.
            float rnd = UnityEngine.Random.Range(0, WaveGap.x);
            for (float j = 0; j < this.CreateRect.size.x; j += this.WaveGap.x)
            {
                // z grows with i squared, giving higher rows larger z. The j × 0.01 term separates
                // items within a row.
                Vector3 pos = new Vector3(j - width + rnd, i - height, i * i * 0.5f + j * 0.01f);

                // The top row gets 0.2, and later rows 0.4, 0.6 and so on, capped at 1.
                float rate = tmpWaveGapy / WaveGap.y;
                CreateWave(pos, this.ChosePrefab(), rate);
                
            }
            tmpWaveGapy += this.WaveGap.y * 0.2f;
            if (tmpWaveGapy > WaveGap.y)
            {
                tmpWaveGapy = WaveGap.y;
            }
        }
    }

    void Update()
    {
        if (this.refresh)
        {
            this.RefreshMap();
            this.refresh = false;
        }
        for (int i = 0; i < waveLists.Count; i++)
        {
            this.waveLists[i].Pulse();
        }
    }
    GameObject ChosePrefab()
    {
        int n = UnityEngine.Random.Range(0, wavePrefabs.Count);
        // wavePrefabs must not be empty.
        return wavePrefabs[n];
    }
    void CreateWave(Vector3 pos, GameObject wavePrefab, float s)
    {
        
        GameObject newObj = GameObject.Instantiate(wavePrefab) as GameObject;
        newObj.transform.parent = this.transform;
        newObj.transform.localPosition = pos;
        Vector3 scale = newObj.transform.localScale;
        scale.y *= s;
        // Width shrinks less than height: s = 0.2 gives 0.47 and s = 1 gives 1.
        float rate = (s + 0.5f) / 1.5f;
        scale.x *= rate;
        newObj.transform.localScale = scale;
        newObj.SetActive(true);
        newObj.AddComponent<waveChild>();
        waveChild w = newObj.GetComponent<waveChild>();
        w.Init(this, s);
        this.waveLists.Add(w);
    }
}
