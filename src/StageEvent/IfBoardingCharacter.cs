/*
 * A condition event that completes once the number of boarded characters reaches the parameter and
 * no UIObjectMove panel is present.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class IfBoardingCharacter : StageEvent
    {
        int boardingCnt;
        
        public IfBoardingCharacter()
        {
        }

        public override void Init(string[] paramStrins)
        {
            boardingCnt = int.Parse(paramStrins[1]);
        }

        public override bool Check()
        {
            // With boardingCnt 3, two boarded characters give false. Three give true only if
            // TryGetPanel finds no UIObjectMove panel.
            if (boardingCnt <= UserDataManager.Instance.BoardingCharacterDatas.Count)
            {
                UI.UIObjectMove objMove;
                UIManager.Instance.TryGetPanel<UI.UIObjectMove>(out objMove);

                if (objMove == null)
                    return true;
            }

            return false;
        }
    }
}
