using UnityEngine;

/// <summary>
/// The app's popups and the lobby's app buttons, placed as the editor scenes hold them.
/// </summary>
public static class AppViews
{
    /// <summary>
    /// The rate popup's question and what-to-change parts each hold their buttons; the store-rating
    /// popup sits beside it, so it shows while the rate popup is hidden; the connection and download
    /// popups start hidden.
    /// </summary>
    public static void Popups(PopupsManager popups)
    {
        RatePopup rate = popups.ratePopup;
        Transform question = SceneKit.Get<GameObject>(rate, "rate").transform;
        Transform change = SceneKit.Get<GameObject>(rate, "whatChange").transform;
        Move(rate, "buttonYes", question);
        Move(rate, "buttonNo", question);
        Move(rate, "whatChangeNoButton", change);
        Move(rate, "whatChangeSubmitButton", change);
        Move(rate, "rateUsPopup", popups.transform);
        SceneKit.Child<CheckInternetConnectionPopup>("CheckInternetConnectionPopup", popups.transform).gameObject.SetActive(false);
        SceneKit.Child<GameIsBeingDownloadedPopup>("GameIsBeingDownloadedPopup", popups.transform).gameObject.SetActive(false);
    }

    private static void Move(object owner, string field, Transform parent)
    {
        SceneKit.Get<Component>(owner, field).transform.SetParent(parent, false);
    }

    /// <summary>Music and sound toggles, and a button back to the last game.</summary>
    public static void Lobby(Transform root)
    {
        Button("Music", root, () => AudioManager.Instance.Music = !AudioManager.Instance.Music);
        Button("Sound", root, () => AudioManager.Instance.Sound = !AudioManager.Instance.Sound);
        Button("PlayCurrentGame", root, () => ScenesManager.Instance.LoadCurrentGameScene());
    }

    private static void Button(string name, Transform root, EventDelegate.Callback click)
    {
        EventDelegate.Set(SceneKit.Child<UIButton>(name, root).onClick, click);
    }
}
