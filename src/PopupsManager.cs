using System;

/// <summary>
/// Persistent holder of the shared popups, so game states and managers in any scene reach the same
/// instances.
/// </summary>
public class PopupsManager : BaseGenericSingleton<PopupsManager>
{
	public RatePopup ratePopup;

	public GooglePlusPopup googlePlusPopup;

	public ExitConfirmationPopup exitConfirmationPopup;

	public PurchaseConfirmationPopup purchaseConfirmationPopup;

	public InGamePopups inGamePopups = new InGamePopups();

	public AdPopups adPopups = new AdPopups();

	/// <summary>
	/// Popups of the slot game scenes.
	/// </summary>
	[Serializable]
	public class InGamePopups
	{
		public SpinLeftPopup spinLeftPopup;

		public WinPopup winPopup;

		public LevelPopup levelPopup;
	}

	/// <summary>
	/// Adverts shown inside sections of the slot screen.
	/// </summary>
	[Serializable]
	public class AdPopups
	{
		public AdPopup adPopupBetSection;
	}
}
