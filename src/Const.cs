/// <summary>
/// Names the fruit game's scene must provide: pools, prefabs in those pools, sound keys and the
/// playlist.
/// </summary>
public static class Const
{
	/// <summary>
	/// Pool names. The fruit, bonus, piece, splash and blot names below are plain strings, so a
	/// name that differs from the scene's object is not caught when compiling.
	/// </summary>
	public const string UI = "UI";
	public const string FRUITS = "Fruits";
	public const string PARTICLES = "Particles";
	public const string ENVIRONMENT = "Environment";

	/// <summary>
	/// Bonus prefabs in FRUITS; also the labels sent with MODE_BONUS_ENTER.
	/// </summary>
	public const string BOMB = "Bomb";
	/// <summary>
	/// Unlike BOMB, each of these three bonuses also has a PIECE1/PIECE2 pair of prefabs and an
	/// IN/OUT pair of sound keys below.
	/// </summary>
	public const string DOUBLER = "Doubler";
	public const string FREEZE = "Freeze";
	public const string RAGE = "Rage";

	public const string WHITE_BACK = "WhiteBack";
	public const string BOMB_MESSAGE = "BombMessage";

	/// <summary>
	/// Two piece prefabs for each cuttable object. Fruit pieces are named by colour (blue, red,
	/// green) and bonus pieces by bonus, and BOMB has no pieces.
	/// </summary>
	public const string FRUIT_BLUE_PIECE1 = "FruitBluePiece1";
	public const string FRUIT_BLUE_PIECE2 = "FruitBluePiece2";
	public const string FRUIT_RED_PIECE1 = "FruitRedPiece1";
	public const string FRUIT_RED_PIECE2 = "FruitRedPiece2";
	public const string FRUIT_GREEN_PIECE1 = "FruitGreenPiece1";
	public const string FRUIT_GREEN_PIECE2 = "FruitGreenPiece2";
	public const string DOUBLER_PIECE1 = "DoublerPiece1";
	public const string DOUBLER_PIECE2 = "DoublerPiece2";
	public const string FREEZE_PIECE1 = "FreezePiece1";
	public const string FREEZE_PIECE2 = "FreezePiece2";
	public const string RAGE_PIECE1 = "RagePiece1";
	public const string RAGE_PIECE2 = "RagePiece2";

	/// <summary>
	/// Two splash sets in three colours each. The flat set has yellow where the other set has
	/// green.
	/// </summary>
	public const string PARTICLE_SPLASH_FLAT_BLUE = "ParticleSplashFlatBlue";
	public const string PARTICLE_SPLASH_FLAT_RED = "ParticleSplashFlatRed";
	public const string PARTICLE_SPLASH_FLAT_YELLOW = "ParticleSplashFlatYellow";
	public const string PARTICLE_SPLASH_BLUE = "ParticleSplashBlue";
	public const string PARTICLE_SPLASH_RED = "ParticleSplashRed";
	public const string PARTICLE_SPLASH_GREEN = "ParticleSplashGreen";

	/// <summary>
	/// Stain prefabs in the same three colours as the flat splashes. Their depth range is given
	/// with PARTICLE_SPLASH_FLAT.
	/// </summary>
	public const string BLOT_BLUE = "BlotBlue";
	public const string BLOT_RED = "BlotRed";
	public const string BLOT_YELLOW = "BlotYellow";

	/// <summary>
	/// Sound keys. Each timed bonus has an IN and an OUT key, and BOMB only has a throw sound.
	/// </summary>
	public const string SOUND_APPLE_CUT = "AppleCut";
	public const string SOUND_LEMON_CUT = "LemonCut";
	public const string SOUND_BOMB_THROW = "BombThrow";
	public const string SOUND_FRUIT_THROW = "FruitThrow";
	public const string SOUND_COMBO = "Combo";
	public const string SOUND_DOUBLER_IN = "DoublerIn";
	public const string SOUND_DOUBLER_OUT = "DoublerOut";
	public const string SOUND_FREEZE_IN = "FreezeIn";
	public const string SOUND_FREEZE_OUT = "FreezeOut";
	public const string SOUND_RAGE_IN = "RageIn";
	public const string SOUND_RAGE_OUT = "RageOut";
	public const string SOUND_GAME_START = "GameStart";
	public const string SOUND_BUY_COINS_SCREEN = "BuyCoinsScreen";

	/// <summary>
	/// The music playlist name, looked up apart from the single sound keys above.
	/// </summary>
	public const string PLAYLIST_MUSIC = "FruitMusic";

	/// <summary>
	/// Depth of the flat splash: behind the fruit, in front of the stains (BlotManager, 1.1 to 1.9).
	/// </summary>
	public const float PARTICLE_SPLASH_FLAT = 1f;
}
