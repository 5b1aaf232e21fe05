/*
 * Animates the world-map sea and backdrop: it rides on the camera, scrolls wave and shadow
 * textures each frame with offsets tied to camera position, and cross-fades between background
 * sets when the worldmap changes. ChangeWave picks the background index from worldmap metadata.
 * UpdateBGChange runs at the end of every Update, driving the fade and toggling the matching wave
 * and shadow objects.
 */
using System.Collections.Generic;
using UnityEngine;

using Metadata;

public class WorldmapWave : MonoBehaviour
{
    Vector2 wavepos = Vector2.zero;
    Vector2 campos = Vector2.zero;
    [SerializeField]
    float waveSpeedX = 0.001f;
    [SerializeField]
    float waveSpeedY = 0.001f;
    [SerializeField]
    GameObject wave;
    [SerializeField]
    GameObject Shadow;
    List<Material> WaveMaterialList = new List<Material>();
    List<Material> ShadowMaterialList = new List<Material>();
    [SerializeField]
    Vector2 camRate = Vector2.zero;
    [SerializeField]
    Vector2 shadowCamRate = Vector2.zero;

    private float BG_Y;
    [SerializeField]
    private GameObject[] BGList;
    [SerializeField]
    private GameObject[] WaveList;
    [SerializeField]
    private GameObject[] ShadowList;
    private int curBackGround;
    private int prevBackGround;
    private float alphaChange;
    [SerializeField]
    private float shadowSpeed;
    private float shadowPos;
    private bool firstSetting = true;

    void OnDestroy()
    {
        Destroy(Shadow);
        foreach (var BG in BGList)
        {
            Destroy(BG);
        }
        Destroy(wave);
    }

    // Use this for initialization
    void Start()
    {
        // Parenting to the camera with x and y zeroed keeps the sea centred on the view; z keeps
        // its value.
        this.gameObject.transform.parent = CameraManager.Instance.transform;
        Vector3 localPos = this.gameObject.transform.localPosition;
        localPos.x = 0;
        localPos.y = 0;
        this.gameObject.transform.localPosition = localPos;

        BG_Y = BGList[0].transform.localPosition.y;

        foreach (var waveObj in WaveList)
        {
            MeshRenderer mr = waveObj.GetComponent<MeshRenderer>();
            // Renderer.materials hands back per-renderer material instances, so the offsets set in
            // Update stay on these renderers.
            WaveMaterialList.Add(mr.materials[0]);
        }
        foreach (var shadowObj in ShadowList)
        {
            MeshRenderer mr = shadowObj.GetComponent<MeshRenderer>();
            ShadowMaterialList.Add(mr.materials[0]);
        }
    }

    public void ChangeWave(int worldmapNum)
    {
        var meta = TableDataManager.GetMetadata<Metadata.WorldMap>(worldmapNum);
        if (meta == null)
        {
            return;
        }

        prevBackGround = curBackGround;
        curBackGround = meta.WorldmapBackGround;
        if (prevBackGround != curBackGround)
        {
            // Changing to a different background restarts the fade; choosing the same background
            // leaves a running fade alone.
            alphaChange = 0f;
        }

        // The first call snaps straight to the chosen background at full alpha with the others at
        // 0 and no fade, since prev and cur are made equal.
        if(firstSetting)
        {
            alphaChange = 1f;
            prevBackGround = curBackGround;
            for(int i = 0; i < this.BGList.Length; ++i)
            {
                float alpha = 1;
                if (i != meta.WorldmapBackGround)
                {
                    alpha = 0;
                }
                SpriteRenderer[] srList = BGList[i].GetComponentsInChildren<SpriteRenderer>();

                foreach (var sr in srList)
                {
                    Color color = sr.color;
                    color.a = alpha;
                    sr.color = color;
                }
            }
        }

        firstSetting = false;
    }

    private void UpdateBGChange()
    {
        if (alphaChange < 2f)
        {
            alphaChange += 0.05f;
        }

        for (int i = 0; i < this.BGList.Length; ++i)
        {
            float alpha = 1;

            if (i != curBackGround && i != prevBackGround)
            {
                alpha = 0;
            }

            // Trace with alphaChange rising by 0.05 per frame: at 0.5 the new background is at 0.5
            // and the old at 1; at 1 both are at 1; at 1.5 the old is at 0.5; at 2 it is gone. So
            // the new one fades in over 20 frames before the old fades out over 20 more.
            if (i == curBackGround)
            {
                alpha = Mathf.Min(1f, alphaChange);
            }
            else if (i == prevBackGround)
            {
                alpha = Mathf.Min(1f, 2f - alphaChange);
            }

            SpriteRenderer[] srList = BGList[i].GetComponentsInChildren<SpriteRenderer>();

            foreach (var sr in srList)
            {
                Color color = sr.color;
                color.a = alpha;
                sr.color = color;
            }
        }

        for(int i = 0; i < WaveList.Length; ++i)
        {
            // Wave and shadow objects switch at once, with no fade; ShadowList is indexed
            // alongside WaveList, so it needs at least as many entries.
            if (i == curBackGround)
            {
                WaveList[i].SetActive(true);
                ShadowList[i].SetActive(true);
            }
            else
            {
                WaveList[i].SetActive(false);
                ShadowList[i].SetActive(false);
            }

        }
    }
    
    // Update is called once per frame
    void Update()
    {
        wavepos.x += waveSpeedX;
        wavepos.y += waveSpeedY;
        // Scroll offsets wrap back by 2 once past 2; shadowPos has no wrap and keeps growing by
        // shadowSpeed.
        if (wavepos.x > 2f)
            wavepos.x -= 2f;
        if (wavepos.y > 2f)
            wavepos.y -= 2f;

        Vector3 camTransform = CameraManager.Instance.transform.localPosition;

        
        foreach (var BG in BGList)
        {
            Vector3 pos = BG.transform.localPosition;
            // Offsets each background by the camera's negative local y from BG_Y, so its vertical
            // placement cancels the camera's vertical motion.
            pos.y = -camTransform.y + BG_Y;
            BG.transform.localPosition = pos;
        }
        
        foreach (var waveMaterial in WaveMaterialList)
        {
            campos.x = camTransform.x * camRate.x;
            campos.y = camTransform.y * camRate.y;
            waveMaterial.SetTextureOffset("_MainTex", campos + wavepos);
        }

        this.shadowPos += shadowSpeed;
        foreach (var shadowMaterial in ShadowMaterialList)
        {
            campos.x = camTransform.x * shadowCamRate.x + shadowPos;
            campos.y = camTransform.y * shadowCamRate.y;
            shadowMaterial.SetTextureOffset("_MainTex", campos);
        }
        UpdateBGChange();
    }

}
