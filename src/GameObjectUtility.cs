public static class GameObjectUtility
{
    /// <summary>
    /// Replaces the button's click handlers with the one callback.
    /// </summary>
    public static void SetEventDelegate(UIButton button, EventDelegate.Callback callback)
    {
        EventDelegate.Set(button.onClick, callback);
    }
}
