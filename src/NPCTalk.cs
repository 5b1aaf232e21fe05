/*
 * Makes one NPC character show random speech bubbles, both on a timer and when the player clicks
 * it. Callers bind the character with Init and supply candidate lines with AddTalk before talks
 * are needed. Start launches a loop that waits a random interval and shows a weighted random talk
 * only when no bubble is on screen. Update raycasts each left click, and a hit on the bound
 * character shows a talk at once. RunTalk is the single place that builds a bubble; it keeps it in
 * speechBubble until the timed Destroy removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Metadata;

public class NPCTalk : MonoBehaviour {

    /// <summary>
    /// Character this component belongs to; the click test in Update compares hits against it, and
    /// RunTalk anchors bubbles to it.
    /// </summary>
    Character Npc;

    List<Metadata.TalkNPC> listTalk = new List<Metadata.TalkNPC>();

    float talkTime = 0;

    /// <summary>
    /// Set true by the first RunTalk and never cleared, so from then on Touch removes any visible
    /// bubble before showing a new one.
    /// </summary>
    bool talking = false;

    /// <summary>
    /// Unity's overloaded null check treats the bubble as null once its object is destroyed, so
    /// this reads as empty again after the 4-second timed Destroy.
    /// </summary>
    UISpeechBubble speechBubble = null;
    
	public void AddTalk(Metadata.TalkNPC talk)
	{
		listTalk.Add (talk);
	}

    public void Init(Character c)
    {
        Npc = c;
    }

    void Start()
    {
        StartCoroutine(Talk());
    }

    IEnumerator Talk()
    {
        while (true)
        {
            // Integer overload with an exclusive maximum, so waits are whole seconds from 1 to 8.
            talkTime = Random.Range(1, 9);            
            yield return new WaitForSeconds(talkTime);

            // A bubble is still showing, so this cycle skips its talk and waits again rather than
            // stacking bubbles.
            if (speechBubble != null)
            {
                continue;
            }

            
            Metadata.TalkNPC talk = GetRandomTalk();
            if (talk == null)
            {
                // No eligible talk means none ever will be, so the loop ends for good and only
                // clicks can still trigger talks.
                yield break;
            }
            RunTalk(talk);

        }
    }


    /// <summary>
    /// Weighted pick that ignores FacilityName talks. Each remaining talk's PER widens its share of
    /// the range: with PERs 10 and 30 the total is 40, and a roll of 25 passes the first (25 &lt;
    /// 10 fails) and returns the second (25 &lt; 40).
    /// </summary>
    private Metadata.TalkNPC GetRandomTalk() 
    {
        int totalper = 0;
        List<Metadata.TalkNPC> listtalk = new List<Metadata.TalkNPC>();
        foreach (var iter in listTalk)
        {
            if (iter.Type == Enums.Pirate.NPCTalkType.FacilityName)
            {
                continue;
            }
            listtalk.Add(iter);            
            totalper += iter.PER;
        }

        

        if (listtalk.Count <= 0)
        {
            return null;
        }

        

        long rand = Util.Random.IRange(0, totalper);
        int curper = 0;
        foreach (var iter in listtalk)
        {
            curper +=iter.PER;

            if (rand < curper)
            {
                return iter;
            }
        }

        // Reached only when the roll is not below the total, for example when every PER is zero.
        return null;
    }

    void Touch()
    {        
        Metadata.TalkNPC talk = GetRandomTalk();
        if (talk == null)
        {
            return;
        }

        // The existing bubble is destroyed first so the clicked talk replaces it instead of
        // overlapping it.
        if (talking)
        {
            if (speechBubble != null)
            {
                Destroy(speechBubble.gameObject);
            }
        }

       

        RunTalk(talk);
    }

	void Update () {
        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            // Checks up to 1000 units on layer mask 1, which is only the Default layer, so NPC
            // colliders on other layers never register clicks.
            if (Physics.Raycast(ray, out hit, 1000, 1))
            {

                if (hit.collider.gameObject == null)
                {
                    return;
                }


                Character c = hit.collider.GetComponent<Character>();
                if (c == null)
                {
                    return;
                }
                else 
                {
                    if (c == Npc)
                    {
                        Touch();
                    }
                }

            }
        }
	}


    public void RunTalk(Metadata.TalkNPC talk) 
    {
        string skin = "ballon";
        float time = 4f;
        Metadata.Text text = talk.Text;

        // The bubble is created by the UI manager and then tied to the NPC through its
        // SyncPosition component so it follows the character.
        speechBubble = UIManager.Instance.Create<UISpeechBubble>();
        Util.SyncPosition position = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
        position.Init(this.Npc.gameObject,false);                
        speechBubble.Init(UISpeechBubble.BubbleType.Cloud, skin, text);

		
        // Scheduled for destruction after 4 seconds, which is what lets the timer loop and later
        // clicks see the slot as free.
        GameObject.Destroy(speechBubble.gameObject, time);

        talking = true;
    }
}
