namespace StageEvent
{
    /// <summary>
    /// Shows the arc the tutorial asks for and waits until the player has fired. Params: [1] power,
    /// [2] angle in degrees.
    /// </summary>
    public class TutorialCannon : StageEvent
    {
        float power;
        float angle;
        CharacterCannon cannon;

        public TutorialCannon()
        {
        }

        public override void Init(string[] paramStrins)
        {
            power = float.Parse(paramStrins[1]);
            angle = float.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            cannon = Scene.InGameScene.Instance.myShip.CharacterCannon;
            cannon.CalcTutorialParabola(power, angle);
        }

        public override bool Check()
        {
            if (!cannon.GetCompleteTutorial())
            {
                cannon.TutorialCannonPossibleCheck();
                return false;
            }

            cannon.DisableTutorialParabola();
            return true;
        }
    }
}
