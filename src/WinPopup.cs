/*
 * Routes a win class to one of six splash popups and turns their Hided events into one
 * HideWinPopup event. That event carries the class from the most recent Show. Start subscribes to
 * all six, so a hide is forwarded only after Start has run. ForceHide calls Hide on all six.
 */
using System;
using System.Collections;
using GameLogic;
using UnityEngine;

public class WinPopup : MonoBehaviour
{
    [SerializeField]
    protected AnimatedWinPopup bigWinSplash;

    [SerializeField]
    protected AnimatedWinPopup fiveOfAKindSplash;

    [SerializeField]
    protected AnimatedWinPopup freeSpinsIntroSplash;

    [SerializeField]
    protected AnimatedWinPopup freeSpinsOutroSplash;

    [SerializeField]
    protected AnimatedWinPopup megaWinSplash;

    [SerializeField]
    protected AnimatedWinPopup ultraWinSplash;

    /// <summary>
    /// Class from the last Show; FreeSpinsOutro doesn't change it, so the outro's hide event
    /// carries the class from the last Show.
    /// </summary>
    private GameClassWin classWin;

    public class HideWinPopupArgs : EventArgs
    {
        public GameClassWin ClassWin { get; set; }
    }

    public event EventHandler<HideWinPopupArgs> HideWinPopup;

    protected void Start()
    {
        this.bigWinSplash.Hided += this.Splash_Hided;
        this.fiveOfAKindSplash.Hided += this.Splash_Hided;
        this.megaWinSplash.Hided += this.Splash_Hided;
        this.ultraWinSplash.Hided += this.Splash_Hided;
        this.freeSpinsIntroSplash.Hided += this.Splash_Hided;
        this.freeSpinsOutroSplash.Hided += this.Splash_Hided;
    }

    public void ForceHide()
    {
        // In the base AnimatedWinPopup, a hide only takes effect on a splash that is shown.
        this.bigWinSplash.Hide();
        this.fiveOfAKindSplash.Hide();
        this.freeSpinsIntroSplash.Hide();
        this.freeSpinsOutroSplash.Hide();
        this.megaWinSplash.Hide();
        this.ultraWinSplash.Hide();
    }

    public void FreeSpinsOutro(long number)
    {
        this.freeSpinsOutroSplash.Show(number);
    }

    public void Show(GameClassWin classWin, long value)
    {
        Logger.LogFormat("Show win popup {0}", "UI", classWin);
        this.classWin = classWin;
        switch (classWin)
        {
            case GameClassWin.cwBig:
                this.bigWinSplash.Show(value);
                break;
            case GameClassWin.cwExtraBig:
                this.megaWinSplash.Show(value);
                break;
            case GameClassWin.cwUltraBig:
                this.ultraWinSplash.Show(value);
                break;
            case GameClassWin.cw5OfKind:
                this.fiveOfAKindSplash.Show(value);
                break;
            case GameClassWin.cwFreeSpin:
                this.freeSpinsIntroSplash.Show(value);
                break;
            // Advertise wins show no splash, so this call leads to no hide event.
            case GameClassWin.cwAdvertise:
                break;
            default:
                throw new ArgumentOutOfRangeException("classWin");
        }
    }

    private void Splash_Hided()
    {
        this.OnHided();
    }

    /// <summary>
    /// Raises the hide event one frame after it starts, with no splash involved.
    /// </summary>
    protected IEnumerator HideCorutine()
    {
        yield return null;
        this.OnHided();
    }

    protected void OnHided()
    {
        this.OnHideWinPopup(new HideWinPopupArgs {ClassWin = this.classWin});
    }

    private void OnHideWinPopup(HideWinPopupArgs e)
    {
        EventHandler<HideWinPopupArgs> handler = this.HideWinPopup;
        if (handler != null) handler(this, e);
    }
}
