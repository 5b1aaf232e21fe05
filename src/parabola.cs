/*
 * Builds a mesh that shades the band between two trajectories launched at Angle, with speeds Power
 * plus and minus half of Distant. Each FixedUpdate, setLight samples both curves through pix,
 * alternating slow and fast, until both reach HorizonHeight. renderLightMesh then turns the
 * samples into a triangle strip rooted at the local origin and tints it. While Power is zero
 * nothing is rebuilt. Start must run first because it creates the mesh and renderer.
 */
using UnityEngine;

using System.Collections.Generic;

public class Parabola : MonoBehaviour
{

    private const float num = 0.05f;
    //ライトの材質
    public Material lightMaterial;
    //作成したライト用のメッシュ
    private Mesh lightMesh;
    //各頂点情報を格納したリスト
    public List<verts> allVertices = new List<verts>();
    //投げ込まれた物体に掛かる速度
    public float Power;
    //投げ込まれた物体に掛かる角度
    public float Angle;

    public float Distant;

    private Color color;
    public bool disableRender;

    //メッシュの表示状態を描画する変数
    private MeshRenderer meshRender;

    //レンダラーに最後に割り当てたライトの材質
    private Material appliedMaterial;

    public float HorizonHeight = 0;

    public Vector3 LastPos;
    /// <summary>
    /// Needs Start to have run, since meshRender is assigned there.
    /// </summary>
    public void SetColor(Color color)
    {
        this.color = color;
        this.meshRender.material.SetColor("_TintColor", color);
    }
    void Start()
    {
        //メッシュフィルターを取得してメッシュを生成
        MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
        MeshRenderer test = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        test.material = this.lightMaterial;
        this.appliedMaterial = this.lightMaterial;
        lightMesh = new Mesh();
        meshFilter.mesh = lightMesh;
        lightMesh.name = "Light Mesh";
        //メッシュの変形に対応できるようにフラグを建てる
        lightMesh.MarkDynamic();

        meshRender = gameObject.GetComponent<MeshRenderer>();
    }

    void FixedUpdate()
    {
        //現在の投げ込まれた物体の速度と角度から、
        //光の頂点を計算
        //投げ込まれた速さがゼロでない場合 = 存在している場合
        if (!this.setLight())
        {//存在してない場合は処理しない
            return;
        }
        if (!disableRender)
        {
            //光を表示 
            this.renderLightMesh();
        }
        //バウンタリーをリセット
        //ボールが見えない問題解決
        this.resetBounds();
    }

    private void resetBounds()
    {
        Bounds bounds = lightMesh.bounds;
        bounds.center = Vector3.zero;
        lightMesh.bounds = bounds;
    }



    /// <summary>
    /// 1ピクセル橋渡し
    /// </summary>
    /// <param name="t"></param>
    /// <param name="powerVector"></param>
    /// <returns></returns>
    private bool pix(float t, Vector3 powerVector)
    {

        // Adds one vertex at time t. Returns false while the point is above HorizonHeight and true
        // once it is at or below it.
        bool result = true;

        // The y term expands to vy*t - 12.5t² + 0.5t + 0.04, so gravity is 25 units per second
        // squared. At t = 0 the point is 0.04 above the origin.
        verts myVerts = new verts();

        //pの(t)秒後の状態を計算
        //p(t) = 速度 * t + 1/2*重力*tの2乗;
        myVerts.pos = new Vector3(
            powerVector.x * t,
            powerVector.y * t - (t + 0.04f) * (t - 0.08f) * 12.5f,
            0
        );

        //角度
        myVerts.angle = this.getVectorAngle(true, myVerts.pos.x, myVerts.pos.y);

        //投げ込まれた物体のローカルポジションを足して最終的なワールド座標に変換
        myVerts.pos += this.transform.position;
        LastPos = myVerts.pos;
        if (myVerts.pos.y > HorizonHeight)
        {
            result = false;
        }
        //ローカル座標に変換
        myVerts.pos = this.transform.InverseTransformPoint(myVerts.pos);

        //リストに追加
        allVertices.Add(myVerts);

        return result;
    }

