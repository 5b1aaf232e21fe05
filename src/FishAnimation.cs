/*
 * Animates one object each frame with a pulsing scale, a vertical bob and a horizontal drift.
 * Start gives each of the three phase timers a random value from 0 to 99.9, so separate instances
 * begin at different points of their waves, and it records the starting local height. Update
 * stretches the X and Y scale around OrignScale with two independent sine waves and bobs Y around
 * that stored height. It also moves X at moveSpeed, wrapping between MinPosX and MaxPosX.
 */
using UnityEngine;
public class FishAnimation : MonoBehaviour
{
    [SerializeField]
    public  Vector3 OrignScale = new Vector3(1.0f,1.0f,1.0f);
    [SerializeField]
    private float AniPeriodX;
    [SerializeField]
    private float AniPeriodY;
    [SerializeField]
    private float AniScaleX;
    [SerializeField]
    private float AniScaleY;
    private float timeX;
    private float timeY;
    public float moveSpeed;
    float Speed = 1.0f;
    public float waveHeight = 0.15f;
    public float wavePeriod = 0.1f;
    private float time;
    float baseHeight;

    [SerializeField]
    private float MaxPosX=100;

    [SerializeField]
    private float MinPosX = -100;


    void Start()
    {
        timeX = Random.Range(0,1000) * 0.1f;
        timeY = Random.Range(0, 1000) * 0.1f;
        time = Random.Range(0, 1000) * 0.1f;
        // 시작 높이 저장.
        baseHeight = transform.localPosition.y;

    }

    // Update is called once per frame
    void Update()
    {
        timeX += Time.deltaTime * Speed;
        // Sin plus one lies in 0..2, so AniValueX runs from 0 to 2×AniScaleX; with AniScaleX 0.1
        // the X scale swings between OrignScale.x and 1.2×OrignScale.x, and a negative
        // OrignScale.x keeps the sprite mirrored throughout.
        float AniValueX = (Mathf.Sin(timeX * AniPeriodX) + 1.0f) * AniScaleX;

        timeY += Time.deltaTime * Speed;
        float AniValueY = (Mathf.Sin(timeY * AniPeriodY) + 1.0f) * AniScaleY;       
        this.transform.localScale =new Vector3( OrignScale.x + OrignScale.x * AniValueX, OrignScale.y + OrignScale.y * AniValueY,1.0f);

        // 시간에 따른 주파수에 맞추어 높이를 자연스럽게 변경.
        time += Time.deltaTime;

        // 주어진 시간에 따라 변화될 파동을 생성.
        Vector3 pos = this.transform.localPosition;
        pos.y = Mathf.Sin(time* wavePeriod) * waveHeight + baseHeight;
        pos.x += Time.deltaTime * moveSpeed;

        // Wraps to the opposite bound instead of clamping: with the defaults, a fish drifting
        // right past 100 reappears at -100, and one drifting left past -100 reappears at 100.
        if (pos.x < MinPosX)
        {
            pos.x = MaxPosX;
        }
        else if(pos.x > MaxPosX)
        {
            pos.x = MinPosX;
        }
        this.transform.localPosition = pos;
    }
}
