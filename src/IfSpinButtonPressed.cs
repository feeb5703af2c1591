/*
 * Branches yes when a spin press is pending. It reads the flag but does not clear it.
 */
#region

using HutongGames.PlayMaker;

#endregion

[ActionCategory("Multi slot")]
public class IfSpinButtonPressed : ConditionState
{
    protected override bool Condition()
    {
        return spinButtonController.Pressed;
    }
}
