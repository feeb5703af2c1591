namespace GameLogic
{
    /// <summary>
    /// A bonus of the level just reached; lastValue is the value before it (for cbExp).
    /// </summary>
    public class GameBonusRecord
    {
        public GameClassBonus type;
        public long value;
        public long lastValue;

        public GameBonusRecord(GameClassBonus type, long value, long lastValue)
        {
            this.type = type;
            this.value = value;
            this.lastValue = lastValue;
        }
    }
}
