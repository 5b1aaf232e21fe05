/*
 * Holds a public list of GameObjects used as coin positions.
 */
using System.Collections.Generic;
using UnityEngine;
using static UIManager;

    public class CoinPosList : MonoBehaviour {

        public List<GameObject> listCoinPos = new List<GameObject>();
    }
