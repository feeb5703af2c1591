/*
 * Stores in linesCount how many lines will be presented: the simple pay lines plus one for a
 * free-spin line. For example, 3 lines and a free-spin line give 4.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class InitilizeLinesCount : GameStateFsmAction
{
    public FsmInt linesCount;

    public override void OnEnter()
    {
        base.OnEnter();

        var spinResult = GameLogic.SpinResult;
        var count = spinResult.AllSimpleLines.Count;

        if (spinResult.FreespinLine != null)
        {
            count += 1;
        }

        linesCount.Value = count;
        FinishState();
    }
}
