/*
 * Prepares the slot scene and then finishes. It switches music to the Music playlist and fills the
 * static controller and popup references that the other actions read. It then creates or reuses
 * the shared GameLogicWrapper for the scene's mechanic and seeds the bet, diamonds, coins and
 * slots controllers from it. Because the other actions read these statics, this action must run
 * before them.
 */
#region

using GameLogic;

using HutongGames.PlayMaker;

using UnityEngine;

#endregion

[ActionCategory("Multi slot")]
public class Initialize : GameStateFsmAction
{
    public FsmGameObject slotsControllerGameObject;

    public FsmGameObject winVisualiserGameObject;

    private static bool initialized;

    private void InitializeControllers(GameLogicWrapper gameLogic)
    {
        betController.Initialize(gameLogic.Bet);
        diamondsController.Initialize(gameLogic.Diamonds);
        coinsController.Initialize(gameLogic.Coins);

        SlotColumn[] rollers;
        // The last spin's columns are reused only when that spin came from the same mechanic, so
        // the reels show where it stopped. Otherwise the logic supplies a fresh roller set.
        if (gameLogic.SpinResult != null && gameLogic.SpinResult.CurrentGameLogic == gameLogic.CurrentGameLogic)
        {
            rollers = gameLogic.SpinResult.Columns;
            slotsController.Initialize(rollers);
        }
        else
        {
            rollers = gameLogic.GetRoller();
            slotsController.Initialize(rollers);
        }
    }

    private void SetFreeSpins(bool freeSpin)
    {
        // This only switches into free-spin mode. A false value leaves both controllers as they
        // are rather than resetting them.
        if (freeSpin)
        {
            slotsController.SetFreeSpinMode(true);
            betController.SetFreeSpinMode(true);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        AudioManager.ChangePlaylist("Music");
        InitializeData();
        InitializeGameLogic();
        FinishState();
    }

    protected void InitializeData()
    {
        var uiBridge = UIBridge.Instance;
        // game is the UIBridge singleton itself. IfNeedToBlockButton and ShowTotalWinPopup read
        // its gameMechanic.
        game = uiBridge;

        coinsController = uiBridge.coinsController;
        betController = uiBridge.betController;
        diamondsController = uiBridge.diamondsController;
        spinButtonController = uiBridge.spinButtonController;

        var popupsManager = PopupsManager.Instance;
        var inGamePopups = popupsManager.inGamePopups;
        ratePopup = popupsManager.ratePopup;
        spinLeftPopup = inGamePopups.spinLeftPopup;
        winPopup = inGamePopups.winPopup;
        levelPopup = inGamePopups.levelPopup;

        // Both components come from GameObjects assigned as FSM variables. GetComponentFromFSM
        // yields null when the variable holds no object.
        slotsController = GetComponentFromFSM<SlotsController>(slotsControllerGameObject);
        winVisualiser = GetComponentFromFSM<WinVisualiser>(winVisualiserGameObject);
        winVisualiser.Initialize(diamondsController);

        minigamesManager = MinigamesManager.Instance;
    }

    private void InitializeGameLogic()
    {
        var gameMechanic = UIBridge.Instance.gameMechanic;
        // GameContext.GameLogic is static, so the wrapper survives between entries of this state.
        // On re-entry it is switched to this scene's mechanic only if that differs, and ResetFee
        // is called.
        if (GameContext.GameLogic == null)
        {
            GameContext.GameLogic = new GameLogicWrapper(gameMechanic);
        }
        else
        {
            if (GameContext.GameLogic.CurrentGameLogic != gameMechanic) 
                GameContext.GameLogic.SetGameLogic(gameMechanic);

            GameContext.GameLogic.ResetFee();
        }

        InitializeControllers(GameContext.GameLogic);
        // Free-spin visuals are restored when the saved game mode is already gsFreespin.
        SetFreeSpins(GameContext.GameLogic.GameMode == GameState.gsFreespin);
    }

    private TComponent GetComponentFromFSM<TComponent>(FsmGameObject fsmGameObject) where TComponent : Component
    {
        // The cast gives a typed null to return when the FSM variable is empty.
        var result = (TComponent)null;
        if (fsmGameObject.Value != null)
        {
            result = fsmGameObject.Value.GetComponent<TComponent>();
        }

        return result;
    }
}
