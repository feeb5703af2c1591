/*
 * Base for the slot's PlayMaker actions. It keeps static controller, popup and manager references
 * that every subclass shares; Initialize.InitializeData assigns them. It also exposes the shared
 * GameContext logic. Finishing is deferred: FinishState only raises needFinish, and the next
 * OnUpdate sends finishedEvent and calls Finish.
 */
using GameLogic;
using HutongGames.PlayMaker;

public abstract class GameStateFsmAction : FsmStateAction
{
    public FsmEvent finishedEvent;

    protected static UIBridge game;

    protected static MinigamesManager minigamesManager;

    protected static BetController betController;

    protected static CoinsController coinsController;

    protected static DiamondsController diamondsController;

    /// <summary>
    /// Cleared on both enter and exit, so a finish requested during one visit of the state never
    /// carries into the next visit.
    /// </summary>
    protected bool needFinish;

    protected static RatePopup ratePopup;

    protected static SlotsController slotsController;

    protected static SpinButtonController spinButtonController;

    protected static SpinLeftPopup spinLeftPopup;

    protected static WinVisualiser winVisualiser;

    protected static WinPopup winPopup;

    protected static LevelPopup levelPopup;

    protected GameLogicWrapper GameLogic
    {
        get
        {
            return GameContext.GameLogic;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        needFinish = false;
    }

    public override void OnExit()
    {
        base.OnExit();
        needFinish = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // The event is sent here rather than in FinishState. So a FinishState call from OnEnter,
        // or from an animation or popup callback, only takes effect on the next update of this
        // state.
        if (needFinish)
        {
            if (finishedEvent != null)
            {
                Fsm.Event(finishedEvent);
            }

            Finish();
        }
    }

    protected void FinishState()
    {
        needFinish = true;
    }
}
