/*
 * Keeps a list of bullets, reachable through a static Instance set in the constructor.
 * RegisterBullet skips a bullet already present and RemoveBullet skips one that is absent, so each
 * bullet appears at most once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BulletManager : MonoBehaviour
{
    public List<Bullet> BulletList = new List<Bullet>();
    #region Instance
    public static BulletManager Instance;
    public BulletManager()
    {
        Instance = this;
    }
    #endregion
    #region MonoBehavior
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {

    }


    /// <summary>
    /// Update is called once per frame
    /// </summary>

    void Update()
    {

    }
    #endregion

    public void RegisterBullet(Bullet b)
    {
        if (BulletList.Contains(b)) return;
        BulletList.Add(b);
    }
    public void RemoveBullet(Bullet b)
    {
        if (!BulletList.Contains(b)) return;
        BulletList.Remove(b);
    }
}
