namespace StageEvent
{
    /// <summary>
    /// Tells the server the tutorial has reached a step. Params: [1] the step.
    /// </summary>
    public class TutorialStep : StageEvent
    {
        int step;

        public TutorialStep()
        {
        }

        public override void Init(string[] paramStrins)
        {
            step = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            Galrolio.Network.Write(new Message.Module.Play.TutorialStep() { Step = step }, true);
        }
    }
}
