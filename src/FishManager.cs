/*
 * Spawns FishCount fish, each picked at random from FishPrefab, at random points inside the
 * CreateRect box size, parented under this object. RefreshFishs destroys the fish from the
 * previous spawn before making new ones. It runs at Start and again on the frame after the refresh
 * flag is ticked in the inspector. Every frame, each sprite in every spawned fish is tinted with
 * the "_Color" of this object's own SpriteRenderer material.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishManager : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> FishPrefab = new List<GameObject>();
    private List<GameObject> fishList = new List<GameObject>();
    [SerializeField]
    public BoxCollider2D CreateRect;
    [SerializeField]
    private int FishCount = 0;
    [SerializeField]
    private bool refresh = false;
     void Start()
    {
        RefreshFishs();
    }
    void RefreshFishs()
    {
        foreach (var item in fishList)
        {
            Destroy(item.gameObject);
        }
        fishList.Clear();
        for (int i = 0; i < FishCount; i++)
        {
            Vector3 pos;
            pos = new Vector3();
            // Random.Range with int bounds excludes the upper bound, so the factor is -0.50..0.49
            // of the box width, placed around this object's local origin; e.g. width 10 gives x
            // from -5 to 4.9.
            pos.x =  Random.Range(-50, 50) * 0.01f * CreateRect.size.x;
            pos.y = Random.Range(-50, 50) * 0.01f * CreateRect.size.y;
            pos.z = 0;

            var fish = Object.Instantiate(ChosePrefab());
            // Parenting comes before setting localPosition, so pos is read in this object's space
            // rather than world space.
            fish.transform.parent = transform;
            fish.transform.localPosition = pos;
            fish.SetActive(true);
            var fishAni = fish.GetComponent<FishAnimation>();
            // a runs from -50 to 49, so 49 of the 100 values flip the fish: reversing moveSpeed
            // sends it the other way and negating OrignScale.x mirrors its sprite to match.
            int a = Random.Range(-50, 50);
            if(a>0 && fishAni != null)
            {
                fishAni.moveSpeed *= -1f;
                fishAni.OrignScale.x  *=-1f;
            }
            fishList.Add(fish);
        }
    }
    GameObject ChosePrefab()
    {
        int randomIndex = Random.Range(0, FishPrefab.Count);
        return FishPrefab[randomIndex];
    }
    // Update is called once per frame
    void Update()
    {
        // The flag resets itself, so ticking it respawns the fish once, not every frame.
        if(refresh)
        {
            refresh = false;
            RefreshFishs();
        }
        var BG =GetComponent<SpriteRenderer>();
        // The colour is read every frame, so tint changes on this object's material reach every
        // child sprite of every spawned fish on the next Update.
        Color color = BG.material.GetColor("_Color");
        for (int i = 0; i < fishList.Count; i++)
        {
            var arr =fishList[i].GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < arr.Length; j++)
            {
                if(arr[j]!=null)
                {
                    arr[j].material.SetColor("_Color", color);
                }

            }

        }
    }


}