    /// <summary>
    /// 放物線計算
    /// </summary>
    /// <returns></returns>
    private bool setLight()
    {
        //全部消去
        allVertices.Clear();

        //Powerがゼロ 例えば壁に激突してPowerがゼロになった場合はずっと光を照らし続けないために、
        //pixに記録された光の情報を消去
        if (this.Power == 0)
        {
            // Returns before sampling, so the mesh keeps its last shape.
            return false;
        }
        //現在の角度からベクトルを計算
        Vector3 bullSpeed = new Vector3(Mathf.Sin((90 - this.Angle) / 180 * (float)Mathf.PI), Mathf.Cos((90 - this.Angle) / 180 * (float)Mathf.PI), 0);

        // With Angle 45, Power 10 and Distant 2, MaxPower is about (7.78, 7.78) and MinPower is
        // about (6.36, 6.36).
        float MaxPowerVector = Power + (this.Distant * 0.5f);
        Vector3 MaxPower = bullSpeed * MaxPowerVector;

        float MinPowerVector = Power - (this.Distant * 0.5f);
        Vector3 MinPower = bullSpeed * MinPowerVector;


        float sagittal;
        // Both components are multiplied only when each is at least 1; otherwise the other
        // component is used alone.
        if (MaxPower.x < 1.0f)
        {
            sagittal = MaxPower.y * num;
        }
        else if (MaxPower.y < 1.0f)
        {
            sagittal = MaxPower.x * num;
        }
        else
        {
            sagittal = MaxPower.x * MaxPower.y * num;
        }
        // MaxPower.y / 25 is close to the time to the apex, and sagittal divides it into steps. In
        // the example, sagittal ≈ 7.78 × 7.78 × 0.05 ≈ 3.03, so maxdot ≈ 0.103 and mindot ≈ 0.084.
        float maxdot = MaxPower.y / 25 / sagittal;
        float mindot = MinPower.y / 25 / sagittal;

        float t = 0;

        float i;


        bool end = false;
        //上部の光線
        {//初期値
            // The list starts with the slow curve, then alternates fast and slow.
            this.pix(0, MinPower);
        }
        for (i = 0; i < 1000; i++)
        {//上部と下部の光線を交互に置いていく
            // end stays true only when both samples in this pass are at or below HorizonHeight.
            // The 1000 cap bounds a shot that never comes down.
            end = true;   //上部判定前までfalse

            t = i * maxdot;

            if (!pix(t, MaxPower))
            {//上部の計算位置をセット				
                end = false;
            }
            //下部の光線
            t = i * mindot;

            if (!this.pix(t, MinPower))
            {
                end = false;//下部の計算位置をセット
            }
            if (end)
            {
                break;
            }
        }
        // One more fast sample closes the strip, giving 2n + 2 vertices for n passes and never
        // fewer than 4.
        i++;

        t = i * maxdot;
        pix(t, MaxPower);


        // Neighbours whose pseudo angles match within 0.00001 may be swapped. If the next vertex
        // has location -1, the nearer one goes first. If the current vertex has location 1, the
        // farther one goes first. Both checks use the pair as read before any swap.
        float subValue = 0.00001f;
        //全点をコライダーが有効なライン上の光線と、コライダー無効なライン上の光線に振り分ける
        for (int j = 0; j < allVertices.Count - 1; j++)
        {
            verts z = allVertices[j];
            verts v = allVertices[j + 1];

            if (z.angle >= v.angle - subValue && z.angle <= v.angle + subValue)
            {
                if (v.location == -1)//コライダーが無い場合
                {//手前側に配置
                    if (z.pos.sqrMagnitude > v.pos.sqrMagnitude)
                    {
                        allVertices[j] = v;
                        allVertices[j + 1] = z;
                    }
                }

                if (z.location == 1)//コライダーがある場合
                {//奥側に配置
                    if (z.pos.sqrMagnitude < v.pos.sqrMagnitude)
                    {
                        allVertices[j] = v;
                        allVertices[j + 1] = z;
                    }
                }
            }

        }
        return true;
    }

    /// <summary>
    /// 頂点からライトメッシュの生成および色付け
    /// </summary>
    private void renderLightMesh()
    {
        //ローカル座標に変換	
        Vector3[] newVertices = new Vector3[allVertices.Count + 1];
        newVertices[0] = Vector3.zero;
        for (int i = 0; i < allVertices.Count; i++)
        {
            newVertices[i + 1] = allVertices[i].pos;
        }

        //メッシュクリア
        lightMesh.Clear();

        //頂点値の設定
        lightMesh.vertices = newVertices;

        //　UV座標を定義
        Vector2[] uv = new Vector2[newVertices.Length];

        for (var i = 0; i < newVertices.Length; i++)
        {
            // UVs reuse local x and y, so they grow with distance from the origin.
            uv[i] = new Vector2(newVertices[i].x, newVertices[i].y);
        }
        lightMesh.uv = uv;

        //三角形の判定の順番
        int num = 0;
        // Builds Count - 2 triangles over consecutive indices, flipping the winding on odd ones as
        // in a strip. For Count 6 they are (0,1,2), (3,2,1), (2,3,4), (5,4,3).
        int[] triangles = new int[(allVertices.Count - 2) * 3];
        for (int i = 0; i < (allVertices.Count - 2) * 3; i += 3)
        {
            if (num % 2 == 0)
            {
                triangles[i] = num;
                triangles[i + 1] = num + 1;
                triangles[i + 2] = num + 2;
            }
            else
            {
                triangles[i] = num + 2;
                triangles[i + 1] = num + 1;
                triangles[i + 2] = num;
            }
            num++;
        }
        //三角形の描画の順番をセット
        lightMesh.triangles = triangles;

        //色をセットする
        if (this.appliedMaterial != this.lightMaterial)
        {
            this.meshRender.material = this.lightMaterial;
            this.appliedMaterial = this.lightMaterial;
        }
        this.meshRender.material.SetColor("_TintColor", color);
    }


    /**
	 *特に法則ができているわけでもないこの並び替えの方法を使って、
	 *最大値や最小値を調べる方法がいまいちわかっていないので、
	 *とりあえず
	 */
    private static System.Comparison<verts> jk;

    private void sortList(List<verts> lista)
    {
        lista.Sort(delegate (verts item1, verts item2)
        {
            return item2.angle.CompareTo(item1.angle);
        });
    }

    private float getVectorAngle(bool method, float x, float y)
    {
        float ret = 0;
        if (method)
        {//false atan2 true pseudoAngle
            ret = this.pseudoAngle(x, y);
        }
        else
        {
            ret = Mathf.Atan2(y, x);
        }
        return ret;
    }

    /// <summary>
    /// Orders directions by angle without trigonometry: (1,0) gives 0, (0,1) gives 1, (-1,0) gives
    /// 2, and (0,-1) gives -1.
    /// </summary>
    private float pseudoAngle(float dx, float dy)
    {
        float ax = Mathf.Abs(dx);
        float ay = Mathf.Abs(dy);
        float p = dy / (ax + ay);
        if (dx < 0)
        {
            p = 2 - p;
        }
        return p;
    }

}
