/*
 * Redraws this object's LineRenderer every frame between a start and a finish point. Each end
 * comes from a GameObject's position when one is set, and from a stored vector otherwise. The line
 * gets one vertex per whole unit of length, and the texture is tiled in proportion to the length.
 */
using UnityEngine;


public class LineCaster : MonoBehaviour
{
    [SerializeField]
    private GameObject startObject;
    [SerializeField]
    private GameObject finishObject;
    [SerializeField]
    private Vector3 startPoint;
    [SerializeField]
    private Vector3 finshPoint;

    public LineRenderer line;
    private Material[] lineMaterials;

    [SerializeField]
    public float texterScale = 1.0f;
    // Use this for initialization
    void Start()
    {
        line = GetComponent<LineRenderer>();
        // Keeps the renderer's material array so Update can set the texture tiling on each
        // material.
        lineMaterials = line.materials;
    }

    public void SetStart(GameObject posObject)
    {
        startObject = posObject;
    }
    public void SetStart(Vector3 position)
    {
        startPoint = position;
    }

    public void SetFinish(GameObject posObject)
    {
        finishObject = posObject;
    }
    public void SetFinish(Vector3 position)
    {
        finshPoint = position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 startPoint;
        // A set start object always takes priority over the stored start vector; the same rule
        // applies to the finish.
        if (startObject == null)
        {
            startPoint = this.startPoint;
        }
        else
        {
            startPoint = startObject.transform.position;
        }
        Vector3 finishPoint;
        if (finishObject == null)
        {
            finishPoint = finshPoint;
        }
        else
        {
            finishPoint = finishObject.transform.position;
        }
        Vector3 distance = finishPoint - startPoint;
        Vector3 dir = distance.normalized;
        float dist = distance.magnitude;
        // Length is truncated to whole segments; a distance of 3.7 gives 3 segments and 4
        // vertices, spaced 3.7/3 ≈ 1.233 apart, so the last vertex lands on the finish.
        int length = (int)dist;
        line.SetVertexCount(length + 1);

        // Vector3.back moves every vertex one unit toward negative z.
        Vector3 pos = startPoint + Vector3.back;
        for (int i = 0; i <= length; i++)
        {
            line.SetPosition(i, pos);
            pos += (dist / length) * dir;
        }

        for (int i = 0; i < lineMaterials.Length; ++i)
        {
            // Texture repeats scale with length; at distance 3.7 with texterScale 1 the texture
            // repeats 3.7 times across the line.
            lineMaterials[i].SetTextureScale("_MainTex", new Vector2(dist * texterScale, 1));
        }
    }
}
