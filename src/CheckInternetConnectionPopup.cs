/*
 * Blocking notice shown by activating the object; its OK button, wired in Start, hides it and asks
 * ScenesManager to load the lobby with arguments true and false.
 */
using UnityEngine;

public class CheckInternetConnectionPopup : MonoBehaviour
{
    [SerializeField]
    protected UIButton okButton;

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    protected void Start()
    {
        EventDelegate.Set(this.okButton.onClick, this.ButtonClick);
    }

    protected void ButtonClick()
    {
        this.gameObject.SetActive(false);
        BaseGenericSingleton<ScenesManager>.Instance.LoadLobby(true, false);
    }
}
